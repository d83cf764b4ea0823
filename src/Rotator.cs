using UnityEngine;

public class Rotator : MonoBehaviour {
  [SerializeField]
  private float mAngularVelocity;

  // Update is called once per frame
  private void Update() {
    // Spins around z at mAngularVelocity degrees per second.
    transform.Rotate(new Vector3(0, 0, mAngularVelocity * Time.deltaTime));
  }
}
