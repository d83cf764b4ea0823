/*
 * Enables the required TrailRenderer only at the end of the frame in which the object wakes, then
 * clears it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class Trail : MonoBehaviour {
  // Awaiting for fix on https://issuetracker.unity3d.com/issues/trailrenderer-doesnt-draw-at-first-frame
  private void Awake() {
    StartCoroutine(DelayAndEnableTrail());
  }

  private IEnumerator DelayAndEnableTrail() {
    yield return new WaitForEndOfFrame();
    var trailRenderer = GetComponent<TrailRenderer>();
    trailRenderer.enabled = true;
    trailRenderer.Clear();
  }
}
