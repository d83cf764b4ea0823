/// <summary>
/// Holds one global on/off flag that Toggle flips.
/// </summary>
public static class DebugState
{
    public static bool IsEnabled { get; set; }

    public static void Toggle()
    {
        IsEnabled = !IsEnabled;
    }
}
