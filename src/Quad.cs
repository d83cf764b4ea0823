/*
 * Rebuilds a mesh as a two-triangle quad spanning half the given bounds, reusing shared static
 * arrays on every call.
 */
using UnityEngine;

public static class Quad {
  private static Vector3[] mVertices = new Vector3[4];
  private static Vector2[] mTexCoords = new Vector2[4];

  private static int[] mIndices = new[] {
      0, 1, 2,
      0, 2, 3
  };

  public static void UpdateMeshWithBounds(Mesh mesh, BoundingBox bounds) {
    mesh.Clear();

    mVertices[0] = new Vector2(bounds.min.x, bounds.max.y) * 0.5f;
    mVertices[1] = new Vector2(bounds.min.x, bounds.min.y) * 0.5f;
    mVertices[2] = new Vector2(bounds.max.x, bounds.min.y) * 0.5f;
    mVertices[3] = new Vector2(bounds.max.x, bounds.max.y) * 0.5f;

    // Each UV is the halved position shifted by 0.5, so bounds from -1 to 1 give vertices from
    // -0.5 to 0.5 and UVs from 0 to 1.
    mTexCoords[0] = mVertices[0] + new Vector3(0.5f, 0.5f);
    mTexCoords[1] = mVertices[1] + new Vector3(0.5f, 0.5f);
    mTexCoords[2] = mVertices[2] + new Vector3(0.5f, 0.5f);
    mTexCoords[3] = mVertices[3] + new Vector3(0.5f, 0.5f);

    mesh.vertices = mVertices;
    mesh.uv = mTexCoords;
    mesh.triangles = mIndices;
  }
}
