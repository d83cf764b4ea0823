/// <summary>
/// Returns true when it handled the back button.
/// </summary>
public delegate bool BackButtonDelegate();
