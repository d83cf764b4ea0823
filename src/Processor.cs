/// <summary>
/// Base of every system. The scene calls RunFrame once a frame, in the order the systems were added.
/// </summary>
public abstract class Processor
{
	public abstract void RunFrame();

	/// <summary>
	/// Lets a system unsubscribe from the events it subscribed to in its constructor.
	/// </summary>
	public virtual void OnDestroy()
	{
	}
}
