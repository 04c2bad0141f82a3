/*
 * A tile of the rotation puzzle. It tracks which way it faces in 90-degree steps, starting Up and
 * turned a random number of times. A click turns it only while interaction is on. Every turn or
 * forced reset raises OnTileRotated for the game manager.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class GridTileObject_1 : GridTileObject, IPointerClickHandler
{
    [SerializeField] private e_Direction _direction;
    public event Action OnTileRotated;

    public void InitTile(int x, int y)
    {
        gameObject.name = $"Tile_{x}_{y}";
        _direction = e_Direction.Up;

        RotateTileRandom();
    }

    public void RotateToUp()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
        _direction = e_Direction.Up;
        OnTileRotated?.Invoke();
    }

    private void RotateTileRandom()
    {
        // Random.Range with ints excludes 4, so a tile gets 0 to 3 turns and may start already
        // facing up.
        var randomAmount = UnityEngine.Random.Range(0, 4);
        for (int i = 0; i < randomAmount; i++)
            RotateTile();
    }

    private void RotateTile()
    {
        transform.Rotate(0, 0, 90);
        SetNextDirection();
        OnTileRotated?.Invoke();
    }

    /// <summary>
    /// Cycles the enum one step per turn and wraps from Left back to Up. This assumes the values
    /// after Up follow the order of a turn, with Left last.
    /// </summary>
    private void SetNextDirection()
    {
        if (_direction == e_Direction.Left)
            _direction = e_Direction.Up;
        else
            _direction += 1;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_interactable)
            return;

        RotateTile();
    }

    public bool IsUpDirection()
    {
        return _direction == e_Direction.Up;
    }
}
