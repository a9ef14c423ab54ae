/*
 * Copies its letter data into two text fields every frame, in edit mode too; a value of zero or
 * less shows no number.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Letter : MonoBehaviour
{
    public LetterData letterData;

    public TMPro.TextMeshProUGUI letterText;
    public TMPro.TextMeshProUGUI valueText;

    private void Update()
    {
        letterText.text = letterData.letter;
        valueText.text = letterData.value > 0 ? letterData.value.ToString() : "";
    }
}
