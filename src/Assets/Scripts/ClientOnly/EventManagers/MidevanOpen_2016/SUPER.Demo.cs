namespace SUPER.Demo
{
}
