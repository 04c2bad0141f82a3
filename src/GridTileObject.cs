/*
 * Highlights a grid tile on hover: the border shows when the pointer enters an interactable tile
 * whose image is visible, and it hides on exit. Tiles start non-interactable until
 * StartInteraction is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GridTileObject : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    protected Image _image;

    [SerializeField]
    private Image _border;

    protected RectTransform _transform;
    protected bool _interactable;

    protected virtual void Awake()
    {
        _transform = transform as RectTransform;
        _interactable = false;
        _border.enabled = false;
    }

    public void SetSprite(Sprite sprite)
    {
        _image.sprite = sprite;
    }

    public void StartInteraction()
    {
        _interactable = true;
    }

    public void StopInteraction()
    {
        _interactable = false;
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if (!_interactable)
            return;
        if (_image.enabled)
        {
            Utilities.SetSelectedGameObject(gameObject);
            _border.enabled = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // There is no interactable check here, so a border shown before StopInteraction still
        // clears when the pointer leaves.
        _border.enabled = false;
    }
}
