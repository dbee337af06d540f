/*
 * Inert quest state: all three hooks are left empty.
 */
using UnityEngine;

public class QuestEmpty : IQuestState {

	public override void Update ()
	{
	}

	public override void OnEnter ()
	{
	}
	public override void OnExit ()
	{
	}
}
