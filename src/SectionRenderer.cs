/*
 * Shows a section's text at the section's own size, or at the default when that size is zero or
 * less, and marks it committed by recolouring. Render resets the text to the base colour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SectionRenderer : MonoBehaviour
{
    public Section section;
    public TMPro.TextMeshProUGUI text;
    public LetterContainer input;
    public int defaultTextSize = 20;
    public Color baseColor;
    public Color committedColor;

    private void Start()
    {
        Render();
    }

    public void Render()
    {
        if(section == null)
        {
            return;
        }
        text.fontSize = section.textSize > 0 ? section.textSize : defaultTextSize;
        text.text = section.text;
        text.color = baseColor;
    }

    public void Commit()
    {
        text.color = committedColor;
    }

}
