/*
 * Shows a start confirmation for one enemy of a timed event, with a live countdown to the event's
 * end. Init takes the enemy entry from _Data["data"], finds the event record with the same
 * advent_id in the user data, starts the countdown, fills the title and a clear-condition text
 * chosen by target_type, and starts the banner download coroutine. Each frame, while
 * m_FlagInAppearStrongEnemy is set, Update refreshes the countdown. Once the end time passes,
 * Update clears the flag and disables the OK button, so OnOK calls onChangeScene only while the
 * event is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;

public class PopupPuzzleStartSE : UIPopup
{
	/// <summary>
	/// Block colours indexed by the first digit of a target string: GetNameBlockColor casts that
	/// digit to this enum, so RED is 0 and PURPLE is 5, and the member order must follow the digits
	/// in the data.
	/// </summary>
	enum COLOR_BLOCK
	{
		RED,
		CYAN,
		YELLOW,
		BLUE,
		GREEN,
		PURPLE
	}

	[SerializeField]
	private EffectButton btnOk;
	[SerializeField]
	private EffectButton btnNO;

	[SerializeField]
	private UnityEngine.UI.Image m_ImgBanner;
	[SerializeField]
	private UnityEngine.UI.Text m_Title;
	[SerializeField]
	private UnityEngine.UI.Text m_TimeRemain;
    [SerializeField]
    private UnityEngine.UI.Text m_TxtCondClear;

    private Sprite[] m_SpriteElement = new Sprite[6];
    /// <summary>
    /// Both callbacks come from _Data in Init and may be null; they are null-checked before each
    /// call.
    /// </summary>
    private NoParameterDel onChangeScene;
    private NoParameterDel onClickClose;

	private DownLoadImageData m_DownLoadImageData;

	//強敵登場中の制御
	private bool m_FlagInAppearStrongEnemy;
	/// <summary>
	/// Local end time parsed from the event's end_date; Update compares it with DateTime.Now on
	/// every frame.
	/// </summary>
	private DateTime m_TimeEndStrongEnemy;
	private System.TimeSpan m_SpanRemainTimeStrongEnemy;

	private int m_Order;

	private ApiData.AdventInfo m_AdventInfo;

	override public void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		// The "data" entry must hold an ApiData.EnemyList, because the explicit cast throws an
		// InvalidCastException for any other type.
		ApiData.EnemyList enemyList = (ApiData.EnemyList)_Data["data"];

		onClickClose = Helper.GetFromDic<NoParameterDel>(_Data, "onClickClose");
		onChangeScene = Helper.GetFromDic<NoParameterDel>(_Data, "onChangeScene");

        // The event record is matched by the enemy's advent_id rather than taken by position in
        // the list.
        int indexOfAdvent = StaticMonoBehaviour<UserDataManager>.instance.Proxy.AdventInfoList.FindIndex(x => x.id==enemyList.advent_id);
        m_AdventInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.AdventInfoList[indexOfAdvent];

        //強敵情報取得
        VisibleTimeData();
        m_Title.text = "【" + enemyList.name + "】クリア条件";
        // target_type picks the condition text: 1 lists colour-block targets, 2 shows a score
        // taken from the master enemy, 3 and 4 show fixed labels, and any other value shows a "not
        // set" label.
        switch(enemyList.target_type){
		case 1:
            m_TxtCondClear.text = SelectCondClearDescription(enemyList);
			break;
		case 2:
            m_TxtCondClear.text = SelectScoreDescription(enemyList);
			break;
        case 3:
            m_TxtCondClear.text = "スキル";
            break;
        case 4:
            m_TxtCondClear.text = "コンボ";
            break;
        default:
            m_TxtCondClear.text = "設定なし";
            break;
        }
        // The banner loads in a coroutine, so Init returns before the image arrives.
        StartCoroutine(setBanner());
	}

    private void VisibleTimeData()
    {
        m_FlagInAppearStrongEnemy = true;
        DateTime now = DateTime.Now;
        // ParseExact accepts only this exact pattern and throws a FormatException for anything
        // else; the null provider means the current culture is used.
        m_TimeEndStrongEnemy = DateTime.ParseExact(m_AdventInfo.end_date, "yyyy-MM-dd HH:mm:ss", null);
        Debug.Log("***** now : " + now + " / m_TimeEndStrongEnemy : " + m_TimeEndStrongEnemy);
        m_SpanRemainTimeStrongEnemy = m_TimeEndStrongEnemy - now;
        // The hour field is Days*24+Hours, so it can go past 24: a span of 1 day 3 h 5 min 9 s
        // shows as 27:05:09. If the end time is already past, Update replaces this on its first
        // frame with 00:00:00.
        m_TimeRemain.text = "あと" + string.Format("{0:00}:{1:00}:{2:00}", m_SpanRemainTimeStrongEnemy.Days * 24 + m_SpanRemainTimeStrongEnemy.Hours, m_SpanRemainTimeStrongEnemy.Minutes, m_SpanRemainTimeStrongEnemy.Seconds);
    }

	/// <summary>
	/// Adds one line per non-empty target_1..target_3, for example "赤ブロックx30個消去". If target_1 is
	/// empty but target_2 is set, the text starts with a newline.
	/// </summary>
	string SelectCondClearDescription(ApiData.EnemyList data)
	{
		string descriptionStr = string.Empty;

		if(!string.IsNullOrEmpty(data.target_1)){
            descriptionStr = GetNameBlockColor(data.target_1) + "x" + data.target_value_1 + "個消去";
		}
		if(!string.IsNullOrEmpty(data.target_2)){
            descriptionStr += "\n" + GetNameBlockColor(data.target_2) + "x" + data.target_value_2 + "個消去";
		}
		if(!string.IsNullOrEmpty(data.target_3)){
            descriptionStr += "\n" + GetNameBlockColor(data.target_3) + "x" + data.target_value_3 + "個消去";
		}

		return descriptionStr;
	}

    string SelectScoreDescription(ApiData.EnemyList data)
    {
		// The score shown is the master enemy's hp. An unknown enemy_id returns an empty string,
		// so the condition text stays blank.
		MasterData.MasterEnemy enemyMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetEnemyById(data.enemy_id);
		if(enemyMaster == null){
			return string.Empty;
		}
        string description = "スコア" + enemyMaster.hp +"達成";

        return description;
    }

    private IEnumerator setBanner()
	{
		m_DownLoadImageData = null;
		// The name is built from the BANNER_FILE_NAME pattern, the event id and the image version
		// padded to two digits (version 3 gives "03").
		string fileName = string.Format(ApiData.AdventInfo.BANNER_FILE_NAME, m_AdventInfo.id, string.Format("{0:D2}", m_AdventInfo.title_img_ver));
		m_DownLoadImageData = ImageDownLoader.download(fileName, "img");
		// IsFinish is polled once per frame. The sprite is replaced only when a texture arrived,
		// and the download data is cleared either way.
		while (!m_DownLoadImageData.IsFinish)
		{
			yield return null;
		}
		if (m_DownLoadImageData.ImageTexture != null)
		{
			m_ImgBanner.sprite = m_DownLoadImageData.convertSprite();
		}
		m_DownLoadImageData.clear();
		m_DownLoadImageData = null;
	}

	//  終了時解放先の設定が消えずに残るため、対応
	override protected void OnFinal()
	{

		// The sprite is destroyed before the reference is nulled, since after nulling nothing is
		// left to destroy.
		Destroy(m_ImgBanner.sprite);
		m_ImgBanner.sprite = null;


		base.OnFinal();
	}
    public void OnClose()
    {
        // The popup hides first and then notifies the caller.
        Hide();
        if (onClickClose != null)
        {
            onClickClose();
        }
    }

	public void OnOK()
	{
		// OK is disabled at once, so a second tap cannot call onChangeScene again; it is also
		// disabled when the event has already ended.
		btnOk.enabled = false;
		if(m_FlagInAppearStrongEnemy){
			if (onChangeScene != null) {
                onChangeScene();
            }
		} 
	}

	string GetNameBlockColor(string str)
	{
		// Only the first character is parsed: "2..." gives YELLOW. A non-digit throws a
		// FormatException, and the digits 6–9 fall through to "？？？".
		int colorIndex = int.Parse(str.Substring(0, 1));
		Debug.Log("***** color : " + colorIndex);
		switch ((COLOR_BLOCK)colorIndex) {
            case COLOR_BLOCK.RED:
                return "赤ブロック";
            case COLOR_BLOCK.CYAN:
                return "水色ブロック";
            case COLOR_BLOCK.YELLOW:
                return "黄色ブロック";
            case COLOR_BLOCK.BLUE:
                return "青ブロック";
            case COLOR_BLOCK.GREEN:
                return "緑ブロック";
            case COLOR_BLOCK.PURPLE:
                return "紫ブロック";
            default:
                return "？？？";
            }
	

	}

    void Update()
    {
        if (m_FlagInAppearStrongEnemy)
        {
            if (m_TimeEndStrongEnemy <= DateTime.Now)
            {
                // Clearing the flag makes this branch run only once. The OK button stays disabled
                // and the countdown is frozen at zero.
                m_FlagInAppearStrongEnemy = false;
                btnOk.enabled = false;
                m_TimeRemain.text = "あと00:00:00";
            }
            else
            {
                // This uses the same Days*24+Hours formatting as VisibleTimeData.
                m_SpanRemainTimeStrongEnemy = m_TimeEndStrongEnemy - DateTime.Now;
                m_TimeRemain.text = "あと" + string.Format("{0:00}:{1:00}:{2:00}", m_SpanRemainTimeStrongEnemy.Days * 24 + m_SpanRemainTimeStrongEnemy.Hours, m_SpanRemainTimeStrongEnemy.Minutes, m_SpanRemainTimeStrongEnemy.Seconds);
            }
        }
    }
}
