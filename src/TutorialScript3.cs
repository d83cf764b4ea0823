using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial with two obstacles and one long scripted jump. Like the other scripts, Restart clears
/// all entities and resets level progress before creating the player, the obstacles at 5.9777527
/// and 0.30543262, and the jump range.
/// </summary>
public class TutorialScript3 : TutorialScript
{
    private Scene mScene;

    [SerializeField]
    private Factory mFactory;

    public override void Init(Scene scene)
    {
        mScene = scene;

        mFactory.Init(scene);
        Restart();
    }

    public override void Restart()
    {
        mScene.GetEntityManager().DestroyAllEntities();
        mScene.GetObject<LevelProgress>().Reset();

        Entity player = mFactory.CreateTutorialPlayer(3.5342917f, new Vector2(0.2f, 0.2f));
        mFactory.CreateTutorialObstacle(5.9777527f, new Vector2(0.2f, 0.2f));
        mFactory.CreateTutorialObstacle(0.30543262f, new Vector2(0.3f, 0.4f));

        TutorialInputComponent tutorialInput = mScene.GetComponent<TutorialInputComponent>();
        ComponentManager<TutorialInputComponent>.Index jumpAngleIndex = tutorialInput.CreateComponent(player);
        tutorialInput.mJumpRanges[jumpAngleIndex.Id] = new List<TutorialInputComponent.JumpRange>()
        {
            new TutorialInputComponent.JumpRange()
            {
                // The initiation value is greater than the termination value, so TutorialSystem
                // treats this range as wrapping: the jump is requested while x ≥ 5.7595863 or x ≤
                // 1.0471976, a span that includes both obstacle positions.
                initiationAngle = 5.7595863f,
                terminationAngle = 1.0471976f
            }
        };
    }
}
