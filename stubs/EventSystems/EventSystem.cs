// Engine stand-in: UnityEngine.EventSystems: the EventSystem (UI hit tests, mouse clicks on UI), its event data and EventTrigger.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// This stub ignores the eventSystem argument; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// <summary>The scripts only turn it on and off.</summary>
    public class EventTrigger : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        GameObject pressed;

        /// <summary>The last enabled EventSystem.</summary>
        public static EventSystem current
        {
            get
            {
                // Unity's current is the first enabled EventSystem, not the last one.
                enabledSystems.RemoveAll(s => s == null);
                return enabledSystems.LastOrDefault();
            }
        }

        void OnEnable() => enabledSystems.Add(this);

        void OnDisable()
        {
            enabledSystems.Remove(this);
            pressed = null;
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

        /// <summary>Whether a UI graphic is under the pointer (a touch's index, else the mouse); false while inactive.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            if (!IsActive())
            {
                return false;
            }
            // This stub reads pointerId as an index into Input's touches; Unity treats it as a
            // touch's finger id, and negative ids as mouse buttons.
            var position = pointerId >= 0 && pointerId < Input.touchCount ? Input.GetTouch(pointerId).position : (Vector2)Input.mousePosition;
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = position }, results);
            return results.Count > 0;
        }

        /// <summary>Active, enabled raycast-target graphics holding the position, in enabled canvases and under
        /// CanvasGroups that block raycasts; topmost first (higher canvas sortingOrder, then later created).</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<(Graphic graphic, int order, int index)>();
            var graphics = FindObjectsOfType<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var graphic = graphics[i];
                if (!graphic.enabled || !graphic.raycastTarget || !graphic.Holds(eventData.position)
                    || !CanvasGroup.All(graphic.transform, g => g.blocksRaycasts))
                {
                    continue;
                }
                Canvas canvas = null;
                for (var t = graphic.transform; t != null && canvas == null; t = t.parent)
                {
                    canvas = t.GetComponent<Canvas>();
                }
                if (canvas == null || canvas.enabled)
                {
                    hits.Add((graphic, canvas == null ? 0 : canvas.sortingOrder, i));
                }
            }
            foreach (var hit in hits.OrderByDescending(h => h.order).ThenByDescending(h => h.index))
            {
                raycastResults.Add(new RaycastResult { gameObject = hit.graphic.gameObject });
            }
        }

        /// <summary>Mouse button 0: a click reaches the handlers of the object pressed and released on.</summary>
        void Update()
        {
            if (current != this)
            {
                return;
            }
            // Only the left mouse button makes clicks in this stub; Unity's input module also
            // turns touches into clicks.
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                pressed = ClickTarget(out _);
            }
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                var target = ClickTarget(out var handlers);
                if (target != null && target == pressed)
                {
                    var eventData = new PointerEventData(this) { position = Input.mousePosition };
                    foreach (var handler in handlers)
                    {
                        handler.OnPointerClick(eventData);
                    }
                }
                pressed = null;
            }
        }

        /// <summary>The nearest object from the topmost hit up its parents with enabled click handlers, and those handlers.</summary>
        GameObject ClickTarget(out List<IPointerClickHandler> handlers)
        {
            handlers = new List<IPointerClickHandler>();
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            if (results.Count == 0)
            {
                return null;
            }
            for (var t = results[0].gameObject.transform; t != null; t = t.parent)
            {
                foreach (var behaviour in t.GetComponents<MonoBehaviour>())
                {
                    if (behaviour.enabled && behaviour is IPointerClickHandler handler)
                    {
                        handlers.Add(handler);
                    }
                }
                if (handlers.Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
