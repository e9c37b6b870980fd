/// <summary>
/// Names three camera positions; Menu is the default zero value.
/// </summary>
public enum ECameraPosition
{
    Menu,
    Game,
    Over
}
