/*
 * Number keys rotate the texture coordinates of fixed four-UV groups on the attached mesh. Start
 * logs every UV so indices can be matched to the mesh, Update maps each key to a group, and Flip
 * shifts that group one slot and writes the array back.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    bool flipped;

    void Start()
    {
        Vector2[] uvs = GetComponent<MeshFilter>().mesh.uv;

        for (int i = 0; i < uvs.Length; i++)
        {
            Debug.Log("UV " + i + ": " + uvs[i].x + "," + uvs[i].y);
        }
    }

    /// <summary>
    /// Shifts four UVs one place along the given order, so values A,B,C,D become D,A,B,C; four
    /// calls on the same group return them to the start.
    /// </summary>
    void Flip(int firstUV, int secondUV, int thirdUV, int forthUV)
    {
        // Get a copy of the mesh's uv coordinates
        Vector2[] uvs = GetComponent<MeshFilter>().mesh.uv;

        Debug.Log("Old UV 20 coordinate: " + uvs[20].x + ", " + uvs[20].y);
        // All four are saved before any write, since each assignment overwrites a value that a
        // later one still needs.
        Vector2 saveFirstUV = uvs[firstUV];
        Vector2 saveSecondUV = uvs[secondUV];
        Vector2 saveThirdUV = uvs[thirdUV];
        Vector2 saveForthUV = uvs[forthUV];

        // Swap uvs
        uvs[firstUV] = saveForthUV;
        uvs[secondUV] = saveFirstUV;
        uvs[thirdUV] = saveSecondUV;
        uvs[forthUV] = saveThirdUV;

        // output new uv coordinates for verification
        Debug.Log("New UV 20 coordinate: " + uvs[firstUV].x + ", " + uvs[20].y);
        Debug.Log("New UV 21 coordinate: " + uvs[secondUV].x + ", " + uvs[21].y);
        Debug.Log("New UV 22 coordinate: " + uvs[thirdUV].x + ", " + uvs[22].y);
        Debug.Log("New UV 23 coordinate: " + uvs[forthUV].x + ", " + uvs[23].y);

        // Copy edits back to the mesh
        GetComponent<MeshFilter>().mesh.uv = uvs;
    }

    /// <summary>
    /// Keys 0 to 5 select blocks 20–23 down to 0–3, so the mesh needs at least 24 UVs.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Flip(20, 21, 22, 23);
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Flip(16, 17, 18, 19);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Flip(12, 13, 14, 15);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Flip(8, 9, 10, 11);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Flip(4, 5, 6, 7);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            Flip(0, 1, 2, 3);
        }
    }
}
