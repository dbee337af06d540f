/*
 * Pause popup that shows the current area, stage and wave. It either resumes by hiding with
 * confirm set to false, or hands its completion callback to a give-up confirmation popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupPause : UIPopup
{
    public static readonly string AREA_NAME = "area_name";
    public static readonly string STAGE_NAME = "stage_name";
    public static readonly string WAVE_MAX = "wave_max";
    public static readonly string WAVE_COUNT = "wave_count";


    [SerializeField]
    private EffectButton m_RetireButton;
    [SerializeField]
    private Text m_Area;
    [SerializeField]
    private Text m_Stage;
    [SerializeField]
    private Text m_Wave;

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);
        m_Area.text = (string)_Data[AREA_NAME];
        m_Stage.text = (string)_Data[STAGE_NAME];
        // The stored wave count is zero-based and shown one higher. For example, a count of 0 with
        // a max of 3 shows "1/3". All four keys must be present with string or int values,
        // otherwise Init throws.
        m_Wave.text = string.Format("{0}/{1}", (int)_Data[WAVE_COUNT] + 1, (int)_Data[WAVE_MAX]);
    }


    public void OnOK()
    {
        m_Data["confirm"] = false;
        Hide();
    }


    public void OnYES()
    {
        // Invoke finds the method by name after 0.1 s, so renaming OpenPopupConfirmGiveUp breaks
        // this silently.
        Invoke("OpenPopupConfirmGiveUp",0.1f);
    }

    void OpenPopupConfirmGiveUp()
    {
        // The caller's callback is moved to the give-up popup and cleared here. The caller
        // therefore hears from the give-up popup and not from this one.
        Action<object> callbackOnDone = m_CallBackOnDone;
        m_CallBackOnDone = null;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        UIManager.ShowPopup("PopupConfirmGiveUp", dict, callbackOnDone);
        Hide();
    }

    public void OnNO()
    {
        m_Data["confirm"] = false;
        Hide();
    }
}
