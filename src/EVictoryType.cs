/// <summary>
/// Game outcomes: the Player1, Player2 or AI winner, or Tie; Null is the default zero value.
/// </summary>
public enum EVictoryType
{
    Null,
    Player1,
    Player2,
    AI,
    Tie,
}
