/*
 * Lets the user enter a new name, filtering characters as they are typed and again on submit. It
 * sends the name to the server, refreshes the header, and reloads the friend list in the Main
 * scene before closing. A failed update leaves the popup open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupNameEdit : UIPopup
{

    [SerializeField]
    private InputField m_NameField;

    [SerializeField]
    private InputFieldButton _inputFieldButton;

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);
        _inputFieldButton.gameObject.SetActive(true);

        // Subscribes on every Init call.
        m_NameField.onValidateInput += OnValidateInput;
    }

    /// <summary>
    /// Returning '\0' from onValidateInput makes the InputField drop the typed character, so only
    /// registered text codes can be entered.
    /// </summary>
    char OnValidateInput(string input, int charIndex, char addedChar)
	{
        if (!UIManager.IsRegisteredTextCode(addedChar))
        {
            return '\0';
        }
        return addedChar;
	}

	public void OnYes()
	{
        string name = m_NameField.text;
		// Re-checks the whole string, since pasted or preset text skips per-character validation.
		// An invalid name is cleared so that the empty check below rejects it.
		if (!string.IsNullOrEmpty(name) && !UIManager.IsRegisteredTextCode(name))
		{
			name = string.Empty;
		}

        // An empty or rejected name does nothing and leaves the popup open.
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

		Debug.Log("name:" + name.Length);
		Debug.Log("--");
		// Logs each character's numeric code for diagnosis.
		for(int i=0;i<name.Length;i++)
		{
			Debug.Log(i + ":" + Convert.ToUInt64(name[i]));
		}
		Debug.Log("--");

        
        StartCoroutine(WaitAndHide( name ));
    }

    IEnumerator WaitAndHide( string name )
    {
        HTTPPacket packet = UserDataManager.instance.UpdateUserInfo( name );
        // Polls the request once per second until it is no longer busy.
        while (packet.isBusy)
        {
            yield return new WaitForSeconds( 1.0f );
        }
        yield return new WaitForEndOfFrame();
        // Returns without hiding on failure, so the user can retry.
        if( !packet.isSucceeded)
        {
            yield break;
        }
        UIManager.UpdateHeaderMenu();
        // The friend list is refreshed only when the popup lives in the "Main" scene. The popup
        // hides afterwards whatever the request result.
        if (this.gameObject.scene.name == "Main")
        {
            int packetNumber = UserDataManager.instance.RequestListFriend();
            while (UserDataManager.instance.IsBusy)
            {
                yield return new WaitForSeconds(1.0f);
            }
            if (HTTP.PacketSuccession(packetNumber))
            {
                ;
            }
        }
        Hide();
    }

    public void OnNo()
    {
        Hide();
    }
}
