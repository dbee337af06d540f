/*
 * Account and password request fields; Dump logs only the account, with the password masked.
 */
using UnityEngine;

public class TransferDoRequestParam : RequestPack
{

	public TransferDoRequestParam() : base()
	{
	}

	public string account { get; set; }
	public string password { get; set; }


	public void Dump()
	{
		Debug.Log(account + "   ,   ****");
	}
}
