using UnityEngine;

/// <summary>
/// The animator of an animated obstacle, such as the teleport that opens.
/// </summary>
public class ObstacleAnimationComponent : ComponentManager<ObstacleAnimationComponent>
{
	public Animator[] mAnimators = new Animator[1];

	public ObstacleAnimationComponent(Scene scene)
		: base(scene)
	{
	}
}
