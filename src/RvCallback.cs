/// <summary>
/// Called when a rewarded video ends; isSuccess tells whether it was watched to the end.
/// </summary>
public delegate void RvCallback(bool isSuccess);
