// Stand-in for the Unity engine's event system: the selection and raycasts against what is on
// screen. The host sends the pointer events. Not the engine.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void Awake()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        /// <summary>
        /// Every object drawn under the pointer, topmost first.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var drawn in Drawn().Reverse())
            {
                if (((RectTransform)drawn.transform).ScreenRect.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = drawn });
            }
        }

        /// <summary>
        /// Active objects under enabled canvases with an enabled image or text, in drawing order:
        /// a higher sortingOrder of the nearest canvas draws later, then hierarchy order.
        /// </summary>
        internal static IEnumerable<GameObject> Drawn()
        {
            var drawn = new List<(int order, GameObject gameObject)>();
            foreach (var root in GameObject.roots.ToArray())
                Collect(root, null, drawn);
            return drawn.OrderBy(entry => entry.order).Select(entry => entry.gameObject).ToList();
        }

        private static void Collect(GameObject gameObject, Canvas canvas, List<(int, GameObject)> drawn)
        {
            if (!gameObject.activeSelf)
                return;
            var own = gameObject.GetComponent<Canvas>();
            if (own != null)
            {
                if (!own.enabled)
                    return;
                canvas = own;
            }
            if (canvas != null && gameObject.components.Any(c => c is Image { enabled: true } or TMP_Text { enabled: true }))
                drawn.Add((canvas.sortingOrder, gameObject));
            foreach (Transform child in gameObject.transform)
                Collect(child.gameObject, canvas, drawn);
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
