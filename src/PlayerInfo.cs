/*
 * Player info about their state in the level.
 */
public struct PlayerInfo {
  public float position;
  public PlayerRunDirection runDirection;

  /// <summary>
  /// Starts the player at 1.5 pi radians on the circle.
  /// </summary>
  public static PlayerInfo CreatePlayerInfo() {
    return new PlayerInfo {
      position = (float)System.Math.PI * 1.5f,
      runDirection = PlayerRunDirection.Default,
    };
  }
}
