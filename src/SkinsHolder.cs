/*
 * Asset holding arrays of skin prefabs, unlocked thumbnails, names, achievement descriptions and
 * required actions, plus one locked thumbnail.
 */
using UnityEngine;

[CreateAssetMenu]
public class SkinsHolder : ScriptableObject {
  public GameObject[] Skins;
  public Sprite[] UnlockedThumbnails;
  public Sprite LockedThumbnail;
  public string[] SkinNames;
  public string[] AchievementDescriptions;
  public string[] RequiredActions;
}
