/*
 * Request with no fields of its own; Dump logs the runtime class name.
 */
using UnityEngine;


public class UserRecoveryRequestParam : RequestPack
{

	public UserRecoveryRequestParam() : base()
	{
	}


	public new void Dump()
	{
		Debug.Log (this.GetType().Name);
	}
}
