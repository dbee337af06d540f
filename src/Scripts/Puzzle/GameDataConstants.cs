namespace GameDataConstants
{
}
