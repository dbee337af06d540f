/*
 * Base type for quest states; Update, OnEnter and OnExit all default to doing nothing.
 */
using UnityEngine;

public abstract class IQuestState{
	protected IQuestState(){}

	public virtual void Update(){}
	public virtual void OnEnter(){}
	public virtual void OnExit(){}
}
