using UnityEngine;

public class SafeArea : MonoBehaviour {
  private void Awake() {
    var rectTransform = GetComponent<RectTransform>();
    var safeArea = Screen.safeArea;

    // Bug with the editor when it is launched in fullscreen mode.
    if (safeArea.size.x > Screen.width || safeArea.size.y > Screen.height) {
      return;
    }

    // Anchors are fractions of the screen, e.g. xMin 44 on a width of 1125 gives about 0.039.
    rectTransform.anchorMin = new Vector2(safeArea.xMin / Screen.width, safeArea.yMin / Screen.height);
    rectTransform.anchorMax = new Vector2(safeArea.xMax / Screen.width, safeArea.yMax / Screen.height);
  }
}
