/*
 * Shows one leaderboard row. SetEntry writes the name, the score and the rank, where index 3 shows
 * as "3.", and SetEmpty blanks all three texts.
 */
using UnityEngine;
using TMPro;

public class LeaderBoardEntry : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _nameText;

    [SerializeField]
    private TMP_Text _scoreText;

    [SerializeField]
    private TMP_Text _nrText;

    public void SetEntry(HighscoreDataEntry entry, int index)
    {
        _nameText.text = entry.Username;
        _scoreText.text = entry.Score.ToString();
        _nrText.text = string.Format("{0}.", index);
    }

    public void SetEmpty()
    {
        _nameText.text = "";
        _scoreText.text = "";
        _nrText.text = "";
    }
}
