/// <summary>
/// ニュース種類
/// </summary>
public enum NewsType{
	BANNER = 1,	//<! バナー型
	FORCE = 2,	//<! 強制表示型（一番古いものから表示する）
	INFO = 3,		//<! 詳細表示型（おしらせでのみ見られる）
}
