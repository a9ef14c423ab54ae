/*
 * Scrolls a ScrollRect smoothly toward a target normalized position, where 0 is the bottom and 1
 * the top. Keys, the mouse wheel over the view and callers set the target through Scroll or
 * ScrollToBottom. Update then damps the position toward the target each frame until it is close
 * enough. Step sizes are divided by GetContentSizeFactor, so longer content moves less per press.
 * expectedScrollPosition records where this code last left the view, which lets Scroll tell its
 * own movement apart from a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SmoothScroller : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEngine.UI.ScrollRect scrollRect;
    public float targetScrollPosition;
    public float scrollDamping = 0.2f;
    public float scrollEpsilon = 0.001f;
    public float minScrollTime = 0.3f;
    public float arrowScrollSensitivity = 0.2f;
    public float pageScrollSensitivity = 1f;
    public float mouseScrollSensitivity = 0.1f;
    public float referenceScrollSensitivity = 10f;
    public bool enableKeyboard = true;

    /// <summary>
    /// True while Update is moving the view; Update clears it once the view is near the target and
    /// minScrollEndTime has passed.
    /// </summary>
    public bool scroll;
    private bool hovered = false;
    /// <summary>
    /// Earliest time scrolling may stop, so the view keeps being pulled to the target for at least
    /// minScrollTime after each request.
    /// </summary>
    private float minScrollEndTime;
    private float expectedScrollPosition;

    void Update()
    {
        if (scroll)
        {
            scrollRect.verticalNormalizedPosition = Utils.Damping.Damp(scrollRect.verticalNormalizedPosition, targetScrollPosition, scrollDamping, Time.deltaTime);
            // The stop distance shrinks as content grows: epsilon 0.001 with a factor of 2 stops
            // within 0.0005.
            if (Mathf.Abs(targetScrollPosition - scrollRect.verticalNormalizedPosition) < scrollEpsilon / GetContentSizeFactor() && Time.time > minScrollEndTime)
            {
                scroll = false;
            }
            // Recorded every frame while scrolling, so a later Scroll call sees no drag.
            expectedScrollPosition = scrollRect.verticalNormalizedPosition;
        }
    }

    private void OnGUI()
    {
        var e = Event.current;
        // When keys are off, key-down events fall to the else branch, where only wheel events act,
        // so those key presses do nothing.
        if(e.type == EventType.KeyDown && enableKeyboard)
        {
            if(e.keyCode == KeyCode.UpArrow)
            {
                Scroll(arrowScrollSensitivity);
            }
            else if (e.keyCode == KeyCode.DownArrow)
            {
                Scroll(-arrowScrollSensitivity);
            }

            if(e.keyCode == KeyCode.PageUp)
            {
                Scroll(pageScrollSensitivity);
                return;
            }
            if (e.keyCode == KeyCode.PageDown)
            {
                Scroll(-pageScrollSensitivity);
                return;
            }
        }
        else
        {
            // The wheel scrolls only while the pointer is over this object, as tracked by the
            // enter and exit handlers.
            if(hovered && e.type == EventType.ScrollWheel)
            {
                Scroll(-e.delta.y * mouseScrollSensitivity);
            }
        }
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        hovered = true;
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        hovered = false;
    }

    public void ScrollToBottom()
    {
        targetScrollPosition = 0;
        minScrollEndTime = Time.time + minScrollTime;
        scroll = true;
    }

    public void StopScrolling()
    {
        scroll = false;
    }

    public void Scroll(float amount)
    {
        // Builds on the previous target, so repeated presses add up, unless the view was moved
        // since the last scroll step (a drag); then it builds on where the view is. Example:
        // content 10000, viewport 500 and reference 10 give a factor of 2, so an arrow press (0.2)
        // moves the target by 0.1.
        if (scrollRect.verticalNormalizedPosition != expectedScrollPosition)
        {
            targetScrollPosition = expectedScrollPosition = scrollRect.verticalNormalizedPosition;
        }
        targetScrollPosition = Mathf.Clamp01(targetScrollPosition + amount / GetContentSizeFactor());
        minScrollEndTime = Time.time + minScrollTime;
        scroll = true;
    }

    /// <summary>
    /// Content height divided by viewport height, divided by the reference. Content as tall as the
    /// view, with reference 10, gives 0.1, which makes each step ten times larger before clamping.
    /// </summary>
    public float GetContentSizeFactor() => scrollRect.content.rect.height / scrollRect.GetComponent<RectTransform>().rect.height / referenceScrollSensitivity;
}
