// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): UI components hold their state, events call their listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float alphaValue = 1;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        [SerializeField] float fill = 1;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        // No pixels: the size stays as it is.
        public void SetNativeSize()
        {
        }
    }

    public sealed class Text : Graphic
    {
        public string text = "";
        public bool resizeTextForBestFit;
    }

    public sealed class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public sealed class Toggle : Behaviour
    {
        [SerializeField] bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public class ToggleEvent : UnityEvent<bool>
        {
        }

        // A change calls the listeners.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public sealed class InputField : Behaviour
    {
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        public class SubmitEvent : UnityEvent<string>
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction c in calls.ToArray())
            {
                c();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> c in calls.ToArray())
            {
                c(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class EventSystem : Behaviour
    {
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system argument is dropped, and the object carries no pointer position or
        /// button, all of which Unity's PointerEventData holds.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}
