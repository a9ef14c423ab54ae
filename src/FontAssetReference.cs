/*
 * Asset wrapping a TextMeshPro font so several text fields can share it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FontAssetReference", menuName = "Words/FontAssetReference", order = 0)]
public class FontAssetReference : ScriptableObject
{
    public static FontAssetReference defaultFontAsset;
    public TMPro.TMP_FontAsset font;
}
