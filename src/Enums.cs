/// <summary>
/// Direction and difficulty choices; code elsewhere casts the numbers 0 to 3 into e_Difficulty, so
/// the difficulty order matters.
/// </summary>
public enum e_Direction
{
    Up,
    Right,
    Down,
    Left,
}

public enum e_Difficulty
{
    Easy,
    Medium,
    Hard,
    Expert
}
