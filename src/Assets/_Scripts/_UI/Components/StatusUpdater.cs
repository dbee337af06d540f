/*
 * Shows one user status from the user info data through a child NumberManager; for Heart it also
 * redraws the header menu's stamina gauge on update and every frame.
 */
using UnityEngine;

public class StatusUpdater : MonoBehaviour
{
	NumberManager m_StatusValue;
	private StatusHandler.STATUS m_updatingStatus;
	int m_LastValue;

	HeaderMenu headerMenu;

	/// <summary>
	/// A negative newValue, such as the default -1, skips the forced set; otherwise it replaces the
	/// fetched value.
	/// </summary>
	public void SetStatus(StatusHandler.STATUS status, int newValue = -1)
	{
		m_updatingStatus = status;
        if(m_updatingStatus == StatusHandler.STATUS.Heart)
        {
            headerMenu = UIManager.GetHeaderMenuWithoutCreate();
        }
		UpdateStatus();

		if(newValue >= 0)
		{
            m_LastValue = newValue;
			m_StatusValue.forceSetValue(m_LastValue);
		}
	}

	void Awake()
	{
		// If several children carry a NumberManager, the last one iterated is kept.
		foreach (Transform child in transform) {
			if(child.GetComponent<NumberManager>() != null)
			{
				m_StatusValue = child.GetComponent<NumberManager>();
                m_StatusValue.SetAnime(false);
            }
		}

		if(m_StatusValue == null)
			return;
		
	}

    private void Update()
    {
        if (m_updatingStatus == StatusHandler.STATUS.Heart)
        {
            headerMenu.DrawStaminaGage();
        }
        
    }

    public void UpdateStatus()
	{
		if(m_StatusValue == null)
			return;

		ApiData.UserInfo info = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		if( info ==null){
			// Hides this display when no user info is loaded.
			gameObject.SetActive ( false );
			return;
		}


		switch(m_updatingStatus)
        {
            case StatusHandler.STATUS.Diamond :
                {
                    // Paid and free diamonds show as one total; for example, 10 and 5 display 15.
                    m_LastValue = info.diamond + info.free_diamond;
                }
				break;
            case StatusHandler.STATUS.Coin :
				{
					m_LastValue = info.coin;
				}
				break;
            // Heart leaves m_LastValue as it was, so the number keeps its previous value.
            case StatusHandler.STATUS.Heart :
                headerMenu.DrawStaminaGage();
                break;

        }

		m_StatusValue.Value = m_LastValue;
        m_StatusValue.SetAnime(true);
	}

}
