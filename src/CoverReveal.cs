/*
 * Fades an image out as the scroll content rises. The content's y within heightRange maps to 0–1
 * and goes through opacityCurve, and alpha becomes one minus the result: a range of 0–200 at y 100
 * with a linear curve gives alpha 0.5.
 */
using UnityEngine;

public class CoverReveal : MonoBehaviour
{
    public SmoothScroller scroller;
    public AnimationCurve opacityCurve;
    public Vector2 heightRange;
    public UnityEngine.UI.Image image;

    public float scrollerHeight;
    public float opacityFactor;

    void Update()
    {
        var color = image.color;
        scrollerHeight = scroller.scrollRect.content.localPosition.y;
        opacityFactor = Mathf.Clamp01(Mathf.InverseLerp(heightRange.x, heightRange.y, scrollerHeight));
        color.a = Mathf.Lerp(1f, 0f, opacityCurve.Evaluate(opacityFactor));

        image.color = color;
    }
}
