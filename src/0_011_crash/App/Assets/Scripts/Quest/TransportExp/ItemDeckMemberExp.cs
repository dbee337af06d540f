/*
 * Animates one character's experience gain after a quest. Setup shows the thumbnail and starts a
 * one-second count-up, returning the coroutine so a caller can wait for it to finish. Each frame
 * the coroutine moves the experience from before_exp toward after_exp and looks up the level for
 * that amount. It then updates the level text and the progress gauge, and shows the level-up
 * animation once the level differs from before_level. The count-up pauses while a UI transition is
 * running.
 */
using ApiData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MasterData;

/// <summary>
/// クエスト移動カード編成の華表示アイテム(クエスト終了後)
/// Flower display items of quest movement card composition (after quest ends)
/// </summary>
public class ItemDeckMemberExp : MonoBehaviour
{
    [SerializeField]
    private Image _imageIcon;
    [SerializeField]
    private Text _textLevel;
    [SerializeField]
    private Image _imageGaugeNextExp;
    [SerializeField]
    private Animator _animLevelup;

    private Coroutine _opExp;

    public Coroutine Setup(PuzzleFinishChara chara)
    {
        StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(chara.info.master_id, _imageIcon);
        _opExp = StartCoroutine(OpCountUpExp(chara, 1.0f));

        return _opExp;
    }

    private IEnumerator OpCountUpExp(PuzzleFinishChara chara, float time)
    {
        //! 前提として　プレイヤーがQuest中のままクエストが終了しない状態を知っている
        //! As a premise, I know that the player remains in the middle of the quest and the quest does not end.
        var puzzleResult = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleFinish;

        _animLevelup.gameObject.SetActive(false);
        // 加算量
        // Amount added
        var expLength = (chara.after_exp - chara.before_exp);

        var t = 0.0f;

        // レベル計算用
        // For level calculation
        var preLevel = chara.before_level;
        var preExp = chara.before_exp;

        // マスター情報
        // Master information
        var charaMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(chara.info.master_id);
        var nextExpCharaMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(chara.before_level, charaMaster.rarity);
        var userData = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(chara.info.master_id);
        while (true)
        {
            // The fraction t / time is clamped to 0..1, so the last pass shows exactly after_exp.
            var newAddedExp = Mathf.Lerp(0, expLength, Mathf.Clamp01(t / time));
            var newExp = preExp + newAddedExp;
            // The level is looked up using the user's max_level for this character.
            var newExpChara = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(charaMaster.rarity, userData.max_level, (int)newExp);
            var newLevel = newExpChara.lv;

            var isRankup = preLevel != newLevel;
            if (isRankup)
            {
                _animLevelup.gameObject.SetActive(true);
            }

            var newNextExp = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(newLevel + 1, charaMaster.rarity).exp;

            _textLevel.text = newLevel.ToString();

            var prevNextExp = newExpChara.exp;
            // The gauge shows progress between the thresholds of the current and next level. With
            // thresholds of 100 and 200 and 150 experience, it is half full.
            _imageGaugeNextExp.fillAmount = (newExp - prevNextExp) / (newNextExp - prevNextExp);

            // Time does not advance during a transition, so the count-up carries on from where it
            // stopped.
            while (UIManager.IsTransition())
                yield return null;

            // This is checked before deltaTime is added, so one more pass runs with t at or beyond
            // time.
            if (t >= time) break;
            t += Time.deltaTime;
            yield return null;
        }
        yield break;
    }
}
