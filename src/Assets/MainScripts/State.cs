/// <summary>
/// Declares two enums: game-flow states and speed settings up to skip.
/// </summary>
public enum State
{
    main,
    waiting,
    isPlaying,
    gameOver,
}
public enum Speed
{
    normal,
    fast,
    faster,
    fastest,
    skip
}
