/*
 * Runs a self-contained tutorial scene inside a UI panel. Awake registers the shared objects and
 * builds the offscreen render textures from the panel's pixel size. It sets up the level's look,
 * adds components and then systems, and lets the serialized TutorialScript create the entities.
 * Each Update advances the scene one frame and renders the elements camera by hand into the
 * texture shown by the RawImage. Enabling restarts the script and disabling destroys all entities.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    private Scene mScene = new Scene();

    private LevelColors mLevelColors = new LevelColors();
    private LevelProgress mLevelProgress = new LevelProgress();
    private LevelShape mLevelShape = new LevelShape();

    private RenderTexture mLevelShapeOffscreenTexture;
    private RenderTexture mCompleteOffscreenTexture;
    
    [SerializeField]
    private TutorialScript mTutorialScript = null;
    [SerializeField]
    private LevelView mLevelView = null;
    [SerializeField]
    private Camera mLevelShapeCamera = null;
    [SerializeField]
    private Camera mElementsCamera = null;
    [SerializeField]
    private MeshRenderer mLevelShapeMesh = null;
    [SerializeField]
    private RawImage mTargetImage = null;
    [SerializeField]
    private Canvas mCanvas = null;
    
    private void Awake()
    {
        // The controller registers itself as the scene's MonoBehaviour, which TutorialSystem uses
        // to run its delay coroutines.
        mScene.AddObject<MonoBehaviour>(this);
        mScene.AddObject<LevelColors>(mLevelColors);
        mScene.AddObject<LevelProgress>(mLevelProgress);
        mScene.AddObject<LevelShape>(mLevelShape);
        mScene.AddObject<LevelView>(mLevelView);

        // The level view is initialised only after the objects it may look up have been added to
        // the scene.
        mLevelView.Init(mScene);

        Vector2 fullOffscreenTextureSize = GetRequiredOffscreenTextureSize();
        // When the panel is taller than it is wide, the camera's orthographic size grows with the
        // height-to-width ratio; for example, 1080 by 1920 pixels gives 1920 / 1080 ≈ 1.78.
        // Otherwise the size stays 1.
        float requiredZoom = 1;
        if(fullOffscreenTextureSize.y > fullOffscreenTextureSize.x)
        {
            requiredZoom = fullOffscreenTextureSize.y / fullOffscreenTextureSize.x;
        }
        mElementsCamera.orthographicSize = requiredZoom;

        // The smaller side, so the level-shape texture is a square that fits inside the view.
        float minDimension = Mathf.Min(fullOffscreenTextureSize.x, fullOffscreenTextureSize.y);
        mLevelShapeOffscreenTexture = CreateOffscreenTexture(new Vector2(minDimension, minDimension));
        // The complete texture covers the whole panel; the RawImage displays it and the elements
        // camera renders into it.
        mCompleteOffscreenTexture = CreateOffscreenTexture(fullOffscreenTextureSize);
        
        mTargetImage.texture = mCompleteOffscreenTexture;
        mElementsCamera.targetTexture = mCompleteOffscreenTexture;
        mLevelShapeMesh.material.mainTexture = mLevelShapeOffscreenTexture;
        mLevelView.SetOffscreenTexture(mLevelShapeOffscreenTexture);

        mLevelShape.SetRadius(0.95f);
        Color circleColor = new Color(1.0f, 0.4f, 0.611f, 1.0f);
        mLevelColors.SetColors(circleColor, circleColor, new Color(0, 0, 0, 0));
        mLevelColors.SetLineColor(Color.black);
        mLevelColors.SetBackgroundColor(new Color(1, 1, 1, 0));
        
        // Components are added before systems because each system constructor fetches its
        // components from the scene.
        mScene.AddComponent<PositionComponent>(new PositionComponent(mScene));
        mScene.AddComponent<MovementComponent>(new MovementComponent(mScene));
        mScene.AddComponent<PhysicsComponent>(new PhysicsComponent(mScene));
        mScene.AddComponent<FacingComponent>(new FacingComponent(mScene));
        mScene.AddComponent<JumpComponent>(new JumpComponent(mScene));
        mScene.AddComponent<LineFillerComponent>(new LineFillerComponent(mScene));
        mScene.AddComponent<TutorialInputComponent>(new TutorialInputComponent(mScene));
        mScene.AddComponent<TutorialRevolutionComponent>(new TutorialRevolutionComponent(mScene));

        mScene.AddSystem<JumpSystem>(new JumpSystem(mScene));
        mScene.AddSystem<MovementSystem>(new MovementSystem(mScene));
        mScene.AddSystem<PhysicsSystem>(new PhysicsSystem(mScene));
        mScene.AddSystem<FacingSystem>(new FacingSystem(mScene));
        // LineFillerSystem must already be in the scene when TutorialSystem is constructed, since
        // TutorialSystem looks it up with GetSystem.
        mScene.AddSystem<LineFillerSystem>(new LineFillerSystem(mScene));
        mScene.AddSystem<PositioningSystem>(new PositioningSystem(mScene));
        mScene.AddSystem<TutorialSystem>(new TutorialSystem(mScene));

        // The script is initialised last, when all components and systems exist, because Init
        // restarts the tutorial and creates entities through the factory.
        mTutorialScript.Init(mScene);

        // One frame is simulated and rendered right away, so the texture has content before the
        // first Update.
        mScene.RunFrame();
        mElementsCamera.Render();
    }

    /// <summary>
    /// Each time the panel is shown, the script rebuilds its entities and a frame is rendered at
    /// once.
    /// </summary>
    private void OnEnable()
    {
        mTutorialScript.Restart();
        mScene.RunFrame();
        mElementsCamera.Render();
    }

    /// <summary>
    /// Hiding the panel clears all entities; OnEnable recreates them.
    /// </summary>
    private void OnDisable()
    {
        mScene.GetEntityManager().DestroyAllEntities();
    }

    private void OnDestroy()
    {
        // The scene's systems leave the game's events, and the offscreen textures made in Awake
        // are released with this controller.
        mScene.OnDestroy();
        Destroy(mLevelShapeOffscreenTexture);
        Destroy(mCompleteOffscreenTexture);
    }

    private Vector2 GetRequiredOffscreenTextureSize()
    {
        Rect rect = GetComponent<RectTransform>().rect;
        // The rect is in canvas units, so it is multiplied by the canvas scale factor to get the
        // size in pixels.
        return new Vector2(rect.width, rect.height) * mCanvas.scaleFactor;
    }

    private RenderTexture CreateOffscreenTexture(Vector2 size)
    {
        // Adding 0.5 before the int cast rounds to the nearest pixel; for example, 1079.6 becomes
        // 1080. The texture has a 24-bit depth buffer, ARGB32 colour and point filtering.
        RenderTexture offscreenTexture = new RenderTexture((int)(size.x + 0.5f), (int)(size.y + 0.5f), 24, RenderTextureFormat.ARGB32);
        offscreenTexture.filterMode = FilterMode.Point;
        return offscreenTexture;
    }

    void Update()
    {
        // The camera is rendered explicitly after each simulated frame, so the texture always
        // shows the state just computed.
        mScene.RunFrame();
        mElementsCamera.Render();
    }
}
