// Plain stand-in for the Unity engine, not the engine: pointer events, UI button, events and TextMesh Pro text.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Nothing here ever invokes onClick, unlike Unity's Button, which invokes it on a click.
    /// </summary>
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
