/*
 * Shows a character's skill level and lets the player spend experience items on it. Init or Reset
 * rebuilds one ComposeItemFrame per matching item master under spownTrans, and each frame gets
 * UpdateUIParam as its HeaderUpdateAction. UpdateUIParam recomputes the added experience,
 * projected level, gauge and button states. The OK button passes the chosen frames to
 * OnItemCompose, which waits for the server, refreshes character and item data, plays
 * ComposeSkillEffect and runs the OnParentReset coroutine supplied by the owner. MakeList must
 * fill userChara and showList before UpdateUIParam can run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ApiData;
using MasterData;
using UnityEngine;
using UnityEngine.UI;

public class SkillPage : MonoBehaviour
{
    [SerializeField]
    Image icon;
    [SerializeField]
    Text textSkillName;
    [SerializeField]
    Text textSkillLv;
    [SerializeField]
    Text textExp;
    [SerializeField]
    Text textGageExp;
    [SerializeField]
    UIGage gageExp;
    [SerializeField]
    ScrollRect _scrollRect;

    /// <summary>
    /// Parent of the instantiated frames; whether it already has children tells CoInit if this is
    /// the first build.
    /// </summary>
    [SerializeField]
    RectTransform spownTrans;
    [SerializeField]
    ComposeItemFrame prefabItemFrame;
    [SerializeField]
    EffectButton buttonOk;
    [SerializeField]
    EffectButton buttonCancel;
    [SerializeField]
    ComposeSkillEffect composeSkillEffect;

    /// <summary>
    /// Character being enhanced; MakeList and UpdateUIParam read its master_id and skill_exp.
    /// </summary>
    UserCharacter userChara;
    /// <summary>
    /// Item masters of type 1 whose attribute is the character's attribute or 10; frames follow
    /// this order.
    /// </summary>
    List<ItemMaster> itemMstList;
    List<ItemList> itemUserList;
    /// <summary>
    /// One frame per entry of itemMstList, including items the user owns none of.
    /// </summary>
    List<ComposeItemFrame> showList;

    #region UIParameter

    /// <summary>
    /// Total experience the current selection adds, as effect_value_1 times UseNum summed over
    /// frames.
    /// </summary>
    int expAdd;

    #endregion

    #region Interface

    public void Init(UserCharacter _userChara)
    {
        StartCoroutine(CoInit(_userChara));
    }

    /// <summary>
    /// Fetches user items only when none are cached, then builds the list and shows the tutorial
    /// popup once.
    /// </summary>
    IEnumerator CoInit(UserCharacter _userChara)
    {
        // Checked before the children are destroyed, so it is true only on the first build, and
        // the scroll is reset only then.
        bool isNeedResetPosition = spownTrans.childCount <= 0;

        UIUtil.DestoryChild(spownTrans);

        userChara = _userChara;

        if (UserDataManager.instance.Proxy.UserItem == null)
        {
            yield return StartCoroutine(UserDataManager.instance.RequestUserItems(Hide));
        }

        ResourceManager.instance.SetupCharacterThumbnailById(userChara.master_id, icon);

        MakeList();

        if (isNeedResetPosition)
        {
            // Hides the scroll view for one frame while layout settles, then shows it scrolled to
            // the top.
            _scrollRect.transform.localScale = Vector3.zero;
            yield return new WaitForEndOfFrame();
            _scrollRect.transform.localScale = Vector3.one;
            _scrollRect.verticalNormalizedPosition = 1f;
        }

        // RectTransformの位置が確定するまで多少時間がかかるので、ウェイトを取って位置計算をさせる。

        yield return new WaitForSeconds(0.1f);

        // tutorial
        SceneTutorialState tutorialState = UserDataManager.instance.Proxy.SceneTutorialState;

        // The popup's callback sets the flag and saves it, so the tutorial appears until it is
        // closed once.
        if (!tutorialState.skill_compose)
        {
            UIManager.ShowPopup("PopupTutorialSkillCompose", null, data =>
            {
                tutorialState.skill_compose = true;

                UserDataManager.instance.Proxy.SceneTutorialState = tutorialState;

                UserDataManager.instance.SaveUserData(UserDataType.SCENE_TUTORIAL_STATE);
            });
        }
    }

    /// <summary>
    /// Clears the selection, rebuilds the frames and rewires both buttons; the caller must destroy
    /// the old frames first.
    /// </summary>
    void MakeList()
    {
        expAdd = 0;

        // フレームのリストのセットアップ
        {
            int charaElement = MasterDataManager.instance.GetCharaById(userChara.master_id).attribute;

            bool isSamElement = true;

            // Attribute 10 items match every character; isSamElement is always true, so only the
            // second Where narrows the list.
            itemMstList = MasterDataManager.instance.GetItemMaster().Where(e => e.type == 1 && isSamElement)
                .Where(e => e.attribute == charaElement || e.attribute == 10).ToList();

            itemUserList = new List<ItemList>();

            List<ItemList> userItem = UserDataManager.instance.Proxy.UserItem;

            // Keeps only the user's entries for listed masters; items the user lacks are left out.
            foreach (ItemMaster itrMst in itemMstList)
            {
                ItemList userItemFind = userItem.Find(itrUser => itrUser.item_id == itrMst.id);
                if (userItemFind != null) itemUserList.Add(userItemFind);
            }

            showList = new List<ComposeItemFrame>();
            foreach (ItemMaster itrMst in itemMstList)
            {
                ComposeItemFrame frame = Instantiate(prefabItemFrame, spownTrans);

                // A frame with no owned entry is set up with a count of 0.
                ItemList userItem_ = itemUserList.Find(itr => itr.item_id == itrMst.id);

                if (userItem_ != null) frame.Setup(itrMst, userItem_.num);
                else frame.Setup(itrMst, 0);

                frame.HeaderUpdateAction = UpdateUIParam;

                showList.Add(frame);
            }
        }

        // UI
        UpdateUIParam();

        buttonOk.OnClickWhenEffectOver = () =>
        {
            // Only frames with a count above zero are sent; with none selected, the click does
            // nothing.
            List<ComposeItemFrame> framesNotUsedZero = showList.FindAll(e => e.UseNum > 0);
            if (framesNotUsedZero.Count <= 0) return;

            StartCoroutine(OnItemCompose(framesNotUsedZero));
        };

        // Cancel zeroes every frame's count and refreshes the totals and buttons.
        buttonCancel.OnClickWhenEffectOver = () =>
        {
            showList.ForEach(e => e.ResetNum());
            UpdateUIParam();
        };
    }

    /// <summary>
    /// Rebuilds the list without fetching items or resetting the scroll position.
    /// </summary>
    public void Reset(UserCharacter _userChara)
    {
        UIUtil.DestoryChild(spownTrans);

        userChara = _userChara;

        MakeList();
    }

    /// <summary>
    /// Empty; it is only passed as the callback to RequestUserItems.
    /// </summary>
    public void Hide()
    {}
    #endregion

    #region Private

    /// <summary>
    /// Both buttons are enabled only while at least one frame has a count above zero.
    /// </summary>
    void ZeroUseButtonActivate()
    {
        // 全部0なら決定、リセットボタンはブロック
        {
            bool isAnyUsed = showList.Any(e => e.UseNum > 0);

            buttonOk.SetButtonActive(isAnyUsed);
            buttonCancel.SetButtonActive(isAnyUsed);
        }
    }

    public void UpdateUIParam()
    {
        // 0ならブロック
        ZeroUseButtonActivate();

        // exp加算
        expAdd = showList.Where(e => !e.IsUseZero()).Sum(e => e.ItemMaster.effect_value_1 * e.UseNum);

        MasterCharcter charaMst = MasterDataManager.instance.GetCharaById(userChara.master_id);

        // スキルの現在の情報
        int skillLvMax = userChara.GetEvoSkillMaxLv();
        // The level is taken from skill_exp plus the selection, limited to the evolution's maximum
        // level, so the name and level shown are the projected ones.
        ExpSkillMaster expNow = MasterDataManager.instance.GetExpSkillByExpForNow(skillLvMax, userChara.skill_exp + expAdd);
        // At the maximum level the next row is the maximum row itself, so the gauge range becomes
        // expNext.exp minus expNow.exp.
        ExpSkillMaster expNext = MasterDataManager.instance.GetExpSkillByLevel(Mathf.Min(expNow.lv + 1, skillLvMax));
        ExpSkillMaster expMax = MasterDataManager.instance.GetExpSkillByLevel(skillLvMax);

        bool isLvMax = expNow.lv >= skillLvMax;

        // Example: if expNow is level 3 at 100 exp, expNext is 250 and skill_exp 80 plus expAdd 60
        // gives 140, the gauge shows 40/150 and 110 remains.
        int expForNowUserTotal = Mathf.Min(expMax.exp, userChara.skill_exp + expAdd); // 最大レベルを超えないように補正

        int expCurrentGageForNowLevel = expForNowUserTotal - expNow.exp;
        int expMaxGageForNowLevel =     expNext.exp - expNow.exp;

        int expNext_ = expNext.exp - expForNowUserTotal;

        MasterData.MasterSkill skillMst = MasterDataManager.instance.GetSkillById(charaMst.skill_id, expNow.lv);

        textSkillName.text = skillMst.name;

        // Every frame gets the max-level flag before it refreshes its buttons.
        showList.ForEach(e =>
            {
                e.LockOverrideButtonUp = isLvMax;
                e.UpdateButtonUsed();
            });

        textSkillLv.text = "Lv." + CardUtility.HPSlashString(expNow.lv, skillLvMax);

        textExp.text = expNext_.ToString();

        textGageExp.text = CardUtility.HPSlashString(expCurrentGageForNowLevel, expMaxGageForNowLevel);

        gageExp.MaxNum = expMaxGageForNowLevel;
        gageExp.CurrentNum = expCurrentGageForNowLevel;
    }

    #endregion

    #region Network

    /// <summary>
    /// Buttons stay disabled while the request runs, so the selection can't change or be sent
    /// twice.
    /// </summary>
    IEnumerator OnItemCompose(List<ComposeItemFrame> frames)
    {
        buttonOk.SetButtonActive(false);
        buttonCancel.SetButtonActive(false);

        // Item ids and counts are sent as two parallel lists in frame order.
        int packetNumber = UserDataManager.instance.RequestExecUseItems(userChara.master_id, frames.Select(e => e.ItemMaster.id).ToList(), frames.Select(e => e.UseNum).ToList());

        // Polls once per second until the data manager reports it is idle.
        while (UserDataManager.instance.IsBusy)
        {
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForEndOfFrame();

        // On failure the buttons are re-enabled and nothing is refreshed.
        if (!HTTP.PacketSuccession(packetNumber))
        {
            Debug.Log("通信失敗: スキル強化");

            buttonOk.SetButtonActive(true);
            buttonCancel.SetButtonActive(true);

            yield break;
        }

        // データ処理
        ResultUseExpItem result = UserDataManager.instance.Proxy.DataResultUseExpItem;

        // バグ対応で、ページインデックスの切り替わりがないとデータにアクセスできないので、ここでアクセスしておく。
        bool isSucceeded = true;

        // The callback clears isSucceeded if fetching the character fails.
        yield return StartCoroutine(UserDataManager.instance.FetchUserCharacterFinish(() =>
        {
            isSucceeded = false;
        }));

        yield return StartCoroutine(UserDataManager.instance.RequestUserItems(Hide));

        composeSkillEffect.UseItemData(frames);
        composeSkillEffect.gameObject.SetActive(true);

        // When the effect ends, the owner's reset coroutine is started and the effect is hidden.
        composeSkillEffect.CbEnd = () =>
        {
            // エフェクト終了時に、キャラクター画面のコンポーネントをリセット
            StartCoroutine(OnParentReset);
            composeSkillEffect.gameObject.SetActive(false);
        };

        yield return StartCoroutine(composeSkillEffect.Init());

        // エフェクト中にエラーウィンドウが出る事が可能性としてあるので、
        // その後に有効なほうをセットします。
        buttonOk.SetButtonActive(true);
        buttonCancel.SetButtonActive(true);

        // After a successful response the parent reset also runs here, as the page can be switched
        // after the response or during the effect.
        if (isSucceeded)
        {
            // エフェクト中にページの切り替えをされると、
            // エフェクト終了後に親の初期化が走ってきた時に回避できない不具合が発生するので対処。
            // パケット進行中はボタンをブロックしているので、
            // パケットの途中でページの切り替えはされないが、
            // レスポンスを受け取った後や、エフェクト中はブロックされていない。
            // なので、レスポンスが成功と通知されている場合は対処を実行する。
            yield return StartCoroutine(OnParentReset);
        }

        Debug.Log(string.Format("スキル強化: {0}", isSucceeded ? "成功" : "失敗"));

        yield return null;
    }

    #endregion
    #region UIProsess

    /// <summary>
    /// Assigned by the owner and started here after a composition; it must be set before OK is
    /// used.
    /// </summary>
    public System.Collections.IEnumerator OnParentReset{ private get; set; }

    #endregion
}
