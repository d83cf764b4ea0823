/*
 * Draws the level's circular shape and its filled outline through an offscreen camera. A 128×128
 * single-channel texture stores one byte per slice of the circle, and each byte is set to full as
 * level progress covers the matching angles. On progress, only the bounding box of the new arc is
 * rendered: the offscreen quad is fitted to that box and the camera's Render is called by hand.
 * Reset, completion, colour changes and shape changes re-render the full [-1, 1] square. Init must
 * run first, because it creates the texture and quad that every handler uses.
 */
using UnityEngine;

public class LevelView : MonoBehaviour
{
    [SerializeField]
    public Camera mLevelShapeCamera;
    [SerializeField]
    private MeshRenderer mLevelShapeMesh;
    [SerializeField]
    private MeshFilter mLevelShapeOffscreenMeshFilter;
    [SerializeField]
    private MeshRenderer mLevelShapeOffscreenMesh;

    public const int TEXTURE_AXIS_SIZE = 128;
    /// <summary>
    /// 16384 bytes, one per slice, so each slice spans 2π / 16384 radians.
    /// </summary>
    public const int TEXTURE_SIZE = TEXTURE_AXIS_SIZE * TEXTURE_AXIS_SIZE;

    private Texture2D mOutlineTexture;
    /// <summary>
    /// Starts all zero, meaning no slice of the outline is filled yet.
    /// </summary>
    private byte[] mPixels = new byte[TEXTURE_SIZE];
    private LevelColors mLevelColors;
    private LevelProgress mLevelProgress;
    private LevelShape mLevelShape;
    /// <summary>
    /// Keeps StartTrackingLevelShapeChanges from adding the handler twice.
    /// </summary>
    private bool mIsTrackingLevelShapeChanged;

    public void Init(Scene scene)
    {
        mLevelColors = scene.GetObject<LevelColors>();
        mLevelProgress = scene.GetObject<LevelProgress>();
        mLevelShape = scene.GetObject<LevelShape>();

        mLevelColors.OnColorsChanged += OnLevelColorsChanged;
        mLevelProgress.OnProgress += OnLevelProgress;
        mLevelProgress.OnReset += OnLevelReset;
        mLevelProgress.OnComplete += OnLevelComplete;

        StartTrackingLevelShapeChanges();

        CreateOutlineTexture();
        CreateRenderQuad();

        mLevelShapeMesh.transform.localScale = new Vector3(2, 2, 1);
    }

    public void StartTrackingLevelShapeChanges()
    {
        if (mIsTrackingLevelShapeChanged)
        {
            return;
        }
        mLevelShape.OnShapeChanged += OnShapeChanged;
        mIsTrackingLevelShapeChanged = true;
    }

    public void StopTrackingLevelShapeChanges()
    {
        // Removing a handler that is not currently added leaves the event unchanged, so this may
        // be called when not tracking.
        mLevelShape.OnShapeChanged -= OnShapeChanged;
        mIsTrackingLevelShapeChanged = false;
    }

    public void SetOffscreenTexture(RenderTexture renderTexture)
    {
        // The camera renders into this texture and the visible mesh samples it, so the offscreen
        // renders become what is shown.
        mLevelShapeCamera.targetTexture = renderTexture;
        mLevelShapeMesh.material.mainTexture = renderTexture;
    }

    private void OnLevelColorsChanged()
    {
        // Colour changes reuse the full uniform refresh and re-render.
        OnShapeChanged();
    }

    private void CreateOutlineTexture()
    {
        mOutlineTexture = new Texture2D(TEXTURE_AXIS_SIZE, TEXTURE_AXIS_SIZE, TextureFormat.Alpha8, false);
        // Point filtering and clamping keep neighbouring slices from blending, so each byte reads
        // as either filled or empty.
        mOutlineTexture.filterMode = FilterMode.Point;
        mOutlineTexture.wrapMode = TextureWrapMode.Clamp;
        mOutlineTexture.LoadRawTextureData(mPixels);
        mOutlineTexture.Apply();

        mLevelShapeOffscreenMesh.material.mainTexture = mOutlineTexture;
    }

    private void CreateRenderQuad()
    {
        Mesh updatableMesh = new Mesh();
        mLevelShapeOffscreenMeshFilter.mesh = updatableMesh;
    }

    private void OnDestroy()
    {
        mLevelColors.OnColorsChanged -= OnLevelColorsChanged;
        mLevelProgress.OnProgress -= OnLevelProgress;
        mLevelProgress.OnReset -= OnLevelReset;
        mLevelProgress.OnComplete -= OnLevelComplete;

        StopTrackingLevelShapeChanges();
    }

    private float WorldSpaceToInches()
    {
        // Gives inches per world unit: screen height in pixels divided by the visible world height
        // (twice orthographicSize) times dots per inch. For example, 1920 pixels, size 5 and 400
        // dpi give 1920 / (10 × 400) = 0.48.
        return Screen.height / (2.0f * Camera.main.orthographicSize * Screen.dpi);
    }

    private void OnShapeChanged()
    {
        mLevelShapeOffscreenMesh.material.SetTexture("_OutlineTex", mOutlineTexture);
        mLevelShapeOffscreenMesh.material.SetFloat("_TextureAxisSize", TEXTURE_AXIS_SIZE);
        mLevelShapeOffscreenMesh.material.SetFloat("_WorldToInches", WorldSpaceToInches());
        mLevelShapeOffscreenMesh.material.SetFloat("_PixelsToInches", 1.0f / Screen.dpi);
        mLevelShapeOffscreenMesh.material.SetFloat("_Radius", mLevelShape.Radius);
        mLevelShapeOffscreenMesh.material.SetColor("_GradientColor1", mLevelColors.Color1);
        mLevelShapeOffscreenMesh.material.SetColor("_GradientColor2", mLevelColors.Color2);
        mLevelShapeOffscreenMesh.material.SetColor("_ShadowColor", mLevelColors.ShadowColor);
        // Uses a fixed gradient direction of −46° and puts the shadow centre 0.03 units from the
        // origin, opposite the 125° direction.
        mLevelShapeOffscreenMesh.material.SetVector("_GradientDirection", (Vector4)new Vector2(Mathf.Cos(-46.0f * Mathf.Deg2Rad), Mathf.Sin(-46.0f * Mathf.Deg2Rad)));
        mLevelShapeOffscreenMesh.material.SetVector("_ShadowCenter", (Vector4)(-0.03f * new Vector2(Mathf.Cos(125.0f * Mathf.Deg2Rad), Mathf.Sin(125.0f * Mathf.Deg2Rad))));
        mLevelShapeOffscreenMesh.material.SetFloat("_ShadowOffset", 0.03f);
        mLevelShapeOffscreenMesh.material.SetFloat("_ShadowSize", 0.06f);
        mLevelShapeOffscreenMesh.material.SetColor("_BackgroundColor", mLevelColors.BackgroundColor);
        mLevelShapeOffscreenMesh.material.SetColor("_LineColor", mLevelColors.LineColor);

        RenderFullShape();
    }

    private void OnLevelProgress(float startAngle, float endAngle)
    {
        UpdateOutlineTexture(startAngle, endAngle);
        RenderOutlineSegment(startAngle, endAngle);
    }

    private void UpdateOutlineTexture(float startAngle, float endAngle)
    {
        // Maps each angle to a slice by rounding to the nearest index: start π/2 and end π give
        // 4096 and 8192, which marks slices 4096 to 8191. Angles must stay within [0, 2π]; 2π maps
        // to 16384, which the loop excludes.
        int outlineStartIndex = (int)(TEXTURE_SIZE * (startAngle / (2 * Mathf.PI)) + 0.5f);
        int outlineEndIndex = (int)(TEXTURE_SIZE * (endAngle / (2 * Mathf.PI)) + 0.5f);
        for (int i = outlineStartIndex; i < outlineEndIndex; ++i)
        {
            mPixels[i] = byte.MaxValue;
        }

        mOutlineTexture.LoadRawTextureData(mPixels);
        mOutlineTexture.Apply();
    }

    private void RenderOutlineSegment(float startAngle, float endAngle)
    {
        BoundingBox bounds = BoundingBox.Create();
        bounds.Encapsulate(mLevelShape.Radius * new Vector2(Mathf.Cos(startAngle), Mathf.Sin(startAngle)));
        bounds.Encapsulate(mLevelShape.Radius * new Vector2(Mathf.Cos(endAngle), Mathf.Sin(endAngle)));

        // The two endpoints alone can miss the arc's extent, so this check and the ones below add
        // each axis extreme the arc touches. For example, an arc from 0.2 to 1.8 crosses π/2, so
        // (0, radius) is included.
        if (startAngle == 0 || endAngle >= 2 * Mathf.PI)
        {
            bounds.Encapsulate(new Vector2(mLevelShape.Radius, 0));
        }

        if (startAngle <= Mathf.PI * 0.5f && endAngle >= Mathf.PI * 0.5f)
        {
            bounds.Encapsulate(new Vector2(0, mLevelShape.Radius));
        }

        if (startAngle <= Mathf.PI && endAngle >= Mathf.PI)
        {
            bounds.Encapsulate(new Vector2(-mLevelShape.Radius, 0));
        }

        if (startAngle <= Mathf.PI * 1.5f && endAngle >= Mathf.PI * 1.5f)
        {
            bounds.Encapsulate(new Vector2(0, -mLevelShape.Radius));
        }

        // Pads the box by 0.06 inches expressed in world units; at 0.48 inches per unit that is
        // 0.125 units.
        float expansion = 0.06f / WorldSpaceToInches();
        bounds.min -= new Vector2(expansion, expansion);
        bounds.max += new Vector2(expansion, expansion);

        Quad.UpdateMeshWithBounds(mLevelShapeOffscreenMeshFilter.mesh, bounds);
        // Renders the camera manually, with the quad resized to this arc's box.
        mLevelShapeCamera.Render();
    }

    private void OnLevelReset()
    {
        // Clears every slice, then redraws the whole shape, since the old outline may cover any
        // part of it.
        for (int i = 0; i < TEXTURE_SIZE; ++i)
        {
            mPixels[i] = byte.MinValue;
        }
        mOutlineTexture.LoadRawTextureData(mPixels);
        mOutlineTexture.Apply();

        RenderFullShape();
    }

    private void RenderFullShape()
    {
        BoundingBox bounds = BoundingBox.Create();
        bounds.min = new Vector2(-1, -1);
        bounds.max = new Vector2(1, 1);
        Quad.UpdateMeshWithBounds(mLevelShapeOffscreenMeshFilter.mesh, bounds);
        mLevelShapeCamera.Render();
    }

    private void OnLevelComplete()
    {
        // Marks every slice filled, then redraws the whole shape.
        for (int i = 0; i < TEXTURE_SIZE; ++i)
        {
            mPixels[i] = byte.MaxValue;
        }
        mOutlineTexture.LoadRawTextureData(mPixels);
        mOutlineTexture.Apply();

        RenderFullShape();
    }
}
