/*
 * Shows gacha results. OnStart refreshes user info, characters, items and character pieces, then
 * OpCreateList clones one ItemGachaResult per entry in ListGachaResult. After the scene transition
 * ends, capsules open one at a time. PlayAnimationOpen opens the child at _capsuleIndex, and that
 * item's onCompleteEffect calls OnCompleteEffect, which may show a popup and then opens the next
 * capsule. A tap sets _isSkip and skips the current item's animation. When every capsule is open,
 * the OK button is enabled; OK shows the gift popups in order and then returns to the gacha scene,
 * except during the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ApiData;

/// <summary>
/// ガチャ結果
/// </summary>
public  class GachaResultHandler : SceneBase
{
	#region SERIALIZED_FIELD

	[SerializeField]
	private ScrollRect _scrollGachaResult;

	[SerializeField]
	private ItemGachaResult _itemGachaResultPrefab;

	[SerializeField]
	private EffectButton _buttonOk;

	[SerializeField]
	private PointerEventBridge _pointerEventBridge;

	#endregion

	public bool m_FinishEffect { get; set; }

	// ガチャ演出のカプセルインデックス
	int _capsuleIndex = 0;

	/// <summary>
	/// Loaded only while the tutorial is not done, so it stays null otherwise. OpTutorial is
	/// reached only in that case.
	/// </summary>
	private TutorialSequence _tutorial;

	/// <summary>
	/// Set by a tap and passed into PlayOpen, whose return value replaces it. This lets a skip
	/// carry over to the following capsules.
	/// </summary>
	private bool _isSkip;

	/// <summary>
	/// The capsule currently opening, which is the target of a tap skip.
	/// </summary>
	private ItemGachaResult _currentItem;

	private void Awake()
	{
		m_SceneStart = OnStart();
	}

	private IEnumerator OnStart()
	{
		// サーバから最新のユーザー情報を取得する
		HTTPPacket packet = null;

        // サーバから最新のユーザー情報を取得する
        packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();

        // 受け取るまで待機する
        while (!packet.isSucceeded)
        {
            while (packet.isBusy)
            {
                yield return new WaitForSeconds(1.0f);
            }
            yield return new WaitForEndOfFrame();
            // A forced packet ends OnStart without setting READY.
            if (packet.isForced) yield break;
            if (!packet.isSucceeded) packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
        }

        // ユーザー情報更新（ストック数表示対策）
        UIManager.UpdateHeaderMenu();

		// サーバから最新のキャラクター情報を取得する
		packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);

		// 受け取るまで待機する
		while (!packet.isSucceeded)
		{
			while (packet.isBusy) 
			{
				yield return new WaitForSeconds(1.0f);
			}
			yield return new WaitForEndOfFrame();
			if (packet.isForced) yield break;
			if (!packet.isSucceeded) packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
		}

		// item情報を更新する
		yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestUserItems());

        // キャラクターの欠片情報を更新する
        yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestCharacterPieceAll());

		// カプセルを作る（遅いので待つ）
		yield return OpCreateList();

		// OK stays disabled until every capsule has been opened.
		_buttonOk.SetButtonActive(false);

		bool isTutorial = StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone ? false : true;

		if (isTutorial)
		{
			_tutorial = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_GachaResult").GetComponent<TutorialSequence>();
			_tutorial.transform.SetParent(this.transform, false);
		}

		// Taps are routed to OnPointerClick. The bridge stays hidden until the transition ends, so
		// early taps cannot skip.
		_pointerEventBridge.onPointerClick = this.OnPointerClick;

		_pointerEventBridge.gameObject.SetActive(false);

		m_State = SCENE_STATE.READY;

		while (UIManager.IsTransition())
		{
			yield return null;
		}

		_pointerEventBridge.gameObject.SetActive(true);

		// Starts the open chain from the first capsule.
		_capsuleIndex = 0;
        PlayAnimatinOpenOrEnd();
	}
		
	/// <summary>
	/// カプセル作る（遅いのでコルーチン）
	/// </summary>
	IEnumerator OpCreateList()
	{
		_itemGachaResultPrefab.gameObject.SetActive(false);
		if (_itemGachaResultPrefab.gameObject.scene.name!=null)
		{
			// Moves the template under the scroll rect itself, not its content, so the clearing
			// loop below does not destroy it.
			_itemGachaResultPrefab.transform.SetParent(_scrollGachaResult.transform, false);
		}
        var list = _scrollGachaResult.content;
		for (int i = list.childCount - 1; i >= 0; --i)
		{
			Destroy(list.GetChild(i).gameObject);
		}
		// Detaching empties childCount at once, because Destroy only takes effect at the end of
		// the frame. PlayAnimationOpen relies on this count.
		list.DetachChildren();

		List<GachaResult> listResult = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaResult;


		for (int i = 0; i < listResult.Count; ++i)
		{
			// インスタンス作成
			var itemGachaResult = Instantiate(_itemGachaResultPrefab, list);
			itemGachaResult.gameObject.SetActive(true);

			// Setup receives this scene's RectTransform.
			itemGachaResult.Setup(listResult[i], transform as RectTransform);
			itemGachaResult.onCompleteEffect = OnCompleteEffect;

			// The first animator must carry a GachaResultStateMachineBehaviour; otherwise the next
			// line throws. Opening the next capsule is driven by onCompleteEffect, not by this
			// callback.
			GachaResultStateMachineBehaviour stateMachine =
				itemGachaResult.animators[0].GetBehaviour<GachaResultStateMachineBehaviour>();
			stateMachine.onComplete = this.OnCompleteAnimationOpen;
		}
        yield break;
	}

    #region キーレスポンス
    // キーレスポンス
    private void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		Debug.Log("OnPointerClick");
		// The flag stays set so it can be passed to the next PlayOpen call.
		_isSkip = true;

		// スキップする
		if (_currentItem != null)
		{
			_currentItem.SkipAnimation();
		}
	}

    #region オープンアニメ

    // アニメ開始
    void PlayAnimatinOpenOrEnd()
    {
        // 全部開けていたらOKボタンを押せるようにする
        if (!PlayAnimationOpen())
        {
            // okbuttonを押せるようにする
            _buttonOk.SetButtonActive(true);
            // キーレスポンスを殺す
		    _pointerEventBridge.gameObject.SetActive(false);

		    // The tutorial check is repeated here because this path is reached from effect
		    // callbacks, not from OnStart.
		    bool isTutorial = StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone ? false : true;
		    if(isTutorial)
		    {
			    StartCoroutine(OpTutorial());
		    }
        }
    }

	// オープンアニメ開始
	bool PlayAnimationOpen()
	{
		RectTransform list = _scrollGachaResult.content;
		// For example, with three results, index 3 returns false and ends the chain.
		if (_capsuleIndex >= list.childCount)
		{
            // こっちきたら終わってる
			return false;
		}

        // ガチャリザルトを取りだす
		_currentItem = list.GetChild(_capsuleIndex).GetComponent<ItemGachaResult>();
        // Opens one capsule. The returned flag decides whether the next one is skipped too.
        _isSkip = _currentItem.PlayOpen(_isSkip); //一つ一つ開けていく
        _capsuleIndex++;

        return true;
	}
		
	/// <summary>
	/// オープンアニメーションの完了（パーティクルが見えなくなったら）
	/// </summary>
	private void OnCompleteEffect(ItemGachaResult item, bool isCharacter)
	{
        GachaResult gachaResult = item.gachaResult;

        // An already-owned result shows a piece popup. _isSkip is reset so the next capsule opens
        // normally, and the chain resumes only when the popup closes.
        if (gachaResult.exist == 1)
        {
            // 取得済みならポップアップを出す
            _isSkip = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["title"] = "欠片取得";
			param["message"] = "すでに獲得しているので欠片に変換されました";
			param["obj_kind"] = gachaResult.obj_kind;
            param["obj_id"] = gachaResult.obj_id;
            param["obj_value"] = gachaResult.obj_value;
			UIManager.ShowPopup("PopupGetItem", param, (object data) =>
            {
                    PlayAnimatinOpenOrEnd();
            });
        }
        else
        {
            // A new result moves straight on to the next capsule.
            PlayAnimatinOpenOrEnd();
        }
	}

    // オープンアニメ終了
    private void OnCompleteAnimationOpen()
	{
    }
    #endregion

    /// <summary>
    /// Starting at index, shows a piece popup for the first owned result. Closing it restarts the
    /// search one past that result, and i is fixed by the break before the lambda runs.
    /// </summary>
    private IEnumerator OpOpenPopupExist(int index)
	{
		// 次のキャラクター取得を１フレーム進めようと試みます
        yield return null;

        List<GachaResult> gachaResults = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaResult;
        for (int i=index; i<gachaResults.Count; ++i)
		{
			GachaResult gachaResult = gachaResults[i];
			if (gachaResult.exist == 1)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param["title"]      = "欠片取得";
				param["message"]    = "すでに獲得しているので欠片に変換されました";
				param["obj_kind"]   = gachaResult.obj_kind;
				param["obj_id"]     = gachaResult.obj_id;
				param["obj_value"]  = gachaResult.obj_value;

				UIManager.ShowPopup("PopupGetItem", param, (object data) => 
				{
					StartCoroutine(this.OpOpenPopupExist(i + 1));
				});
				break;
			}
		}
	}

	#endregion

	#region OK

	/// <summary>
	/// OKボタンを押した
	/// </summary>
	public void OnButtonClickOk()
	{
		Debug.Log("OnButtonClickOk");
		// Hiding the button prevents a second press.
		_buttonOk.gameObject.SetActive(false);
		// During the tutorial, OK stops here and the tutorial decides what comes next.
		if (!StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone) return;	// チュートリアルは吹き出しの終わりで次へ

		List<GachaGift> gifts = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaGift;
		ShowPopupGift(0);
	}

	private void ShowPopupGift(int index)
	{
		List<GachaGift> gifts = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListGachaGift;
		// The recursion ends past the last gift. An empty gift list returns to the gacha scene at
		// once.
		if (index >= gifts.Count)
		{
			SceneDirector.instance.NextScene(Scenes.GACHA);
        }
		else
		{
			GachaGift gift = gifts[index];
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["obj_kind"]  = gift.obj_kind;
			param["obj_id"]    = gift.obj_id;
            param["obj_value"] = gift.obj_value;
			UIManager.ShowPopup("PopupGachaGift", param, (object data) => 
			{
				// Waits half a second after each popup closes before showing the next gift.
				StaticMonoBehaviour<AutoTimer>.instance.AddDelay(0.5f, () =>
				{
					ShowPopupGift(index + 1);
				});
			});
		}
	}
	#endregion

	private IEnumerator OpTutorial()
	{
        // When the tutorial sequence finishes, the tutorial system is stepped up and executed.
        _tutorial.Execute(() => 
            {
                StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.StepUp().Execute();
            }
            );
        yield break;
	}

	private void OnTutorialEnd()
	{

	}
}
