/*
 * Header bar that draws the player's name, coin and diamond counts, level, experience gauge and
 * stamina from the base menu's getters. Its buttons open the profile popup, the heart exchange or
 * diamond purchase menus, or return to the main scene. UpdateHeader redraws everything once master
 * data is ready, and each Draw method can also be called alone. MinusCoin and MinusDiamond are
 * subtracted from the shown totals.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeaderMenu : UIShareMenu
{
	private enum BUTTON_INDEX
	{
		PROFILE,
		LIFE,
		COIN,
		DIAMOND,
	}

	[SerializeField] private Text m_TextUserName = null;
	[SerializeField] private NumberManager m_NumCoin = null;
	[SerializeField] private NumberManager m_NumDiamond = null;
	[SerializeField] private NumberManager m_NumLv = null;
    [SerializeField]
    ExpGageManager m_ExpGageManager = null;

    [SerializeField]
    GameObject m_Cover = null;

	[SerializeField] private Text playerGetExpEffect;

	public int MinusCoin;
	public int MinusDiamond;

    public void UpdateHeader()
    {
        //NullCheckMasterdata
        if (!StaticMonoBehaviour<MasterDataManager>.instance.IsReady)
        {
            return;
        }

        SetUserInfo();
		DrawName();
		DrawCoin();
		DrawDiamond();
		DrawLevel();
		DrawGageExp();
        DrawStaminaGage();
    }

	/// <summary>
	/// This is the same redraw without the master-data check and without the stamina gauge.
	/// </summary>
	public void UpdateHeader_LocalTest()
	{
		SetUserInfo();
		DrawName();
		DrawCoin();
		DrawDiamond();
		DrawLevel();
		DrawGageExp();
	}

    public void ChangeCondAnimeCoin(bool flag)
    {
        m_NumCoin.SetAnime(flag);
    }
    /// <summary>
    /// 名前表示更新
    /// </summary>
    public void DrawName()
	{
		m_TextUserName.text = GetName();
	}

	public void DrawStaminaGage()
	{
		uiStaminaGage.UpdateData();
	}

	[SerializeField] private UIStaminaGage uiStaminaGage;

	public void UseStamina(int num_use)
	{
		uiStaminaGage.UseStamina(num_use);
	}

	public bool IsStaminaOK(int use)
	{
		return uiStaminaGage.IsStaminaOk(use);
	}

	/// <summary>
	/// コイン所持数表示更新
	/// </summary>
	public void DrawCoin()
	{
		// Example: 1000 coins with MinusCoin 200 shows 800.
		m_NumCoin.Value = GetCoin() - MinusCoin;
	}

	/// <summary>
	/// ダイヤ所持数表示更新
	/// </summary>
	public void DrawDiamond()
	{
		m_NumDiamond.Value = GetDiamondAll() - MinusDiamond;
	}

	/// <summary>
	/// レベル表示更新
	/// </summary>
	public void DrawLevel()
	{
		// With cached user info, the lower of the cached and current level is shown: cached 4 and
		// current 5 shows 4, while an equal or higher cached level shows the current one.
		if (StaticMonoBehaviour<UserDataManager>.instance.CachedUserInfo != null)
		{
			if (StaticMonoBehaviour<UserDataManager>.instance.CachedUserInfo.level < GetLevel())
			{
				m_NumLv.Value = StaticMonoBehaviour<UserDataManager>.instance.CachedUserInfo.level;
			}
			else
			{
				m_NumLv.Value = GetLevel();
			}
		}
		else
		{
			m_NumLv.Value = GetLevel();
		}
	}

	/// <summary>
	/// 経験値ゲージ表示更新
	/// </summary>
	public void DrawGageExp()
	{
		if (StaticMonoBehaviour<UserDataManager>.instance.CachedUserInfo != null)
		{
			// This passes the cached level and exp alongside the current ones so the gauge gets
			// both states; without a cache, only the current values are used.
			m_ExpGageManager.SetData(TypeExp.USER, StaticMonoBehaviour<UserDataManager>.instance.CachedUserInfo.level, GetLevel(), StaticMonoBehaviour<UserDataManager>.instance.CachedUserInfo.exp, GetExp(), false);
		}
		else
		{
			m_ExpGageManager.SetData(TypeExp.USER, GetLevel(), GetExp());
		}
	}

	public void OnClickButton(int buttonIndex)
	{
		// The button index maps to BUTTON_INDEX by position, so reordering that enum changes which
		// handler each button reaches. The formatted name is invoked by string, so it must match
		// one of the On handlers below.
		string methodName = ((BUTTON_INDEX)buttonIndex).ToString();
		methodName = MasterData.Utility.StartCapital(methodName);
		methodName = string.Format("On{0}", methodName);

		Invoke(methodName, 0f);
	}

	public void ShowPlayerGetExpEffect(int exp, bool isShow)
	{
		if (isShow)
		{
			// Turning the parent off and back on re-enables it even when it is already active, so
			// anything that starts on enable runs again; an exp of 25 shows +25.
			playerGetExpEffect.transform.parent.gameObject.SetActive(false);
			playerGetExpEffect.transform.parent.gameObject.SetActive(true);

			playerGetExpEffect.text = "+" + exp.ToString();
		}
		else
		{
			playerGetExpEffect.transform.parent.gameObject.SetActive(false);
		}
	}

	public void UpdateCoinAndDiamond()
	{
		DrawCoin();
		DrawDiamond();
	}

	private void Start()
	{
		playerGetExpEffect.transform.parent.gameObject.SetActive(false);
		OnCover(false);
	}

	private void Update()
	{
	}

	private void OnProfile()
	{
		UIManager.ShowPopup("PopupProfile", null, null);
	}

	private void OnLife()
	{
		Debug.Log("-------------------------------------------------- HeaderMenu.OnDiamond();");
		UIManager.OpenMenuExchangeHeart();
	}

	private void OnCoin()
	{
        Debug.LogError("-------------------------------------------------- HeaderMenu.OnCoin();");
	}

	private void OnDiamond()
	{
		Debug.Log("-------------------------------------------------- HeaderMenu.OnDiamond();");
		UIManager.OpenMenuBuyDiamond();
	}

	public void OnHome()
	{
		Debug.Log("-------------------------------------------------- HeaderMenu.OnHome();");
		SceneDirector.instance.NextScene(Scenes.MAIN);
	}

    public void OnCover(bool flag)
    {
        m_Cover.SetActive(flag);
    }
}
