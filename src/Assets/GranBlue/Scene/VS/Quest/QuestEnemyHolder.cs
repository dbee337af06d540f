/*
 * Manages one wave of enemy icons, cloned from an inactive prefab under this transform, and the
 * enemy the player picked as attack target. Enemies with zero HP are skipped throughout: they do
 * not advance attack turns, cannot be picked, and stay hidden when the holder is shown. Only one
 * target frame shows at a time, because picking a new target first clears the old one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1wave分の敵アイコンを管理する
/// </summary>
public class QuestEnemyHolder : MonoBehaviour
{
    [SerializeField]
    QuestEnemyIcon iconPrefab = null;

    public List<QuestEnemyIcon> icons { get; private set; } = new List<QuestEnemyIcon>();

    //プレイヤーが攻撃対象に選んだ敵
    public QuestEnemyIcon ClickTarget { get; private set; }

    public bool ClickLock { get; set; }

    public QuestEnemyIcon CreateAndAdd()
    {
        iconPrefab.gameObject.SetActive(false);
        var icon = Instantiate(iconPrefab, transform);
        icons.Add(icon);
        return icon;
    }

    public void Closure(Action<QuestEnemyIcon> action)
    {
        foreach (var icon in icons)
        {
            action(icon);
        }
    }

    //攻撃ターンを進める
    public void ActiveTurnNext()
    {
        foreach (var icon in icons)
        {
            if (icon.IsHPZero()) { continue; }
            icon.ActiveTurnNext();
        }
    }

    public bool IsAllDead()
    {
        // TrueForAll returns true for an empty list, so a wave with no icons counts as all dead.
        return icons.TrueForAll(e => e.IsHPZero());
    }

    //敵アイコンのタップ（攻撃対象の選択）
    public void OnClick(QuestEnemyIcon icon)
    {
        if (ClickLock) { return; }
        if (icon.IsHPZero()) { return; }

        ClearClick();
        ClickTarget = icon;
        ClickTarget.TargetFrameShow(true);
    }

    public void ClearClick()
    {
        if (ClickTarget != null)
        {
            ClickTarget.TargetFrameShow(false);
        }
        ClickTarget = null;
    }

    public void ShowHolder(bool isShow)
    {
        foreach (var icon in icons)
        {
            icon.Show(isShow && !icon.IsHPZero());
        }
    }

    public void ShowHolder(bool isShow, Action onShown)
    {
        ShowHolder(isShow);
        // onShown runs right after the icons' Show calls. It is not null-checked.
        onShown();
    }
}
