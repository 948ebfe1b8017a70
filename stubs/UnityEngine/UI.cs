// Stand-in for Unity's UI, events, EventSystem, VideoPlayer and TextMeshPro (see UnityEngine.cs):
// nothing is drawn, no video is decoded, and the host hands in the pointer events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private List<UnityAction> oyentes = new List<UnityAction>();

        public void AddListener(UnityAction call) => oyentes.Add(call);

        public void RemoveAllListeners() => oyentes.Clear();

        public void Invoke()
        {
            foreach (UnityAction oyente in oyentes.ToList())
                oyente();
        }
    }

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> oyentes = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => oyentes.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> oyente in oyentes.ToList())
                oyente(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        protected internal override void AlClonar() => onClick = new UnityEvent();
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    /// <summary>
    /// Here it is built with no EventSystem, while Unity's PointerEventData takes one in its
    /// constructor.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType
    {
        /// <summary>
        /// Only four kinds exist here, while Unity's EventTriggerType also has drag, drop, scroll,
        /// select and others.
        /// </summary>
        PointerEnter, PointerExit, PointerDown, PointerUp
    }

    public class EventTrigger : Behaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerEnter(PointerEventData eventData) => Entregar(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Entregar(EventTriggerType.PointerExit, eventData);
        public void OnPointerDown(PointerEventData eventData) => Entregar(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Entregar(EventTriggerType.PointerUp, eventData);

        private void Entregar(EventTriggerType tipo, BaseEventData datos)
        {
            foreach (Entry entrada in triggers.Where(entrada => entrada.eventID == tipo).ToList())
                entrada.callback.Invoke(datos);
        }

        protected internal override void AlClonar() => triggers = new List<Entry>();
    }
}

namespace UnityEngine.Video
{
    // The time is the stand-in's clock; the host sets the length.
    public class VideoPlayer : Behaviour
    {
        public double time;
        /// <summary>
        /// A plain settable field here, while in Unity length is read-only and comes from the video
        /// source.
        /// </summary>
        public double length;
        public float playbackSpeed = 1f;
        /// <summary>
        /// Always true here, while in Unity it depends on the video source.
        /// </summary>
        public bool canSetTime => true;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Behaviour
    {
        private string texto = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        // Setting a new value fires onValueChanged, as in Unity.
        public string text
        {
            get => texto;
            set
            {
                if (texto == value)
                    return;
                texto = value;
                onValueChanged.Invoke(value);
            }
        }

        protected internal override void AlClonar() => onValueChanged = new UnityEvent<string>();
    }
}
