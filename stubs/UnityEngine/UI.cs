// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// graphics keep their colour and sprite, buttons invoke their click events, and the event system
// finds the graphics under a screen point.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public bool interactable = true;

        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only this component's own state is checked here, unlike Unity, where an enclosing
            // CanvasGroup with interactable off also blocks the click.
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable() => current = this;

        /// <summary>Active raycast-target graphics whose screen rectangle holds the point, front-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (var go in EngineLoop.LiveObjects().Reverse())
            {
                var graphic = go.GetComponent<UI.Graphic>();
                // A CanvasGroup with blocksRaycasts off does not hide graphics here, unlike
                // Unity's graphic raycaster.
                if (graphic == null || !graphic.raycastTarget || !graphic.isActiveAndEnabled || graphic.rectTransform == null)
                    continue;
                var rect = graphic.rectTransform;
                var camera = Camera.main;
                Vector2 center = RectTransformUtility.WorldToScreenPoint(camera, rect.position);
                Vector2 corner = RectTransformUtility.WorldToScreenPoint(camera,
                    rect.position + rect.right * (rect.sizeDelta.x * rect.lossyScale.x / 2) + rect.up * (rect.sizeDelta.y * rect.lossyScale.y / 2));
                Vector2 half = new Vector2(Math.Abs(corner.x - center.x), Math.Abs(corner.y - center.y));
                if (Math.Abs(eventData.position.x - center.x) <= half.x && Math.Abs(eventData.position.y - center.y) <= half.y)
                    raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler => (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler => (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler => (h, d) => h.OnEndDrag((PointerEventData)d);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // Disabled components and inactive targets still get the call here, unlike Unity,
            // which sends only to active and enabled behaviours on an active object.
            var handlers = target.GetComponents<T>();
            foreach (var handler in handlers)
                functor(handler, eventData);
            return handlers.Length > 0;
        }
    }
}
