/*
 * Read-only settings asset, created from the editor's asset menu and filled in the inspector, that
 * exposes grid dimensions, cell size, a multiplier, a score bonus and one option each for three
 * games through getter properties; nothing in the class writes the fields at run time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GridSize", menuName = "GridSize")]
public class DifficultyDataSo : ScriptableObject
{
    [SerializeField] private int _gridSizeX;
    [SerializeField] private int _gridSizeY;
    [SerializeField] private float _cellSize;
    [SerializeField] private float _difficultyMultiplier;
    [SerializeField] private int _scoreBonus;

    [Header("Game1"),SerializeField] private float _finishImageScale;

    [Header("Game2"), SerializeField] private int _countStartMoves;

    [Header("Game3"), SerializeField] private bool _rotate;
    
    public int GridSizeX => _gridSizeX;
    public int GridSizeY => _gridSizeY;
    public float CellSize => _cellSize;
    public float FinishImageScale => _finishImageScale;
    public int CountStartMoves => _countStartMoves;
    
    public float DifficultyMultiplier => _difficultyMultiplier;
    public int ScoreBonus => _scoreBonus;

    public bool Rotate => _rotate;
}
