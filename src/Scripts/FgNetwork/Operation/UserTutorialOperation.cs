/*
 * Request carrying a tutorial step and sub-step; Dump logs only the step.
 */
using UnityEngine;

public class UserTutorialRequestParam : RequestPack
{

	public UserTutorialRequestParam() : base()
	{
	}


	public int step { get ; set ; }
	public int sub_step {get ; set ; }


	public void Dump() {
		Debug.Log ( step );
	}
}
