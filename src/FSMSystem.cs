using System.Collections.Generic;

/// <summary>
/// Holds the states and moves between them. The new state is current before its DoBeforeEntering
/// runs, so a transition started from inside it works.
/// </summary>
public class FSMSystem
{
    private List<FSMState> states = new List<FSMState>();
    private FSMState currentState;

    public void AddState(FSMState state, GameControll ctr)
    {
        state.mCTR = ctr;
        state.mFsm = this;
        states.Add(state);
    }

    public void SetCurrentState(FSMState state)
    {
        currentState = state;
        state.DoBeforeEntering();
    }

    /// <summary>
    /// A transition the current state has not registered changes nothing.
    /// </summary>
    public void PerformTransition(Transition trans)
    {
        if (currentState == null || !currentState.GetOutputState(trans, out StateID id))
        {
            return;
        }
        FSMState next = states.Find(s => s.stateID == id);
        currentState.DoBeforeLeaving();
        currentState = next;
        next.DoBeforeEntering();
    }
}
