/*
 * Shows a banner and an end date for one entry of the user's AdventInfoList, chosen by the index
 * in the init data. Init looks up the entry, then starts the banner download and parses the end
 * date. Tapping the banner opens PopupStrongEnemy with the same index. When the popup reports back
 * after the end time, the widget hides itself. OnFinal destroys the banner sprite before the base
 * cleanup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ApiData;

public class StrongEnemyWidget : UIWidget
{
    //===============================================================================
    //
    //		Const
    //
    //===============================================================================

    private const string END_DATE_FORMAT = "";

    //===============================================================================
    //
    //		Serialize
    //
    //===============================================================================

    [SerializeField]
    private Image m_Banner;

    [SerializeField]
    private Text m_EndDate;

    //===============================================================================
    //
    //		Private
    //
    //===============================================================================

    private int m_EnemyIndex;

	private AdventInfo m_AdventInfo;

    private DateTime m_endDateTime;

    //===============================================================================
    //
    //		UIWindow overrides
    //
    //===============================================================================
    public override void Init(Dictionary<string, System.Object> _Data, System.Action<System.Object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        // "index" must be present, must be an int, and must be in range for AdventInfoList, or the
        // unboxing or the indexing throws.
        m_EnemyIndex = (int)m_Data["index"];

		m_AdventInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.AdventInfoList[m_EnemyIndex];

        SetupUI();
    }

	public void OnBannerSelected()
	{
        // send to trigger PopupStrongEnemy
		var panelData = new Dictionary<string, object>();
		panelData["index"] = m_EnemyIndex;
		UIManager.ShowPopup("PopupStrongEnemy", panelData, (data)=>
        {
            // The end time is checked when the popup returns, so an entry that expired while the
            // popup was open disappears.
            if( DateTime.Now >= m_endDateTime )
            {
                Hide();
            }
		});
	}

	private void SetupUI()
	{
		// Started by name, so the download carries on over later frames while the end date is set
		// at once.
		StartCoroutine("SetupBanner");
        SetupEndDate();
	}


	private IEnumerator SetupBanner()
    {
		string imageFile = string.Format(AdventInfo.LIST_BANNER_FILE_NAME, m_AdventInfo.id, m_AdventInfo.list_ver);
        DownLoadImageData downloadImageData = ImageDownLoader.download(imageFile, "img");

        // Polls once per frame until the download is finished. If no texture came back, the banner
        // keeps its current sprite.
        while (!downloadImageData.IsFinish) { yield return null; }

        if (downloadImageData.ImageTexture != null)
        {
			m_Banner.sprite = downloadImageData.convertSprite();
        }
        downloadImageData = null;
    }

    private void SetupEndDate()
    {
		// ParseExact throws FormatException unless end_date matches this exact layout; the null
		// provider means the current culture is used.
		m_endDateTime = DateTime.ParseExact(m_AdventInfo.end_date, "yyyy-MM-dd HH:mm:ss", null);
        m_EndDate.text = m_endDateTime.ToString(AdventInfo.END_DATE_FORMAT);
    }

    protected override void OnFinal()
    {
        // Destroys the sprite immediately, with asset destruction allowed, and clears the
        // reference before the base cleanup runs.
        DestroyImmediate(m_Banner.sprite,true);
        m_Banner.sprite = null;

        base.OnFinal();
    }
}
