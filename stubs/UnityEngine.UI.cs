// A plain stand-in for Unity's UI, events, EventSystems and TextMeshPro, so that the game's scripts
// build and run outside Unity. It holds only the members that src/ and example/ call.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        float position = 1f;

        /// <summary>
        /// 1 is the top and 0 the bottom; the content moves up by what shows below the viewport,
        /// the viewport being this object's own RectTransform.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                var hidden = content.rect.height - GetComponent<RectTransform>().rect.height;
                content.localPosition = new Vector3(content.localPosition.x, (1f - value) * hidden, content.localPosition.z);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            if (calls != null)
            {
                calls();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TextMeshProUGUI : Graphic
    {
        public string text;
        public TMP_FontAsset font;
        public float fontSize;
    }
}
