/*
 * Keeps best scores per game and difficulty in PlayerPrefs and syncs a top list with a web
 * leaderboard through HTTP GET requests. Awake publishes the instance through the static Instance
 * field, and Start begins downloading the list; the download coroutine parses the piped reply into
 * _highscoreList. IsNewScore stores a higher score and then rebuilds the GameTotalScore key, which
 * IsNewLeaderBoardScore compares with the downloaded list. Uploads only log success or failure and
 * change no local state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance;

    private const string privateCode = "YOUR_PRIVATE_LEADERBOARD_CODE";
    private const string publicCode = "YOUR_PUBLIC_LEADERBOARD_CODE";
    private const string webURL = "http://dreamlo.com/lb/";

    /// <summary>
    /// Stays null until a download succeeds, and each successful parse replaces the whole array.
    /// </summary>
    public HighscoreDataEntry[] _highscoreList;

    private Scene _currentScene;

    public HighscoreDataEntry[] HighscoreList
    {
        get { return _highscoreList; }
    }

    private void Awake()
    {
        Instance = this;
        _currentScene = SceneManager.GetActiveScene();
    }

    private void Start()
    {
        DownloadHighscores();
    }

    public void AddNewHighscore(string username, int score)
    {
        StartCoroutine(UploadNewHighscore(username, score));
    }

    private IEnumerator UploadNewHighscore(string userName, int score)
    {
        // The name is URL-escaped because it becomes a path segment; the score is appended as its
        // decimal text.
        string uploadURL = webURL + privateCode + "/add/" + UnityWebRequest.EscapeURL(userName) + "/" + score;
        using (UnityWebRequest www = UnityWebRequest.Get(uploadURL))
        {
            yield return www.SendWebRequest();

            // An empty error string is the only success check; the response body is not read.
            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Uploaded");
            }
            else
            {
                Debug.Log("Error uploading " + www.error);
            }
        }
    }

    public void DownloadHighscores()
    {
        StartCoroutine(DownloadHighscoresFromDatabase());
    }

    public IEnumerator DownloadHighscoresFromDatabase()
    {
        using UnityWebRequest www = UnityWebRequest.Get(webURL + publicCode + "/pipe/");
        yield return www.SendWebRequest();

        if (string.IsNullOrEmpty(www.error))
        {
            FormatHighscores(www.downloadHandler.text);
        }
        else
        {
            Debug.Log("Error downloading " + www.error);
        }
    }

    /// <summary>
    /// Each nonempty line is split on '|' and its first two fields are taken as name and score, so
    /// "abc|120|..." becomes ("abc", 120); a line without a second field or with a non-numeric
    /// score throws, leaving the array partly filled with default entries.
    /// </summary>
    private void FormatHighscores(string textStream)
    {
        string[] entries = textStream.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        _highscoreList = new HighscoreDataEntry[entries.Length];

        for (int i = 0; i < entries.Length; i++)
        {
            string[] entryInfo = entries[i].Split(new char[] { '|' });
            string username = entryInfo[0];
            int score = int.Parse(entryInfo[1]);
            _highscoreList[i] = new HighscoreDataEntry(username, score);
        }
    }

    /// <summary>
    /// Games 1 to 3 are stored here; any other number returns false without saving, and ties with
    /// the stored best do not count as new.
    /// </summary>
    public bool IsNewScore(int gameNr, int score, e_Difficulty difficulty)
    {
        if (gameNr == 1)
        {
            if (score > PlayerPrefs.GetInt($"ScoreGame_1_{difficulty}", 0))
            {
                PlayerPrefs.SetInt($"ScoreGame_1_{difficulty}", score);
                CalculateNewTotal();
                return true;
            }
        }
        else if (gameNr == 2)
        {
            if (score > PlayerPrefs.GetInt($"ScoreGame_2_{difficulty}", 0))
            {
                PlayerPrefs.SetInt($"ScoreGame_2_{difficulty}", score);
                CalculateNewTotal();
                return true;
            }
        }
        else if (gameNr == 3)
        {
            if (score > PlayerPrefs.GetInt($"ScoreGame_3_{difficulty}", 0))
            {
                PlayerPrefs.SetInt($"ScoreGame_3_{difficulty}", score);
                CalculateNewTotal();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sums the stored bests of games 1 and 2 over all four difficulties, cast from 0 to 3, and
    /// overwrites GameTotalScore; missing keys count as 0.
    /// </summary>
    private void CalculateNewTotal()
    {
        int total = 0;
        for (int i = 0; i < 4; i++)
        {
            e_Difficulty diff = (e_Difficulty)i;
            int game1Score = PlayerPrefs.GetInt($"ScoreGame_1_{diff}",0);
            int game2Score = PlayerPrefs.GetInt($"ScoreGame_2_{diff}",0);
                
            total += game1Score + game2Score;
        }

        PlayerPrefs.SetInt("GameTotalScore",total);
    }

    public bool IsNewLeaderBoardScore()
    {
        // With no list yet, or with fewer than ten entries, any total qualifies.
        if (_highscoreList == null || _highscoreList.Length < 10)
        {
            return true;
        }
        else
        {
            int total = PlayerPrefs.GetInt("GameTotalScore", 0);
            // Index 9 is the tenth downloaded entry; a total equal to its score does not qualify.
            if (_highscoreList[9].Score < total)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

public struct HighscoreDataEntry
{
    public string Username;
    public int Score;

    public HighscoreDataEntry(string username, int score)
    {
        this.Username = username;
        this.Score = score;
    }
}
