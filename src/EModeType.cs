/// <summary>
/// Game modes; Null is the default zero value, and LocalPlayer fills in player names.
/// </summary>
public enum EModeType
{
    Null,
    SinglePlayer,
    LocalPlayer,
    OnlinePlayer
}
