/*
 * A base drop target whose defaults accept any tile, report themselves interactable and allow
 * dropping. Subclasses override CanDrop and Drop to add their own rules and placement.
 */
using UnityEngine;

public class DropArea : MonoBehaviour
{
    protected RectTransform _rectTransform;

    private void Awake()
    {
        _rectTransform = transform as RectTransform;
    }

    public virtual bool Accepts(GridTileObject_3 draggable)
    {
        return true;
    }

    public virtual void Drop(GridTileObject_3 draggable)
    {
    }

    public bool IsInteractable()
    {
        return true;
    }

    // can be implemented to deactivate next to filled field
    public virtual bool CanDrop()
    {
        return true;
    }
}
