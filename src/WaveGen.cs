/*
 * While the UI reports rushing, ripples this object's mesh along x each frame with a sine wave
 * plus Perlin noise, then recalculates the normals.
 */
using UnityEngine;

public class WaveGen : MonoBehaviour
{
    Vector3[] baseVertices;

    public float scale = 0.1f;
    public float speed = 1f;
    public float noiseStrength = 1f;
    public float noiseWalk = 1f;


    // Update is called once per frame
    void Update()
    {

        if (MonoSingleton<UIControllerUpgraded>.Instance.isRushing)
        {
            Mesh mesh = GetComponent<MeshFilter>().mesh;

            // The first mesh state is cached, and every frame's offsets start from it rather than
            // from the last frame. This keeps the shift bounded: at most scale from the sine plus
            // about noiseStrength from the noise.
            if (baseVertices == null)
                baseVertices = mesh.vertices;

            Vector3[] vertices = new Vector3[baseVertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                var v = baseVertices[i];

                v.x += Mathf.Sin(Time.time * speed + baseVertices[i].x + baseVertices[i].y + baseVertices[i].z) * scale;

                v.x += Mathf.PerlinNoise(baseVertices[i].x + noiseWalk, baseVertices[i].y + Mathf.Sin(Time.time * 0.1f)) * noiseStrength;
                vertices[i] = v;
            }

            mesh.vertices = vertices;
            mesh.RecalculateNormals();


        }
    }
}
