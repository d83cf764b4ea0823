using UnityEngine;

/// <summary>
/// The player's animator, driven by PlayerAnimationSystem.
/// </summary>
public class PlayerAnimationComponent : ComponentManager<PlayerAnimationComponent>
{
	public Animator[] mAnimators = new Animator[1];

	public PlayerAnimationComponent(Scene scene)
		: base(scene)
	{
	}
}
