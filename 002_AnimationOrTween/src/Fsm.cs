/*
 * Generic state machine whose nested StateBase subclasses receive the owner and the machine
 * through Init in the constructor. Transitions are queued with SetNextState and applied by
 * ChangeState, which calls OnExitState on the old state and OnEnterState on the new one; SetState
 * does the same at once. Pause only stops the per-frame state updates, not transitions.
 */
using UnityEngine;

public class Fsm<T>
{
	public T Owner { get; protected set; }
    public StateBase CurrentState { get; protected set; }
    public StateBase PreviousState { get; protected set; }
    public StateBase NextState { get; protected set; }
    public StateBase InitialState { get; protected set; }
	
	bool _pause;
	
	public Fsm(T owner, StateBase[] states, StateBase initialState)
	{
		this.Owner = owner;

		foreach (StateBase state in states)
		{
			state.Init(Owner, this);
		}
		
		InitialState = initialState;
		NextState = initialState;
		PreviousState = null;
		CurrentState = null;
		
		_pause = false;
	}

	/// <summary>
	/// Pending changes are applied before and after the state's Update, so a state that queues
	/// another during its Update has it entered within the same frame.
	/// </summary>
	public void Update()
	{
		ChangeState();

		if (CurrentState != null && !_pause)
		{
			CurrentState.Update();
		}

		ChangeState();
	}
	
	public void FixedUpdate()
	{
		if (CurrentState != null && !_pause)
		{
			CurrentState.FixedUpdate();
		}
	}

	public void ChangeState()
	{
		if (NextState == null)
		{
			return;
		}
		
		PreviousState = CurrentState;
		
		if (CurrentState != null)
		{
			CurrentState.OnExitState();
		}
		
		CurrentState = NextState;
		CurrentState.OnEnterState();
		NextState = null;
	}

	public void SetState(StateBase state)
	{
		PreviousState = CurrentState;
		
		if (CurrentState != null)
		{
			CurrentState.OnExitState();
		}
		
		CurrentState = state;
		CurrentState.OnEnterState();
		NextState = null;
	}

	public void SetNextState(StateBase state)
	{
		NextState = state;
	}

	public void Pause()
	{
		_pause = true;
	}

	public void Resume()
	{
		_pause = false;
	}
	
	/// <summary>
	/// Clears the current state without calling its OnExitState, and the initial state is entered
	/// again on the next Update or ChangeState.
	/// </summary>
	public void Reset()
	{
		NextState = InitialState;
		PreviousState = null;
		CurrentState = null;
	}

	public class StateBase
	{
		protected T _owner;
		protected Fsm<T> _fsm;
		
		public StateBase()
		{
		}
		
		public virtual void Init(T owner, Fsm<T> fsm)
		{
			_owner = owner;
			_fsm = fsm;
		}
		
		public virtual void OnEnterState()
		{
		}
		
		public virtual void Update()
		{
		}
		
		public virtual void FixedUpdate()
		{
		}

		public virtual void OnExitState()
		{
		}
	}
}
