/*
 * Shows one banner widget for each battle entry in the cached API battle data. Init reads that
 * list and hides the popup when there is none. LoadBattleList picks a click action for each entry
 * by game type and starts one download coroutine per entry. Each widget is created under the list
 * parent only when its banner download finishes, so widgets can appear in a different order than
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 배틀 선택 팝업
/// </summary>
public class PopupBattleList : UIPopup
{
    #region [UI]
    [SerializeField]
    private Transform m_BattleListParent;
    #endregion

    #region [변수]
    private const string PREFAB_PATH = "Prefabs/UI/Widget/BattleWidget";
    private List<ApiData.BattleInfo> m_BattleInfo;
    #endregion

    #region [오버라이딩]
    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

		object _BattleInfo = StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.BATTLE_INFO);
		// Without cached battle data the popup hides itself and builds no list.
		if (_BattleInfo == null)
		{
			Hide(); return;			
		}

        // The cast assumes the cached object is a List of BattleInfo; any other type throws
        // InvalidCastException.
        m_BattleInfo = (List<ApiData.BattleInfo>)_BattleInfo;

        LoadBattleList();
    }
    #endregion
    #region [배틀 전투 UI 로딩]
    /// <summary>
    /// 세계대전, 이벤션 등 배틀정보
    /// </summary>
    private void LoadBattleList()
    {
        foreach(ApiData.BattleInfo _Info in m_BattleInfo)
        {
            Action _OnSelect = null;
            // A game_id matching no case leaves _OnSelect null, and that null is still handed to
            // the widget.
            switch((GameType)_Info.game_id)
            {
                case GameType.DEFAULT:
                    _OnSelect = () => { Debug.LogError("todo"); Hide(); };
                    break;
                case GameType.EVENT:
                    _OnSelect = () => {  };
                    break;
                case GameType.ADVENT:
                    _OnSelect = () => { UIManager.ShowPopup("PopupStrongEnemyList"); };
                    break;
            }
            // _OnSelect is declared inside the loop, so each callback keeps its own entry's
            // action.
            StartCoroutine(DownloadBanner(_Info.banner, (_BannerImage) =>
            {
                AddBattleWidget(_BannerImage, _OnSelect);
            }));
        }
    }
    /// <summary>
    /// 배너 생성
    /// </summary>
    private void AddBattleWidget(Sprite _Banner, Action _OnSelect)
    {
        GameObject _BattleWidget = ResourceManager.LoadPrefab(PREFAB_PATH);
        UIUtil.AddChild(m_BattleListParent.gameObject, _BattleWidget);

        Dictionary<string, object> _Param = new Dictionary<string, object>();
        _Param["onClick"] = _OnSelect;
        _Param["sprite"] = _Banner;

        _BattleWidget.GetComponent<BattleWidget>().Init(_Param, null);
    }
    /// <summary>
    /// 배너 다운로드
    /// </summary>
    private IEnumerator DownloadBanner(string _UrlPath, Action<Sprite> _OnFinish)
    {
        DownLoadImageData _DownLoader = ImageDownLoader.download(_UrlPath, "img");
        // Polls once per frame until the downloader reports it has finished.
        while (_DownLoader.IsFinish == false)
        {
            yield return null;
        }

        // With no texture the sprite stays null, and the widget is still created with a null
        // banner.
        Sprite _BannerImage = null;
        if (_DownLoader.ImageTexture != null)
        {
            _BannerImage = _DownLoader.convertSprite();
        }

        if (_OnFinish != null)
            _OnFinish(_BannerImage);

        _DownLoader = null;
    }
    #endregion
}
