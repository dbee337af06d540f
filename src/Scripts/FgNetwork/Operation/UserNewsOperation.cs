/*
 * Request with a news type and a limit; Dump logs both as "type : limit".
 */
using UnityEngine;

public class UserNewsRequestParam : RequestPack
{

	public UserNewsRequestParam() : base()
	{
	}

	public int type { get ; set ; }
	public int limit {get ; set ; }


	public void Dump()
	{
		Debug.Log (type + " : " + limit);
	}
}
