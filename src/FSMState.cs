using System.Collections.Generic;
using UnityEngine;

public enum StateID
{
    screen,
    Menu,
    Play,
    ad,
    Over
}

public enum Transition
{
    clickEnter,
    ClickStartGameButton,
    ClickAdButton,
    ClickContinueButton,
    GameOver,
    ClickMainBtn
}

/// <summary>
/// One state of the game's state machine; each registers the transitions it leaves by in Awake.
/// </summary>
public abstract class FSMState : MonoBehaviour
{
    public StateID stateID;
    public GameControll mCTR;
    public FSMSystem mFsm;
    private Dictionary<Transition, StateID> map = new Dictionary<Transition, StateID>();

    public void AddTransition(Transition trans, StateID id)
    {
        map[trans] = id;
    }

    /// <summary>
    /// Returns false when this state has not registered the transition.
    /// </summary>
    public bool GetOutputState(Transition trans, out StateID id)
    {
        return map.TryGetValue(trans, out id);
    }

    public abstract void DoBeforeEntering();
    public abstract void DoBeforeLeaving();
}
