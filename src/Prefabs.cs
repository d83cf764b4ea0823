using UnityEngine;

/*
 * Assets that are used when instantiating various game objects.
 */
[CreateAssetMenu]
public class Prefabs : ScriptableObject {
  /// <summary>
  /// Asset holding prefabs for the player, warning signs and entities.
  /// </summary>
  public GameObject Player;
  public GameObject[] WarningSigns;
  public GameObject[] Entities;
}
