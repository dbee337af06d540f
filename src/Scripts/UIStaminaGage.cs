/*
 * Tracks and draws stamina. UpdateData loads current, maximum and overflow stamina from the shared
 * user info and schedules the next recovery. Each frame, Update adds one point every HEEL_SECOND
 * seconds while the total is below the maximum, then refreshes the text, gauge, countdown and plus
 * button. Overflow stamina counts toward the total, and UseStamina spends it first. Every change
 * is written back to the user info through UpdateInfoData.
 */
using System;
using ApiData;
using UnityEngine;
using UnityEngine.UI;

public class UIStaminaGage : MonoBehaviour
{
    [SerializeField]
    Text textHeelTime;
    [SerializeField]
    Text textStamina;
    [SerializeField]
    UIGage uiGage;
    [SerializeField]
    EffectButton buttonPuls;

    readonly int HEEL_SECOND = 180;
    readonly string SERVER_DATE_FORMAT = "yyyy/MM/dd HH:mm:ss";

    DateTime standDateTime;
    DateTime nextHellTime;

    int currentStamina;
    int overFlowStamina;
    int maxStamina;

    void Awake()
    {}

    void UpdateNextHeelTime(int addSec)
    {
        nextHellTime = DateTime.Now.AddSeconds(addSec);
    }

    /// <summary>
    /// Schedules the next recovery a full HEEL_SECOND ahead and stores that time in heart_date, in
    /// the server string format.
    /// </summary>
    void UpdateNextHeelTime()
    {
        nextHellTime = DateTime.Now.AddSeconds(HEEL_SECOND);

        UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;

        if (userInfo != null)
        {
            userInfo.heart_date = nextHellTime.ToString(SERVER_DATE_FORMAT);
        }
    }

    /// <summary>
    /// データ更新
    /// </summary>
    public void UpdateData()
    {
        UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;

        if (userInfo == null)
        {
            return;
        }

        DateTime informationDataTime = DateTime.Parse(userInfo.heart_date);

        TimeSpan ts = DateTime.Now - informationDataTime;

        // Finds how far into the current recovery cycle the clock is. For example, 200 seconds
        // since heart_date gives 200 % 180 = 20, so the next point arrives in 160 seconds. A
        // heart_date 30 seconds in the future gives -30, then 210, which the clamp cuts to 180.
        int sec = ((int)ts.TotalSeconds) % HEEL_SECOND;
        sec = Mathf.Clamp(HEEL_SECOND - sec, 0, HEEL_SECOND);

        currentStamina = userInfo.heart;
        maxStamina = userInfo.max_heart;
        overFlowStamina = userInfo.ext_heart;

        UpdateNextHeelTime(sec);
    }

    void Update()
    {
        if (IsMaxStamina())
        {}
        else if (DateTime.Now > nextHellTime)
        {
            // Only current stamina grows, and the clamp stops it at maxStamina; overflow is never
            // raised here.
            currentStamina++;
            currentStamina = Mathf.Clamp(currentStamina, 0, maxStamina);

            UpdateInfoData();
            UpdateNextHeelTime();
        }

        textStamina.text = CardUtility.HPSlashString(ExtAndCurrentStamina(), maxStamina);

        uiGage.MaxNum = maxStamina;

        // ゲージ描画
        uiGage.CurrentNum = Mathf.Clamp(ExtAndCurrentStamina(), 0, maxStamina);

        // 描画
        // 回復残り時間と回復値文字列
        TimeSpan nextHeelTs = nextHellTime - DateTime.Now;

        // Splits the remaining time into a minutes:seconds countdown; for example, 125 seconds
        // shows "02:05".
        int minute = (int)nextHeelTs.TotalSeconds / 60;
        int sec = (int)nextHeelTs.TotalSeconds % 60;

        textHeelTime.text = IsMaxStamina() ? string.Empty : string.Format("{0:d2}:{1:d2}", minute, sec);

        // ボタンの有効化
        buttonPuls.SetButtonActive(!IsMaxStamina());
    }

    /// <summary>
    /// スタミナを使用する    
    /// </summary>
    /// <param name="use"></param>
    public void UseStamina(int use)
    {
        Debug.Assert(0 <= use, "消費するスタミナがマイナスはおかしい");

        if (overFlowStamina >= use)
        {
            overFlowStamina -= use;
        }
        else
        {
            // Spends all the overflow and takes the shortfall from current stamina. For example,
            // overflow 2, current 5 and use 4 gives overflow -2, so current becomes 3 and overflow
            // is reset to 0.
            overFlowStamina -= use;
            currentStamina += overFlowStamina;
            overFlowStamina = 0;
        }

        UpdateInfoData();
    }

    /// <summary>
    /// スタミナの値がいくつなら使用しても大丈夫か
    /// スタミナ0なら使用してはいけない
    /// </summary>
    /// <param name="use"></param>
    /// <returns></returns>
    public bool IsStaminaOk(int use)
    {
        // Allows a non-negative cost up to the combined total. For example, a total of 3 permits
        // use 3 but rejects use 4.
        return use >= 0 && !(ExtAndCurrentStamina() < use);
    }

    void UpdateInfoData()
    {
        UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;

        if (userInfo != null)
        {
            userInfo.heart = currentStamina;
            userInfo.ext_heart = overFlowStamina;
        }
    }

    bool IsMaxStamina()
    {
        return maxStamina <= ExtAndCurrentStamina();
    }

    /// <summary>
    /// 現在のスタミナ（オーバーフロースタミナ含む）
    /// </summary>
    /// <returns></returns>
    int ExtAndCurrentStamina()
    {
        return currentStamina + overFlowStamina;
    }
}
