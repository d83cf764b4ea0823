/*
 * Once at Start, sets this label's width to 90% of the on-screen diameter of level 0, converted
 * into units of the canvas scaler's reference resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialLabelScaler : MonoBehaviour 
{
    [SerializeField]
    private CanvasScaler mCanvasScaler;
    
    private void Start() 
    {
        SetLabelSizeToLevelShape();
    }

    private void SetLabelSizeToLevelShape()
    {
        const int LEVEL = 0;
        float levelRadius = LevelData.Instance.GetLevelInfo(LEVEL).radius;
        RectTransform rectTransform = GetComponent<RectTransform>();
        float levelDiameter = Camera.main.WorldToScreenPoint(new Vector3(levelRadius * 2, 0, 0)).x;
        float referenceResolutionScale = mCanvasScaler.referenceResolution.x / Screen.width;
        // Subtracting half the screen width treats world x 0 as the screen's horizontal centre.
        // For example, a point at pixel 900 on a screen 1080 wide gives 360, and 360·720/1080
        // gives 240.
        levelDiameter = (levelDiameter - (Screen.width * 0.5f)) * referenceResolutionScale;
        const float LABEL_TO_LEVEL_DIAMETER_RATIO = 0.9f;
        levelDiameter *= LABEL_TO_LEVEL_DIAMETER_RATIO;
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, levelDiameter);
    }
}
