public enum GameStateEnum
{
    screen,
    MENU,
    PLAY,
    OVER,
    ad
}

public enum PlayerState
{
    idle,
    jump,
    rdyToJump,
    dead,
    rush
}

public enum EnemyState
{
    idle,
    fol,
    jump,
    wait
}

public enum EnemyType
{
    Standup,
    Partrol,
    BigStandUp,
    RushOut,
    FlyPartrol,
    Follow
}

/// <summary>
/// Called when a rewarded ad closes; true when it was watched to the end.
/// </summary>
public delegate void OnWatchAds(bool watchDone);
