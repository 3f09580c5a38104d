/*
 * Maps the sprite's default frame onto a mesh. It computes each vertex's UV from its X/Y position
 * inside the mesh bounds, mirrors X, and writes the result to the shared mesh.
 */
using UnityEngine;

public class PackedSpriteMesh : MonoBehaviour
{
    public AutoSpriteBase sprite;

    // Use this for initialization
    void Start()
    {
        Rect rect = sprite.DefaultFrame.uvs;
        Mesh m;
        if (GetComponent<MeshFilter>() != null)
        {
            // Because this is the shared mesh, the UV change applies to every object that uses the
            // same mesh asset.
            m = GetComponent<MeshFilter>().sharedMesh;
        }
        else
        {
            m = GetComponent<SkinnedMeshRenderer>().sharedMesh;
        }
        Vector3[] ver = m.vertices;
        Vector2[] uvs = new Vector2[ver.Length];
        // The first pass finds the XY bounding box, which requires the mesh to have at least one
        // vertex.
        float minX = ver[0].x;
        float minY = ver[0].y;
        float maxX = ver[0].x;
        float maxY = ver[0].y;
        for (int i = 0; i < ver.Length; i++)
        {
            if (ver[i].x < minX)
            {
                minX = ver[i].x;
            }
            if (ver[i].y < minY)
            {
                minY = ver[i].y;
            }

            if (ver[i].x > maxX)
            {
                maxX = ver[i].x;
            }
            if (ver[i].y > maxY)
            {
                maxY = ver[i].y;
            }
        }

        for (int i = 0; i < ver.Length; i++)
        {
            //            Mirror X:  
            float vx = 1 - (ver[i].x - minX) / (maxX - minX);

            float vy = (ver[i].y - minY) / (maxY - minY);

            // Scales the normalized value into the frame's UV rectangle.
            uvs[i] = new Vector2(
                 rect.x + vx * rect.width,
                rect.y + vy * rect.height);
        }

        m.uv = uvs;
    }
}
