/*
 * Request fields for a new password, its confirmation and the previous one; Dump logs only masks.
 */
using UnityEngine;

public class TransferPasswordEditRequestParam : RequestPack
{

	public TransferPasswordEditRequestParam() : base()
	{
	}

	public string password {get ; set ; }
	public string password_confirm {get ; set ; }
	public string password_before {get ; set ; }


	public void Dump() {
		Debug.Log ( "****   ,   ****   ,   ****" );
	}
}
