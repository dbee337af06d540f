/*
 * Request carrying a new user name; Dump logs that name.
 */
using UnityEngine;


public class UserInfoUpdateRequestParam : RequestPack
{

	public UserInfoUpdateRequestParam() : base()
	{
	}

	public string name { get ; set ; }


	public void Dump()
	{
		Debug.Log (name);
	}
}
