/*
 * RunTransition animates the move to the next level with two coroutines side by side, one for the
 * level shape and one for the rising level-up label, and it plays the level-up sound. The shape
 * path grows or shrinks the shape at one unit per second, swaps offscreen textures, applies the
 * next level's colours and radius, shrinks the aux quad to zero, then raises OnTransitionComplete.
 * StopTransition cuts this short, and Init must run first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelTransition : MonoBehaviour {
  private LevelColors mLevelColors;
  private LevelShape mLevelShape;

  [SerializeField]
  private LevelView mLevelView;
  [SerializeField]
  private LevelProgress mLevelProgress;
  [SerializeField]
  private MeshRenderer mLevelMeshRenderer;
  [SerializeField]
  private MeshRenderer mLevelMeshRendererAux;
  [SerializeField]
  private OffscreenTextureManager mOffscreenTextureManager;
  [SerializeField]
  private Text mLevelUp;

  public event Action OnTransitionComplete;

  public void Init(Scene scene) {
    mLevelColors = scene.GetObject<LevelColors>();
    mLevelShape = scene.GetObject<LevelShape>();
    // Replaces any LevelProgress assigned in the inspector.
    mLevelProgress = scene.GetObject<LevelProgress>();
  }

  public void StopTransition() {
    // Stops both coroutines, so OnTransitionComplete will not fire. The lines below leave tracking
    // on, the aux quad at zero scale and the label transparent.
    StopAllCoroutines();

    mLevelView.StartTrackingLevelShapeChanges();
    mLevelMeshRendererAux.transform.localScale = new Vector3(0f, 0f, 1f);
    mLevelUp.color = new Color(0f, 0f, 0f, 0f);
  }

  public void RunTransition(Scene scene) {
    StartCoroutine(RunLevelShapeTransition(scene));
    StartCoroutine(RunLevelUpAnimation());

    AudioPlayer.Instance.PlaySound(AudioClips.Instance.LevelUp);
  }

  private IEnumerator RunLevelUpAnimation() {
    // Each run starts the label opaque white at y = 0, whatever the last run left.
    mLevelUp.color = new Color(1f, 1f, 1f, 1f);
    var position = mLevelUp.transform.localPosition;
    position.y = 0.0f;
    mLevelUp.transform.localPosition = position;
    mLevelUp.gameObject.SetActive(true);
    // Alpha falls by one per second, so the label fades out in about one second while rising 180 units
    // per second.
    while (mLevelUp.color.a > 0.0f) {
      var color = mLevelUp.color;
      // The clamp lands alpha on exactly 0, which ends the loop; at 60 fps each frame removes
      // about 0.017.
      color.a = Mathf.Max(0.0f, color.a - Time.deltaTime);
      mLevelUp.color = color;
      mLevelUp.transform.localPosition += new Vector3(0f, Time.deltaTime * 180f, 0f);
      yield return new WaitForEndOfFrame();
    }
  }

  private IEnumerator RunLevelShapeTransition(Scene scene) {
    var levelData = LevelData.Instance;

    // The aux quad keeps the texture active now, while after SwapTextures the view is handed the
    // other one.
    mLevelMeshRendererAux.material.mainTexture = mOffscreenTextureManager.GetActiveTexture();
    mLevelView.StopTrackingLevelShapeChanges();

    var currentLevelRadius = levelData.GetLevelInfo(ProfileState.CurrentLevel).radius;
    var nextLevelRadius = levelData.GetLevelInfo(ProfileState.CurrentLevel + 1).radius;
    var nextLevelInfo = levelData.GetLevelInfo(ProfileState.CurrentLevel + 1);

    // Equal radii take the shrinking branch.
    if (currentLevelRadius < nextLevelRadius) {
      yield return HandleLargerLevelTransition(currentLevelRadius, nextLevelRadius, nextLevelInfo);
    }
    else {
      yield return HandleSmallerLevelTransition(currentLevelRadius, nextLevelRadius, nextLevelInfo);
    }

    if (OnTransitionComplete != null) {
      OnTransitionComplete();
    }
  }

  private IEnumerator HandleLargerLevelTransition(
      float currentLevelRadius,
      float nextLevelRadius,
      Normerix.LevelInfo levelInfo) {
    // This starts from the shape's live radius; if that is already at or past nextLevelRadius, the
    // growth loop is skipped.
    var currentRadius = mLevelShape.Radius;
    while (currentRadius < nextLevelRadius) {
      currentRadius = Mathf.Min(currentRadius + Time.deltaTime, nextLevelRadius);
      // With currentLevelRadius 2, starting radius 2 and nextLevelRadius 3, the scale goes from 2
      // to 3 over about one second.
      var scale = (currentRadius / currentLevelRadius) * 2f;
      mLevelMeshRendererAux.transform.localScale = new Vector3(scale, scale, 1f);

      mLevelShape.Radius = currentRadius;

      yield return new WaitForEndOfFrame();
    }

    mOffscreenTextureManager.SwapTextures();
    mLevelView.SetOffscreenTexture(mOffscreenTextureManager.GetActiveTexture());

    mLevelProgress.Reset();
    mLevelView.StartTrackingLevelShapeChanges();
    mLevelColors.SetColors(levelInfo.GetShapeColor(0), levelInfo.GetShapeColor(1), levelInfo.GetShadowColor());
    mLevelShape.SetRadius(levelInfo.radius);

    // Shrink filled circle
    do {
      // The aux quad shrinks from the reached radius to zero at one unit per second.
      currentRadius = Mathf.Max(0f, currentRadius - Time.deltaTime);
      var scale = (currentRadius / currentLevelRadius) * 2f;
      mLevelMeshRendererAux.transform.localScale = new Vector3(scale, scale, 1f);
      yield return new WaitForEndOfFrame();
    } while(currentRadius > 0f);
  }

  private IEnumerator HandleSmallerLevelTransition(
      float currentLevelRadius,
      float nextLevelRadius,
      Normerix.LevelInfo levelInfo) {
    var currentRadius = mLevelShape.Radius;

    // We are going from larger to smaller circles. Need to swith to the next level
    // right away.
    mOffscreenTextureManager.SwapTextures();
    mLevelView.SetOffscreenTexture(mOffscreenTextureManager.GetActiveTexture());

    mLevelProgress.Reset();
    // Tracking is on while the next level's colours and radius are set, and off again during the
    // animation below, which writes Radius directly.
    mLevelView.StartTrackingLevelShapeChanges();
    mLevelColors.SetColors(levelInfo.GetShapeColor(0), levelInfo.GetShapeColor(1), levelInfo.GetShadowColor());
    mLevelShape.SetRadius(levelInfo.radius);
    mLevelView.StopTrackingLevelShapeChanges();

    // Animate the transition
    do {
      currentRadius = Mathf.Max(0f, currentRadius - Time.deltaTime);
      // The shape stops at nextLevelRadius while the quad shrinks on. Going from 3 to 2 with
      // currentLevelRadius 3, the shape settles after one second at quad scale 4/3, and the quad
      // vanishes after three seconds.
      mLevelShape.Radius = Mathf.Max(currentRadius, nextLevelRadius);
      var scale = (currentRadius / currentLevelRadius) * 2f;
      mLevelMeshRendererAux.transform.localScale = new Vector3(scale, scale, 1f);
      yield return new WaitForEndOfFrame();
    } while(currentRadius > 0f);

    mLevelView.StartTrackingLevelShapeChanges();
  }
}
