    /*
     * Scrolls a renderer's main texture without stopping, setting the texture offset each frame to
     * elapsed time multiplied by each speed.
     */
    using UnityEngine;
/// <summary>
/// 建筑2UV动画
/// </summary>
public class UVoffset : MonoBehaviour
{
    //这个效果和建筑1有些不同，主要：材质球不同，材质球的shader不同，这个应该叫shader动画
    public Renderer rend;
    private float time;
    public float scrollSpeed_U = 0.5f;
    public float scrollSpeed_V = 0.5f;
    


    void Start()
    {
        // Replaces any renderer assigned in the Inspector with this object's own one.
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        time += Time.deltaTime;
        float offsetU = time * scrollSpeed_U;
        float offsetV = time * scrollSpeed_V;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offsetU, offsetV));
    }
}
