using System.Collections.Generic;

/// <summary>
/// ガチャ一覧の１項目（同じ group_id のガチャをまとめたもの）
/// </summary>
public class GachaItem
{
	/// <summary>グループID</summary>
	public int m_GachaGroupId;

	/// <summary>バナーのバージョン</summary>
	public int m_BannerVersion;

	/// <summary>グループに属するガチャ（単発・１０連、支払い種別ごと）</summary>
	public List<ApiData.GachaList> m_Member;

	/// <summary>ステップ</summary>
	public int m_Step;

	public GachaItem()
	{
		m_Member = new List<ApiData.GachaList>();
	}
}
