/// <summary>
/// Player kinds; single-player setup gives player two the AI value.
/// </summary>
public enum EPlayerType
{
    Null,
    Player1,
    Player2,
    AI
}
