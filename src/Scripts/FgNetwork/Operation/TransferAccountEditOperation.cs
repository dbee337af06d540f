/*
 * Request fields for changing the transfer account name; Dump logs the new and the previous
 * account.
 */
using UnityEngine;

public class TransferAccountEditRequestParam : RequestPack
{

	public TransferAccountEditRequestParam() : base()
	{
	}

	public string account {get ; set ; }
	public string account_before {get ; set ; }

	public new void Dump() {
		Debug.Log ( account + "   ,   " + account_before );
	}
}
