using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial with one obstacle and one scripted jump. Restart is called from Init and again each
/// time the controller is enabled, so it first destroys all entities and resets level progress
/// before creating the player, the obstacle and the player's jump range.
/// </summary>
public class TutorialScript2 : TutorialScript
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

        TutorialInputComponent tutorialInput = mScene.GetComponent<TutorialInputComponent>();
        ComponentManager<TutorialInputComponent>.Index jumpAngleIndex = tutorialInput.CreateComponent(player);
        // The initiation value is below the termination value, so this is a plain range: the
        // player jumps while its x is between 5.7595863 and 5.8817596. Both values lie below the
        // obstacle's 5.9777527.
        tutorialInput.mJumpRanges[jumpAngleIndex.Id] = new List<TutorialInputComponent.JumpRange>()
        {
            new TutorialInputComponent.JumpRange()
            {
                initiationAngle = 5.7595863f, 
                terminationAngle = 5.8817596f
            }
        };
    }
}
