using MasterData;

/// <summary>
/// クエスト一覧リストアイテムのデータ
/// Quest list list item data
/// </summary>
public class QuestListItemData : EndlessListItemData
{
    //クエスト情報
    //Quest information
    public ApiData.QuestList questList;
}
