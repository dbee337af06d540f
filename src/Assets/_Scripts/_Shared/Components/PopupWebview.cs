/*
 * Shows a titled popup holding a WebViewObject that loads the URL passed in its data. Init reads
 * url and title and may swap in season-themed frame sprites. CalculateScale then turns the
 * inspector Margin from base-resolution pixels into device pixels, and ShowWebView hands it to the
 * web view. Margin is shared state that CalculateScale rewrites and ShowWebView reads, so the
 * scale step must come first. Hide destroys the web view object before the base popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////
//WebViewを扱うPopupクラス
public class PopupWebview : UIPopup
{
	//イベントページを表示するPopup
	//========================================================
	[SerializeField]
	private Text m_lblTitle;
	[SerializeField]
	protected WebViewObject m_WebView;
	
	[SerializeField]
	protected Image			m_BgSeason;
	
	[SerializeField]
	protected Image			m_TitleSeason;
	
	[SerializeField]
	protected Image			m_Ribbon1;
	
	[SerializeField]
	protected Image			m_Ribbon2;
	
	[Header("左、上、右、下の順で設定してください!")]
	public Vector4 Margin;
	
	[Header ("基準解像度:720x1280")]
	public Vector2 Resolution;
	
	[Header ("Viewの矩形")]
	public RectTransform m_viewRect;

    float m_BaseResolutionScale; //元の解像度
    float m_DeviceResolutionScale;//端末解像度
    float m_AdjustScale;
    float m_HScale = 1.0f;
    float m_VScale = 1.0f;
    float m_WidthOffset;
    const float OFFSET_ADJUST_LIMIT = 1.3f;

    protected System.Action<string> m_InitCallback;

    Rect m_screenViewRect;

	//初期化
	public override void Init (Dictionary<string,object> _Data, Action<object> _CallBackOnDone)
	{
		//UIPopupを初期化
		base.Init(_Data, _CallBackOnDone);
		
	
		//データが無い場合はてきとうに破棄
		if (m_Data == null)
		{
			Hide();
			return;
		}
		
		// Both entries must be present and be strings; otherwise this lookup or cast throws before
		// anything is shown.
		string url = (string)m_Data["url"];
		string title = (string)m_Data["title"];

        m_lblTitle.text = title;

        Debug.Log("<color=red>WebView:" + url + "</color>");

        // Season sprites are skipped in the Start scene. Elsewhere, a SeasonDecoration above 0
        // picks the sheet by number, so 3 loads from UISeason3, and the background is switched to
        // tiled.
        if (gameObject.scene.name != "Start")
        {
            Debug.Log("***** season : " + StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration);
            if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration > 0)
            {
                StaticMonoBehaviour<ResourceManager>.instance.SetupImageFromPackedSprite("UISeason" + StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration, "PopupWindow", m_BgSeason);
                m_BgSeason.type = Image.Type.Tiled;
                StaticMonoBehaviour<ResourceManager>.instance.SetupImageFromPackedSprite("UISeason" + StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration, "PopupTitle", m_TitleSeason);
                StaticMonoBehaviour<ResourceManager>.instance.SetupImageFromPackedSprite("UISeason" + StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration, "PopupWindowRibbon", m_Ribbon1);
                StaticMonoBehaviour<ResourceManager>.instance.SetupImageFromPackedSprite("UISeason" + StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration, "PopupWindowRibbon", m_Ribbon2);
            }
        }
		
		
		//スケール計算
		CalculateScale ();
		ShowWebView(url);
	}
	
	/// <summary>
	/// Derives screen-pixel margins from m_viewRect. GetWorldCorners returns bottom-left, top-left,
	/// top-right, bottom-right, so corner 1 gives the left and top edges and corner 3 the right and
	/// bottom, with screen y counted up from the bottom.
	/// </summary>
	void CalcurateMargin()
	{
		Canvas screen = GetComponentInParent<Canvas>();
		Camera cam = screen.worldCamera;
		var worldCorners = new Vector3[4];
        m_viewRect.GetWorldCorners(worldCorners);
		Vector2 convertPointMin = RectTransformUtility.WorldToScreenPoint(cam, worldCorners[1]);
		Vector2 convertPointMax = RectTransformUtility.WorldToScreenPoint(cam, worldCorners[3]);
		foreach (var corner in worldCorners) {
			Debug.Log("World point: " + corner);
			Debug.Log("Screen point: " + RectTransformUtility.WorldToScreenPoint(cam, corner));
		}

        m_screenViewRect = new Rect();
        m_screenViewRect.x = convertPointMin.x;
        m_screenViewRect.width = convertPointMax.x - m_screenViewRect.x;
        m_screenViewRect.y = convertPointMax.y;
        m_screenViewRect.height = convertPointMin.y - m_screenViewRect.y;

        // The order is left, top, right, bottom; top and right are measured back from the far
        // screen edges.
        Margin = new Vector4(convertPointMin.x, Screen.height - convertPointMin.y, Screen.width - convertPointMax.x, convertPointMax.y);
		Debug.Log("margin x:" + Margin.x + "y:" + Margin.y + "z:" + Margin.z + "w:" + Margin.w);
	}
	
	/// <summary>
	/// Margin is scaled in place, so a second call on the same instance compounds the scale.
	/// Example with Resolution 720x1280 on a 1536x2048 screen: m_HScale is 2.133 and m_VScale is
	/// 1.6. Aspects 0.5625 and 0.75 give m_AdjustScale 1.333, so m_HScale becomes 2.844 and
	/// m_WidthOffset is (1536 - 720 * 1.511) / 2 = 224.
	/// </summary>
	void CalculateScale()
	{
		m_HScale = Screen.width / Resolution.x;
        m_VScale = Screen.height / Resolution.y;  
        
        //アスペクト比を計算する
        m_BaseResolutionScale = Divide(Resolution.x , Resolution.y);
        m_DeviceResolutionScale = Divide(Screen.width , Screen.height);
        
        m_AdjustScale = Divide(m_DeviceResolutionScale , m_BaseResolutionScale);
        m_WidthOffset = 0.0f;
		
		m_HScale *= m_AdjustScale;
		
        m_WidthOffset = Divide(Screen.width - (Resolution.x * (m_HScale - m_AdjustScale)),2);
		// With 0 as the lower bound and the value itself as the upper bound, this only turns a
		// negative offset into 0.
		m_WidthOffset = Mathf.Clamp (m_WidthOffset,0.0f,m_WidthOffset);


        Margin.x *= m_HScale;
        Margin.y *= m_VScale;
        Margin.z *= m_HScale;
        Margin.w *= m_VScale;
        
        // The offset goes onto the left and right margins only when the horizontal scale is above
        // 1 and the device aspect exceeds the base by more than 1.3 times; in the 1536x2048
        // example each side gains 224 pixels.
        if(m_HScale <= 1)
        	return;
		
		if(m_AdjustScale <= OFFSET_ADJUST_LIMIT)
			return;
		
		Margin.x += m_WidthOffset;
        Margin.z += m_WidthOffset;
	}
	void ShowWebView(string url)
	{
		m_WebView.Init(m_InitCallback, false, "", null, null , false);
		m_WebView.LoadURL (url);
		m_WebView.SetMargins(Margin);
		m_WebView.SetVisibility (true);
	}
	
	/// <summary>
	/// This is plain float division, so a zero divisor yields infinity or NaN instead of throwing.
	/// </summary>
	float Divide (float v1,float v2)
	{
		return v1/v2;
	}
	
	public override void Hide ()
	{
		GameObject.Destroy (m_WebView.gameObject);
		base.Hide ();
	}

}
