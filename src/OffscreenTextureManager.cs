/*
 * Keeps two render textures and an index naming the active one. SwapTextures flips the index with
 * XOR, so active and aux trade places. Init must run before the getters return textures.
 */
using UnityEngine;

public class OffscreenTextureManager : MonoBehaviour {
  private int mActiveTextureIndex;
  private RenderTexture[] mOffscreenTextures = new RenderTexture[2];

  public void Init() {
    for (var i = 0; i < mOffscreenTextures.Length; ++i) {
      mOffscreenTextures[i] = CreateOffscreenTexture();
    }
  }

  public RenderTexture GetActiveTexture() {
    return mOffscreenTextures[mActiveTextureIndex];
  }

  public RenderTexture GetAuxTexture() {
    return mOffscreenTextures[mActiveTextureIndex ^ 1];
  }

  public void SwapTextures() {
    mActiveTextureIndex ^= 1;
  }

  private RenderTexture CreateOffscreenTexture() {
    // Need to fit a circle inside a square, so side is adjusted to the height.
    var textureSize = (int)(Screen.height / Camera.main.orthographicSize);
    var texture = new RenderTexture(textureSize, textureSize, 24, RenderTextureFormat.ARGB32);
    texture.filterMode = FilterMode.Point;
    return texture;
  }
}
