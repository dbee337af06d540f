using UnityEngine;

public class UIShareMenu : UIBase
{
	private ApiData.UserInfo m_userInfo;	// ユーザ情報保持

	protected override void OnInitialized() {}
	
	protected override void BeforeInit() {
		SetUserInfo();	// ユーザ情報を更新
	}

	/// <summary>
	/// ユーザ情報を更新
	/// </summary>
	public void SetUserInfo() {
		// Holds whatever Proxy.UserInfoData returned at this call; call again after the proxy's
		// data changes if the getters must reflect it.
		m_userInfo = StaticMonoBehaviour<UserDataManager> .instance.Proxy.UserInfoData;
	}

	/// <summary>
	/// ユーザ情報（ユーザ名）を返す
	/// </summary>
	/// <returns>ユーザ名を返す</returns>
	public string GetName() {
		if (m_userInfo != null) {
			return m_userInfo.name;
		} else {
			return string.Empty;
		}	
	}
	
	/// <summary>
	/// ユーザ情報（レベル）を返す
	/// </summary>
	/// <returns>レベルを返す</returns>
	public int GetLevel() {
		if (m_userInfo != null) {
			return m_userInfo.level;
		} else {
			// With no user info, level falls back to 1 while every other getter falls back to 0.
			return 1;
		}	
	}
	
	/// <summary>
	/// ユーザ情報（経験値）を返す
	/// </summary>
	/// <returns>経験値を返す</returns>
	public int GetExp() {
		if (m_userInfo != null) {
			return m_userInfo.exp;
		} else {
			return 0;
		}	
	}
	
	/// <summary>
	/// ユーザ情報（コイン）を返す
	/// </summary>
	/// <returns>コイン数を返す</returns>
	public int GetCoin() {
		if (m_userInfo != null) {
			return m_userInfo.coin;
		} else {
			return 0;
		}	
	}
	
	/// <summary>
	/// ユーザ情報（有償ダイヤ）を返す
	/// </summary>
	/// <returns>有償ダイヤを返す</returns>
	public int GetDiamond() {
		if (m_userInfo != null) {
			return m_userInfo.diamond;
		} else {
			return 0;
		}	
	}
	
	/// <summary>
	/// ユーザ情報（無償ダイヤ）を返す
	/// </summary>
	/// <returns>無償ダイヤを返す</returns>
	public int GetDiamondFree() {
		if (m_userInfo != null) {
			return m_userInfo.free_diamond;
		} else {
			return 0;
		}	
	}
	
	/// <summary>
	/// ユーザ情報 所持ダイヤ数を返す
	/// </summary>
	/// <returns>有償ダイヤ+無償ダイヤ</returns>
	public int GetDiamondAll() {
		// Paid plus free, e.g. 30 + 20 = 50; with no user info both are 0, so the total is 0.
		return GetDiamond() + GetDiamondFree();
	}
}
