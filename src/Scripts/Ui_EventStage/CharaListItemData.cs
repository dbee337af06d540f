/// <summary>
/// Item data for an endless list that holds one user character and its CharacterType.
/// </summary>
public class CharaListItemData : EndlessListItemData
{
    public ApiData.UserCharacter CharaData;
    public CharacterType         CharaType;
}
