/*
 * Moves a UI element with the pointer and, when the drag ends, looks for an interactable DropArea
 * under the pointer. Init must supply the canvas before any drag, because OnDrag divides by that
 * canvas's scale factor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableComponent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private RectTransform _rectTransform;
    private Canvas _canvas;

    private void Awake()
    {
        _rectTransform = transform as RectTransform;
    }

    public void Init(Canvas gameCanvas)
    {
        _canvas = gameCanvas;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer delta is in screen pixels, but anchoredPosition is in canvas units, so the
        // delta is divided by the scale factor. With scaleFactor 2, a 10 pixel move shifts the
        // element 5 units.
        _rectTransform.anchoredPosition += (eventData.delta / _canvas.scaleFactor);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        foreach (RaycastResult raycastHit in list)
        {
            DropArea dropArea = raycastHit.gameObject.GetComponent<DropArea>();
            if (dropArea != null && dropArea.IsInteractable())
            {
                return;
            }
        }
    }

    public void SetToPosition(Vector2 rectTransformPosition)
    {
        _rectTransform.anchoredPosition = rectTransformPosition;
    }
}
