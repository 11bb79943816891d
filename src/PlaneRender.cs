/*
 * Builds a flat mesh of staggered diamond cells, each made of two separate triangles, to form a
 * mosaic, and mirrors every vertex with an empty marker GameObject parented under the
 * Player-tagged object. CreateTriangle runs from Awake and again whenever ResetPic is set, and it
 * destroys the previous markers first. Update draws debug lines between each consecutive triple of
 * markers, so vPoslist is expected to hold a multiple of three entries. ResetUV appends one marker
 * per triangle corner of the current mesh to the same list.
 */
using UnityEngine;
using System.Collections.Generic;

//创建一个两个三角形的平面，用于构成马赛克
public class PlaneRender : MonoBehaviour {

    Mesh mesh;
    /// <summary>
    /// Marker objects in vertex order; Update reads them three at a time as triangles.
    /// </summary>
    List<GameObject> vPoslist = new List<GameObject>();
    Transform trans;
    public float fScale=1f;
    /// <summary>
    /// Indexed by corner 0–5 of each cell, so it must hold at least six entries or CreateTriangle
    /// throws.
    /// </summary>
    public Vector2[] vUV;
    /// <summary>
    /// Set to true to rebuild the mesh on the next Update; the flag is cleared before rebuilding.
    /// </summary>
    public bool ResetPic;

    void Awake()
    {      
        // Throws if no object carries the Player tag, since transform is read from the result.
        trans = GameObject.FindGameObjectWithTag("Player").transform;
        CreateTriangle();
    }

    public void ResetUV()
    {
        Vector2[] oldUV = mesh.uv;
        Vector3[] oldVertices =mesh.vertices;
        int[] tris = mesh.triangles;
        for (int i = 0; i < tris.Length; )
        {
            GameObject obj = new GameObject();
            int nIndex = tris[i++];
            obj.name = nIndex.ToString();
            obj.transform.parent = trans;
            obj.transform.position = oldVertices[nIndex];            
            vPoslist.Add(obj);

            obj = new GameObject();
            obj.transform.parent =trans;
            nIndex = tris[i++];
            obj.name = nIndex.ToString();
            obj.transform.position = oldVertices[nIndex];
            vPoslist.Add(obj);

            obj = new GameObject();
            obj.transform.parent = trans;
            nIndex = tris[i++];
            obj.name = nIndex.ToString();
            obj.transform.position = oldVertices[nIndex];
            vPoslist.Add(obj);

        }        
    }

    void CreateTriangle()
    {
        MeshFilter filter = this.gameObject.GetComponent<MeshFilter>();
        if (null == filter)
        {
            filter = this.gameObject.AddComponent<MeshFilter>();
        }

        // filter.mesh returns this filter's own mesh instance, so the edits below do not change a
        // shared mesh asset.
        mesh = filter.mesh;

        List<Vector3> vecs = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> tris = new List<int>();
        
        // Cell half-width (72), full cell width and column step (144), and cell half-height
        // (35.56), all scaled by fScale.
        float f36 = 72 * fScale;
        float f144 = 144 * fScale;
        float f35_55 = 35.555555556f * fScale;
        int nIndex = 0;


        Vector3[] pos2 = new Vector3[6];
        for (int i = 0; i < 6; i++)
        {
            pos2[i] = Vector3.zero;
        }
        // Template cell, with z used as the vertical axis. Corners 0-1-2 form the left triangle
        // (top, bottom, left point) and 3-4-5 form the right one (top, right point, bottom).
        // Together they make a diamond 144 wide and 71.11 tall at fScale 1, with its top point at
        // (-216, 640).
        pos2[0].x = -360 + f144;
        pos2[0].z = 640;//Y
        pos2[1].x = pos2[0].x;
        pos2[1].z = pos2[0].z - f35_55 * 2;
        pos2[2].z = pos2[0].z - f35_55;
        pos2[2].x = pos2[0].x - f36;
        pos2[3] = pos2[0];
        pos2[4].z = pos2[2].z;
        pos2[4].x = pos2[0].x+f36;
        pos2[5] = pos2[1];

        for (int i = 0; i < vPoslist.Count; i++ )
        {
            Destroy(vPoslist[i]);
        }
        vPoslist.Clear();
        // 36 rows × 6 columns × 6 vertices gives 1296 vertices and 432 triangles. Vertices are not
        // shared, so each triangle indexes its own three.
        for (int n = 0; n < 36; n++)
        {
            float fX = 0;//X
            float fZ = -n * f35_55;//Y
            // Rows step down by half a cell height and odd rows shift left by half a cell width,
            // so the diamonds of adjacent rows interlock.
            if (n % 2 != 0)
            {
                fX = -f36;
            }
            for (int j = 0; j < 6; j++)
            {                
                for (int i = 0; i < 6; i++)
                {
                    Vector3 vpos = Vector3.zero;
                    vpos.x =pos2[i].x + fX +j*f144;
                    vpos.z = pos2[i].z + fZ;
                    vecs.Add(vpos);
                    tris.Add(nIndex++);

                    GameObject obj = new GameObject();
                    // nIndex has already been incremented here, so marker names run from 1 to 1296
                    // while vertex indices run from 0.
                    obj.name = nIndex.ToString();
                    obj.transform.parent = trans;
                    obj.transform.position = vpos;

                    uvs.Add(vUV[i]);                   
                    vPoslist.Add(obj);
                }
            }
        }

        Vector3[] vs = new Vector3[vecs.Count];
        for (int j = 0; j < vecs.Count;j++ )
        {
            vs[j] = vecs[j];
        }

        int[] tri = new int[tris.Count];
        for (int j = 0; j < tris.Count; j++)
        {
            tri[j] = tris[j];
        }

        Vector2[] uv = new Vector2[uvs.Count];
        Vector2[] uv1 = new Vector2[uvs.Count];
        Vector2[] uv2 = new Vector2[uvs.Count];
        for (int j = 0; j < uvs.Count; j++)
        {
            uv[j] = uvs[j];
        }
        // Vertices are assigned before triangles so the new indices are checked against the new
        // vertex array.
        mesh.vertices = vs;
        mesh.triangles = tri;
        mesh.uv = uv;
    }

    void Update()
    {
        // Advances i three times per pass and outlines each triangle with three debug lines, which
        // are visible in the Scene view.
        for (int i = 0; i < vPoslist.Count; )
        {
            Vector3 pos1, pos2, pos3;
            pos1 = vPoslist[i++].transform.position;
            pos2 = vPoslist[i++].transform.position;
            pos3 = vPoslist[i++].transform.position;
            Debug.DrawLine(pos1, pos2);
            Debug.DrawLine(pos2, pos3);
            Debug.DrawLine(pos1, pos3);
        }
        if (ResetPic)
        {
            ResetPic = false;
            CreateTriangle();
        }
    }
}
