/*
 * Converts between Skin values and their names through Enum reflection, and keeps a fixed skin
 * order in SKIN_ORDER.
 */
using System;

public static class SkinUtils {
  public readonly static Skin[] SKIN_ORDER = new Skin[] {
      Skin.Default, Skin.Ninja, Skin.BlueNinja, Skin.YellowNinja,
      Skin.Scream, Skin.ScreamNinja,
      Skin.SkeletNinja, Skin.SkeletMan,
      Skin.Pirate, Skin.Angel,
      Skin.AngelNinja, Skin.PotusStick,
      Skin.RobinHood, Skin.StickyMinaj,
      Skin.TurtleNinja, Skin.Merlin,
      Skin.Unicorn, Skin.Lucifer,
      Skin.Cowboy, Skin.Fashionista,

      Skin.FashionNinja, Skin.SkeltKing,

      Skin.AngelKing, Skin.DizzyDude,

      Skin.KingScreamNinja, Skin.Astronaut,
      Skin.Santa, Skin.Raindeer,
      Skin.Snowman, Skin.Gift,
      Skin.Gingerbread
   };

  public static int GetSkinCount() {
    // Counts named members, so names sharing one value each count.
    return Enum.GetNames(typeof(Skin)).Length;
  }

  public static Skin SkinFromSkinName(string skinName) {
    // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a Skin
    // member.
    return (Skin)Enum.Parse(typeof(Skin), skinName);
  }

  public static string SkinNameFromSkin(Skin skinType) {
    // Returns null for a value that has no named member.
    return Enum.GetName(typeof(Skin), skinType);
  }
}
