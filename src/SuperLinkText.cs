/*
 * Makes a Text act as a link. It overlays a stretched copy of the text made of underscores, which
 * draws the underline and carries a Button. A click calls the named callback through Util with the
 * five stored integers: on the panel's name when a panel is set, otherwise globally.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperLinkText : MonoBehaviour
{
    public Text content;
    public Transform panel;
    Text underline;
    public string callback;

    private int mParam1;
    private int mParam2;
    private int mParam3;
    private int mParam4;
    private int mParam5;

    void Start()
    {

    }

    void Update()
    {

    }

    // 创建超链接
    public void CreateSuperLink(int param1 = 0, int param2 = 0, int param3 = 0, int param4 = 0, int param5 = 0)
    {
        if (content == null)
            return;

        mParam1 = param1;
        mParam2 = param2;
        mParam3 = param3;
        mParam4 = param4;
        mParam5 = param5;

        // The overlay is created once and then reused; later calls only reactivate and refill it.
        if (underline == null)
        {
            // Copying the content keeps its font and size, so the underscore width measured below
            // matches the text.
            underline = Instantiate(content) as Text;
            underline.name = "Underline";
            underline.transform.SetParent(content.transform);

            // A raycast target is required for the Button to receive clicks.
            underline.raycastTarget = true;

            var btn = underline.gameObject.AddComponent<Button>();
            btn.onClick.AddListener(onClickBtn);
        }
        underline.gameObject.SetActive(true);

        RectTransform rect = underline.rectTransform;
        rect.anchoredPosition3D = Vector3.zero;
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.anchorMin = Vector2.zero;
        underline.text = "_";

        float width1 = underline.preferredWidth;
        float width2 = content.preferredWidth;
        // Number of underscores needed to span the text. For example, 200 / 10 gives 20. The loop
        // starts at 1 because one underscore is already present.
        int count = (int)Mathf.Round(width2 / width1);
        for (int i = 1; i < count; ++i)
        {
            underline.text += "_";
        }
    }

    // 关闭超链接
    public void CloseSuperLink()
    {
        if (content == null)
            return;

        // Finds the overlay by its child name rather than through the cached field.
        var underline = content.transform.FindChild("Underline");
        if (underline != null)
        {
            underline.gameObject.SetActive(false);
        }
    }

    private void onClickBtn()
    {
        // A null or empty callback name makes the click do nothing.
        if (callback != null && callback != string.Empty)
        {
            if (panel != null)
            {
                Util.CallMethod(panel.name, callback, mParam1, mParam2, mParam3, mParam4, mParam5);
            }
            else
            {
                Util.CallGlobalMethod(callback, mParam1, mParam2, mParam3, mParam4, mParam5);
            }
        }
    }
}
