/*
 * Simplest tutorial setup: Init keeps the scene, prepares the factory and restarts. Restart clears
 * every entity, resets level progress and creates only the player, without obstacles or scripted
 * jumps.
 */
using UnityEngine;

public class TutorialScript1 : TutorialScript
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

        mFactory.CreateTutorialPlayer(3.5342917f, new Vector2(0.2f, 0.2f));
    }
}
