/*
 * Drop target that centres a dropped tile's pivot and reparents it to this area at a random spot.
 */
using UnityEngine;

namespace DragAndDrop
{
    public class TilePlace : DropArea
    {
        public override void Drop(GridTileObject_3 draggable)
        {
            draggable.SetPivot(0.5f);
            draggable.SetParentAndPosition(_rectTransform, GetRandomPos(_rectTransform));
        }

        private Vector2 GetRandomPos(RectTransform area)
        {
            // Float Random.Range includes both bounds, so points on the far edges of the area can
            // occur.
            var xPosition = Random.Range(0, area.sizeDelta.x);
            var yPosition = Random.Range(0, area.sizeDelta.y);

            return new Vector2(xPosition, yPosition);
        }
    }
}
