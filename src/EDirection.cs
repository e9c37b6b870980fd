/// <summary>
/// Directions; UISideHandler sends Right to x 1280 and Left to -1280.
/// </summary>
public enum EDirection
{
    None,
    Left,
    Right,
    Center,
}
