/*
 * Returns the text of the Resources TextAsset named filename, or null if no TextAsset loads.
 */
using UnityEngine;

public class DefaultFileReader : FileReader {
  public string ReadFile(string filename) {
    var asset = Resources.Load(filename) as TextAsset;
    if (asset != null) {
      return asset.text;
    }
    return null;
  }
}
