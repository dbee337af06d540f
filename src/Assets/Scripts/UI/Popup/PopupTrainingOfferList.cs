/*
 * Switches between several offer lists and their tab buttons, after first fetching master and
 * rookie data. The first list opens once that fetch is done. A lock set through SwitchLock blocks
 * both tab switching and closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PopupTrainingOfferList : UIPopup
{
    [SerializeField]
    private GameObject[] m_Lists;
    [SerializeField]
    private OfferListHandler m_Handler;
    [SerializeField]
    private EffectButton[] m_Buttons;
    [SerializeField]
    private Sprite[] m_ButtonSprites;

	private bool m_Lock = false;

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

		m_Handler.ParentPopup = this;
        StartCoroutine(FetchMasterAndRookie());
    }

    private IEnumerator FetchMasterAndRookie()
    {
        StaticMonoBehaviour<UserDataManager>.instance.RequestMasterAndRookie();
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(0.5f);
        }
        SwitchList(0);
    }
    
    public void SwitchList(int listIndex)
    {
        if (m_Lock) return;

        // m_Buttons needs at least as many entries as m_Lists. For example, selecting list 1 of 3
        // gives the buttons sprites 1, 0 and 1.
        for (int i = 0; i < m_Lists.Length; i++)
        {
            m_Lists[i].SetActive(i == listIndex);

            int buttonSpriteIndex = i == listIndex ? 0 : 1;
            m_Buttons[i].GetComponent<Image>().sprite = m_ButtonSprites[buttonSpriteIndex];
        }

        if (listIndex == 0)
        {
            m_Handler.DoneMaxMasterAndRookie();
        }

        // listIndex is cast straight to the enum, so the order of the lists must match the enum's
        // values.
        m_Handler.Setup((TRAINING_OFFER_LIST)listIndex);
    }

	public void SwitchLock(bool flag)
	{
		m_Lock = flag;
	}

	public override void Hide ()
	{
		if (m_Lock) return;
		base.Hide ();
	}
}
