/*
 * Minimal generic state machine. A State holds its owner and has Start and Stop hooks.
 * StateMachine keeps one current state and calls Stop on the old state before Start on the new
 * one.
 */
using UnityEngine;

public class State<T> {
	public T Owner { get; private set; }

	public State(T owner) {
		Owner = owner;
	}

	public virtual void Start() {}
	public virtual void Stop() {}
}

public sealed class StateMachine<T> {
	
	State<T> m_CurrentState = null;

	public StateMachine() {
		this.m_CurrentState = null;
	}

	public StateMachine(State<T> startingState) {
		this.m_CurrentState = startingState;
		if(this.m_CurrentState != null) this.m_CurrentState.Start();
	}

	public void SetNextState(State<T> state) {
		if(this.m_CurrentState != null) this.m_CurrentState.Stop();
		this.m_CurrentState = state;
		// Start is called without a null check, so the state passed in must not be null.
		this.m_CurrentState.Start();
	}
}
