/*
 * Aims a coin particle emitter at a target once, at start. It turns the emitter toward the target
 * in the XY plane and sets the start speed so particles cover the distance within their constant
 * start lifetime.
 */
using System;
using UnityEngine;

public class CoinParticleSystem : MonoBehaviour
{
  private const Single ANIMATION_DURATION = 0.7f;

  [SerializeField]
  private Transform mTarget;
  [SerializeField]
  private ParticleSystem mParticleSystem;


  private void Start()
  {
    Vector3 direction = mTarget.position - transform.position;
    direction.z = 0;
    Single angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    // Atan2 measures from the +X axis, so subtracting 90 degrees turns the emitter's local up onto
    // the direction. For example, a target straight above gives angle 90 and rotation 0.
    transform.rotation = Quaternion.AngleAxis(angle - 90.0f, Vector3.forward);

    var mainModule = mParticleSystem.main;
    // Distance is divided by the world X scale and then by the lifetime. For example, distance 4,
    // scale 2 and lifetime 0.5 give a velocity of 2 and a start speed of 4.
    Single particleVelocity = direction.magnitude / transform.lossyScale.x;
    mainModule.startSpeed = particleVelocity / mainModule.startLifetime.constant;
  }
}
