/*
 * Shows one timed event: its banner, a countdown, a list of its enemies, and rule and reward
 * links. Init picks the event by m_Data["index"]. It shows the countdown only when less than a day
 * remains and creates one AdventItem per enemy under parentGrid, each wired to OnClickPlay. It
 * sets the party button from flag_mult_front and starts the banner download. While the countdown
 * runs, Update refreshes it, and once the end passes it calls OffBtnPlay to disable every enemy
 * item. OnClickPlay opens PopupIntimidation for enemies with charge-up or time-loss entries.
 */
using UnityEngine;
using System.Collections;
using System;
using MiniJSON;

using System.Collections.Generic;

public class PopupStrongEnemy : UIPopup
{
	[SerializeField]
	private GameObject m_CloseBtn;
	[SerializeField]
	private EffectButton m_BtnParty;

	[SerializeField]
	private UnityEngine.UI.Image m_ImgBanner;
	[SerializeField]
	private UnityEngine.UI.Text m_txtTimeRemain;   // 開催中まで
	[SerializeField]
	private GameObject m_ObjTimeRemain;

    /// <summary>
    /// Holds the banner download while setData runs; it is null before the download starts and
    /// after it ends.
    /// </summary>
    private	DownLoadImageData m_DownLoadImageData;

    //強敵登場中の制御
    private bool m_FlagInAppearStrongEnemy;
    private DateTime m_TimeEndStrongEnemy;
    private System.TimeSpan m_SpanRemainTimeStrongEnemy;

    [SerializeField]
    private GameObject adventItem;
    [SerializeField]
    private Transform parentGrid;

    private ApiData.AdventInfo m_AdventInfo;
    private List<ApiData.EnemyList> m_EnemyList;


    override public void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
        if(_Data == null){
            return;
        }
		base.Init(_Data, _CallBackOnDone);

        // The index is read from m_Data after base.Init, and it points into the user's event list.
        int index = (int)m_Data["index"];
        //強敵情報取得
        m_AdventInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.AdventInfoList[index];
        if (m_AdventInfo != null) {
            Debug.Log("-------------------------------------------------- setting strong enemy");
            DateTime now = DateTime.Now;
            m_TimeEndStrongEnemy = DateTime.ParseExact(m_AdventInfo.end_date, "yyyy-MM-dd HH:mm:ss", null);
            Debug.Log("***** now : " + now + " / m_TimeEndStrongEnemy : " + m_TimeEndStrongEnemy);
            m_SpanRemainTimeStrongEnemy = m_TimeEndStrongEnemy - now;
            // TimeSpan.Days truncates, so 23:59:59 left gives 0 and the countdown is shown. A span
            // of one day or more leaves the flag false, so Update does not tick and the items are
            // never disabled by this popup.
            if(m_SpanRemainTimeStrongEnemy.Days < 1){
                m_FlagInAppearStrongEnemy = true;
                m_ObjTimeRemain.SetActive(true);
                m_txtTimeRemain.text = "あと" + string.Format("{0:00}:{1:00}:{2:00}", m_SpanRemainTimeStrongEnemy.Days * 24 + m_SpanRemainTimeStrongEnemy.Hours, m_SpanRemainTimeStrongEnemy.Minutes, m_SpanRemainTimeStrongEnemy.Seconds);
                // A negative Seconds means the end has already passed, and the text switches to an
                // "ended" message. On the next frame Update sees the passed end, clears the flag
                // and disables the items, leaving that text in place.
                if (m_SpanRemainTimeStrongEnemy.Seconds < 0)
                {
                    m_txtTimeRemain.text = "終了しました";
                }
            }
            //ステージデータ
            m_EnemyList = m_AdventInfo.enemy_list;
            // SetParent with false keeps each item's local layout values, so the grid places it.
            for (var i = 0; i < m_EnemyList.Count; i++) {
                var item = UnityEngine.Object.Instantiate(this.adventItem);
                item.transform.SetParent(this.parentGrid, false);
                item.GetComponent<AdventItem>().Visible(
                    this.m_EnemyList[i]
                    , OnClickPlay
                );
            }

            //複数人参加
            if (m_AdventInfo.flag_mult_front > 0) {
                // This enables or disables the button component only; the GameObject stays
                // visible.
                m_BtnParty.enabled = true;
            } else {
                m_BtnParty.enabled = false;
            }
            Debug.Log("--------------------------------------------------");
        }


        // The banner loads in a coroutine, so Init returns before the image arrives.
        StartCoroutine(setData());
	}

	//  終了時解放先の設定が消えずに残るため、対応
	override protected void OnFinal()
	{

        // The sprite is destroyed before the reference is nulled, since after nulling nothing is
        // left to destroy.
        Destroy(this.m_ImgBanner.sprite);
        this.m_ImgBanner.sprite = null;
    	
	
		base.OnFinal();
	}

	public void OnOK()
	{
		// OK, YES and NO all just hide the popup.
		Hide();
	}

	public void OnYES()
	{
        Hide();
	}

	public void OnNO()
	{
        Hide();
	}

    void Update()
    {
        if (m_FlagInAppearStrongEnemy) {
            // Clearing the flag makes the disabling run only once.
            if (m_TimeEndStrongEnemy <= DateTime.Now) {
                m_FlagInAppearStrongEnemy = false;
                OffBtnPlay();
            } else {
                m_SpanRemainTimeStrongEnemy = m_TimeEndStrongEnemy - DateTime.Now;
                m_txtTimeRemain.text = "あと" + string.Format("{0:00}:{1:00}:{2:00}", m_SpanRemainTimeStrongEnemy.Days * 24 + m_SpanRemainTimeStrongEnemy.Hours, m_SpanRemainTimeStrongEnemy.Minutes, m_SpanRemainTimeStrongEnemy.Seconds);
            }
        }
    }

    /// <summary>
    /// The name is built from the BANNER_FILE_NAME pattern, the event id and the image version
    /// padded to two digits (version 3 gives "03"). The sprite is set only when a texture arrived,
    /// and the download data is cleared either way.
    /// </summary>
    private IEnumerator setData()
    {
        m_DownLoadImageData = null;
        string fileName = string.Format(ApiData.AdventInfo.BANNER_FILE_NAME, m_AdventInfo.id, string.Format("{0:D2}", m_AdventInfo.title_img_ver));
        m_DownLoadImageData = ImageDownLoader.download(fileName, "img");
        while (!m_DownLoadImageData.IsFinish) {
            yield return null;
        }
        if (m_DownLoadImageData.ImageTexture != null) {
            m_ImgBanner.sprite = m_DownLoadImageData.convertSprite();
        }
        m_DownLoadImageData.clear();
        m_DownLoadImageData = null;
    }

    public void OnClickPlay (ApiData.EnemyList enemyList)
    {
        var param = new Dictionary<string, object>();
        // Charge-up is checked first, so an enemy with both lists non-empty opens the popup as
        // CHARGE_UP.
        if (enemyList.chargeup_list != null &&  enemyList.chargeup_list.Count > 0){
            param["Type"] = IntimidationType.CHARGE_UP;
        }else if (enemyList.timeloss_list != null &&  enemyList.timeloss_list.Count > 0){
            param["Type"] = IntimidationType.TIME_LOSS;
        }

        if (param.ContainsKey("Type")) {
            param["EnemyList"] = enemyList;
            // The close callback looks for a bool under "OnIntimidation" in the returned
            // dictionary.
            UIManager.ShowPopup("PopupIntimidation", param, x =>{
                if (x != null) {
                    var dict = (Dictionary<string, object>)x;
                    if (dict.ContainsKey("OnIntimidation")) {
                        var result = (bool)dict["OnIntimidation"];
                        if (result) {
                            Debug.LogError("todo");
                        }
                    }
                }
            });
        } else {
            param = null;
            Debug.LogError("todo");
        }
    }

    /// <summary>
    /// 開催中以外の強敵挑戦ボタンを押せなくする。
    /// </summary>
    private void OffBtnPlay()
    {
        // Iterates over the direct children of parentGrid; each child is expected to carry an
        // AdventItem.
        foreach (Transform tr in this.parentGrid) {
            tr.GetComponent<AdventItem>().Disable();
        }
    }

    //  ルールボタン押下
    public void OnRule()
    {
        ShowWebView("game/info/advent_rule?advent_id={0}&user={1}", "ルール");
    }

    //  報酬ボタン押下
    public void OnReward()
    {
        ShowWebView("game/info/advent_reward?advent_id={0}&user={1}", "報酬");
    }

    /// <summary>
    /// Webで表示する情報を作成し、表示する
    /// </summary>
    /// <param name="pageName"></param>
    /// <param name="pageTitle"></param>
    private void ShowWebView(string pageName, string pageTitle)
    {
        // The encrypted user id is passed on to the page URL together with the event id.
        string cryptedUserId = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
        var popupWebviewParam = new Dictionary<string, object>();
        popupWebviewParam["title"] = pageTitle;
        // The event id comes from the first enemy entry and is turned into a string by appending
        // an empty string.
        popupWebviewParam["url"]   = GlobalSettings.EventPage(m_EnemyList[0].advent_id + string.Empty, cryptedUserId, pageName);
        UIManager.ShowPopup("PopupWebview", popupWebviewParam);
    }
}
