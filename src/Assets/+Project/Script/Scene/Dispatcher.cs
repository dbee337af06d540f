/// <summary>
/// ホームのバナーをタップした時の行き先
/// </summary>
public class Dispatcher
{
	/// <summary>バナーはお知らせ（ニュース）ページを開く</summary>
	public void DipatchByHomeBannerIndex(int index)
	{
		UIManager.OnButtonInfo();
	}
}
