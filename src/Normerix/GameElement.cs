/*
 * Serializable classes parsed from level JSON that describe each game element. They hold its kind,
 * difficulty, indicator, scale, jump, reappearance and projectile settings, plus value pairs for
 * position, speed, lifespan, exit position and teleport duration. Field initializers supply the
 * values for fields the JSON leaves out.
 */
using System;
using UnityEngine;

namespace Normerix
{
  /// <summary>
  /// Two-element arrays hold a value range, read by code that builds the level.
  /// </summary>
  [Serializable]
  public class Indicator
  {
    public Single delay = 0;
    public Single[] lifespan = new Single[2];
    public Single[] blinkSpeed = new Single[2];
  }

  [Serializable]
  public class Scale
  {
    /// <summary>
    /// Width defaults to the pair 1 and 1; height defaults to an empty array.
    /// </summary>
    public Single[] width = new Single[] { 1.0f, 1.0f };
    public Single[] height = new Single[] { };
  }

  [Serializable]
  public class Reappearance
  {
    public Int32[] count = new Int32[2];
    public Single[] delay = new Single[2];
  }

  [Serializable]
  public class Projectile
  {
    public Scale scale = new Scale();
    public Single[] shootingInterval = new Single[2];
    public Single[] velocity = new Single[2];
  }

  [Serializable]
  public class GameElement
  {
    public String item;
    public Int32 difficulty;
    public Indicator indicator;
    public Scale scale;
    public Jump jump;
    public Reappearance reappearance;
    public Projectile projectile;
    /// <summary>
    /// Position defaults to the full span from 0 to 360.
    /// </summary>
    public Single[] position = new Single[] { 0.0f, 360.0f };
    public Single[] movementSpeed = new Single[2];
    public Single[] lifespan = new Single[2];
    public Single[] exitPosition = new Single[2];
    public Single[] teleportationDuration = new Single[2];
  }
}
