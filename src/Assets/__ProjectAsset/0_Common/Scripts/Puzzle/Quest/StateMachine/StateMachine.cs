/*
 * Keeps named quest states, forwards Update to the current one, and on a change runs the old
 * state's OnExit before the new one's OnEnter.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine
{
	private IQuestState currentState;
	private Dictionary<string, IQuestState> state = new Dictionary<string, IQuestState>();

	public string Name { get; private set; }

	public StateMachine()
	{
		var empty = new QuestEmpty();

		this.Name = "empty";
		this.Add( this.Name, empty );

		this.currentState = empty;
	}

	public void Update()
	{
		currentState.Update();
	}

	public void Chenge( string name )
	{
		this.Name = name;
		currentState.OnExit();
		// An unregistered name throws KeyNotFoundException here, after Name is set and OnExit has
		// already run.
		currentState = state[ name ]; // 指定した状態に遷移.
		Debug.Log( "StateMachine: " + name );
		currentState.OnEnter();
	}

	public void Add( string name, IQuestState _state )
	{
		this.state[ name ] = _state;
	}
}
