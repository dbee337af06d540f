/*
 * Same account and password fields as TransferDoRequestParam; Dump masks the password.
 */
using UnityEngine;

public class TransferDoVer2RequestParam : RequestPack
{

	public TransferDoVer2RequestParam() : base()
	{
	}

	public string account { get; set; }
	public string password { get; set; }


	public void Dump()
	{
		Debug.Log(account + "   ,   ****");
	}
}
