/*
 * Holds the game's sound and music clips as one asset; AppInit publishes it through the static
 * Instance.
 */
using UnityEngine;

[CreateAssetMenu]
public class AudioClips : ScriptableObject {

  public static AudioClips Instance;

  /// <summary>
  /// Array fields are pools from which AudioPlayer picks one clip at random, so each array needs at
  /// least one clip when played; single-clip fields are played as they are.
  /// </summary>
  public AudioClip[] Music;
  public AudioClip[] WinMusic;
  public AudioClip[] DeathMusic;
  public AudioClip[] Jump;
  public AudioClip[] Grounding;
  public AudioClip[] Death;
  public AudioClip[] JumpVoice;
  public AudioClip[] DeathVoice;
  public AudioClip Steps;
  public AudioClip[] LevelWin;
  public AudioClip[] JumpingBall;
  public AudioClip[] CannonShot;
  public AudioClip Rebound;
  public AudioClip TeleportEnter;
  public AudioClip TeleportExit;
  public AudioClip[] LevelUp;
  public AudioClip[] ButtonPress;
}
