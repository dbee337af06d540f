/// <summary>
/// サーバーとWebページのURL
/// </summary>
public static class GlobalSettings
{
	/// <summary> サーバーのURL（環境変数 GAME_SERVER_URL があればそれを使う） </summary>
	public static readonly string SERVER_URL = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8765/";

	/// <summary> お知らせ </summary>
	public static string InfoGateWay(string cryptedUserId)
	{
		return SERVER_URL + "game/info/gateway?user=" + cryptedUserId;
	}

	/// <summary> イベントのお知らせ </summary>
	public static string EventGateway(string cryptedUserId)
	{
		return SERVER_URL + "game/info/event_gateway?user=" + cryptedUserId;
	}

	/// <summary> イベント詳細 </summary>
	public static string EventPage(int eventId)
	{
		return SERVER_URL + "game/info/event?event_id=" + eventId;
	}

	/// <summary> イベントのページ（pageFormat の {0} にID、{1} にユーザー） </summary>
	public static string EventPage(string id, string cryptedUserId, string pageFormat)
	{
		return SERVER_URL + string.Format(pageFormat, id, cryptedUserId);
	}

	/// <summary> ガチャラインナップ </summary>
	public static string GachaPage(string gachaId)
	{
		return SERVER_URL + "game/info/gasha?gasha_id=" + gachaId;
	}

	/// <summary> ランキングとは </summary>
	public static string RankingRulePage(string cryptedUserId)
	{
		return SERVER_URL + "game/info/ranking_rule?user=" + cryptedUserId;
	}

	/// <summary> 規約など固定のページ </summary>
	public static string ConstPage(string page, string cryptedUserId)
	{
		return SERVER_URL + "game/const/" + page + "?user=" + cryptedUserId;
	}

	/// <summary> ヘルプなど固定のページ（新） </summary>
	public static string ConstPageNew(string page, string id)
	{
		return SERVER_URL + "game/const_new/" + page + "?user=" + id;
	}

	/// <summary> 権利表記 </summary>
	public static string LicensePage()
	{
		return SERVER_URL + "game/const/license";
	}

	/// <summary> お問い合わせ </summary>
	public static string ContactPage(string cybId)
	{
		return SERVER_URL + "game/contact?id=" + cybId;
	}
}
