/*
 * Fills the score screen from the PlayerPrefs keys that SaveManager writes, showing each game's
 * best per difficulty and the stored total.
 */
using TMPro;
using UnityEngine;

public class YourScores : MonoBehaviour
{
    [SerializeField] private TMP_Text _totalText;
    [SerializeField] private TMP_Text[] _game1Texts;
    [SerializeField] private TMP_Text[] _game2Texts;
    [SerializeField] private TMP_Text[] _game3Texts;

    public void SetupScores()
    {
        // Index i is both the cast difficulty and the text slot, so each array needs four entries
        // ordered Easy to Expert.
        for (int i = 0; i < 4; i++)
        {
            e_Difficulty diff = (e_Difficulty)i;
            int game1Score = PlayerPrefs.GetInt($"ScoreGame_1_{diff}",0);
            int game2Score = PlayerPrefs.GetInt($"ScoreGame_2_{diff}",0);
            int game3Score = PlayerPrefs.GetInt($"ScoreGame_3_{diff}",0);

            _game1Texts[i].text = game1Score.ToString();
            _game2Texts[i].text = game2Score.ToString();
            _game3Texts[i].text = game3Score.ToString();
        }
        
        var total = PlayerPrefs.GetInt("GameTotalScore", 0);
        _totalText.text = total.ToString();
    }
}
