/*
 * Serializable shape of one level file: the player's speed, scale and jump, the list of game
 * elements, and a music name that GetMusic turns into the Music enum.
 */
using System;
using UnityEngine;

namespace Normerix
{
  [Serializable]
  public class Player
  {
    public Single[] speed;
    public Single[] scale;
    public Jump jump;
  }

  [Serializable]
  public class LevelDefinition
  {
    public Player player;
    public GameElement[] gameElements;
    public String music = "standard";
    
    
    public Music GetMusic()
    {
      // Only exact "slow" and "fast" match; any other value, including the "standard" default,
      // gives Standard.
      if (music == "slow") {
        return Music.Slow;
      } else if (music == "fast") {
        return Music.Fast;
      } else {
        return Music.Standard;
      }
    }
  }
}
