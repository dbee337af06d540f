/*
 * Request fields for creating a transfer account; Dump logs the account name and masks both
 * password fields.
 */
using UnityEngine;

public class TransferAccountCreateRequestParam : RequestPack
{

	public TransferAccountCreateRequestParam() : base()
	{
	}

	public string account {get ; set ; }
	public string password {get ; set ; }
	public string password_confirm {get ; set ; }


	public void Dump() {
		Debug.Log ( account + "   ,   ****   ,   ****" );
	}
}
