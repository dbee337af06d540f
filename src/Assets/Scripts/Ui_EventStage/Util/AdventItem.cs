/*
 * Fills one advent entry: its heart cost, description, downloaded title banner, click handler and
 * beginner notice. Visible writes the text, then starts a coroutine that waits for the banner
 * download and hands the result to OnBannerDownloaded. It also registers a button listener that
 * passes the entry back to the caller. The beginner notice is shown only when user info exists and
 * the user is a beginner.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//Uiアセットの表示処理
public class AdventItem : MonoBehaviour
{
    [SerializeField] private Text heartCost;
    [SerializeField] private Text adDescription;
    [SerializeField] private Image title;
    [SerializeField] private EffectButton button;

    [SerializeField] private GameObject m_UnconsumeHeart;
    [SerializeField] private Text m_UnconsumeHeartText;

    public void Visible(ApiData.EnemyList adventData, UnityEngine.Events.UnityAction<ApiData.EnemyList> ButtonCallBack )
    {
        heartCost.text = "x" + adventData.heart + "消費";
        adDescription.text = adventData.description;
        
        // The image name is built as name_version, and DownloadBanner appends ".png"; for example,
        // "a" with version 2 becomes "a_2.png".
        var url = adventData.difficulty_img + "_" + adventData.difficulty_img_ver;
        StartCoroutine( DownloadBanner( url, OnBannerDownloaded));

        // The listener captures adventData, so a click reports the entry this item was filled
        // with.
        button.onClickWhenEffectOver.AddListener (() => 
            {
                ButtonCallBack(adventData);
            });

        this.SetupBeginnerHeart();
    }

    public void Disable()
    {
        // Only the button component is switched off; the texts and the banner stay as they are.
        button.enabled = false;
    }

    // ダウンロードが終わったら呼ばれる
    private void OnBannerDownloaded(Sprite spr)
    {
        if(spr != null)
        {
            title.sprite = spr;             // 画像を設定
            // The image is resized to the sprite's own pixel size.
            title.SetNativeSize ();         // 元々のサイズを設定
        }
    }

    // バナー画像のダウンロードを開始する
    private IEnumerator DownloadBanner(string url, System.Action<Sprite> onFinish)
    {
        url += ".png";
        DownLoadImageData downloadImageData = ImageDownLoader.download(url , "img");
        // This polls once per frame until the downloader reports that it is finished.
        while (!downloadImageData.IsFinish)
        {
            yield return null;
        }

        Sprite bannerImage = null;
        // With no texture the callback gets null, and OnBannerDownloaded then keeps the current
        // title image.
        if (downloadImageData.ImageTexture != null)
        {
            bannerImage = downloadImageData.convertSprite();
        }

        if(onFinish != null) onFinish(bannerImage);
        downloadImageData = null;
    }

    // ビギナー設定
    private void SetupBeginnerHeart()
    {
        var userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
        if(userInfo == null) return;
        if(!userInfo.is_beginner) return;

        // The label's current text is the format pattern, and the beginner level fills its {0}
        // slot.
        m_UnconsumeHeartText.text = string.Format(m_UnconsumeHeartText.text, userInfo.beginner_level);
        m_UnconsumeHeart.SetActive(true);
    }
}
