/*
 * Applies a shared font asset to a text field every frame, in edit mode too. When no text field is
 * set, it takes one from the children; a null asset leaves the font alone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FontAssetLoader : MonoBehaviour
{
    public TMPro.TextMeshProUGUI text;
    public FontAssetReference fontAsset;

    void Awake()
    {
        if (text == null)
        {
            text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        }

        Update();
    }

    void Update()
    {
        if (fontAsset)
        {
            text.font = fontAsset.font;
        }
    }
}
