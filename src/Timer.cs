/*
 * Counts elapsed time upward in a coroutine and refreshes the text each frame as minutes, seconds
 * and hundredths.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    [SerializeField] private TMP_Text _timerText;
    private float _currentTime;

    private void Awake()
    {
        ResetTimer();
    }

    public void StartTimer()
    {
        // Stopping first keeps a single counting coroutine running; the count restarts from zero.
        StopAllCoroutines();
        StartCoroutine(TimerCountdown());
    }

    public string StopTimerAndGetRestTime()
    {
        StopAllCoroutines();
        return FormatTime(_currentTime);
    }

    private IEnumerator TimerCountdown()
    {
        _currentTime = 0;
        while (true)
        {
            _currentTime += Time.deltaTime;
            _timerText.text = FormatTime(_currentTime);
            yield return null;
        }
    }

    private static string FormatTime(float currentTime)
    {
        int intTime = Mathf.FloorToInt(currentTime);

        int minutes = Mathf.FloorToInt(intTime / 60f);
        int seconds = Mathf.FloorToInt(intTime % 60f);
        // For 75.5 seconds the minutes are 1 and the seconds 15, and the fraction 0.5 gives 500
        // thousandths, divided by 10 to 50, so the text is "01:15:50".
        var hundredths = Mathf.FloorToInt((currentTime - Mathf.Floor(currentTime)) * 1000)/10;
        return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, hundredths);
    }

    public float GetTime()
    {
        return _currentTime;
    }

    public void ResetTimer()
    {
        // _currentTime is not cleared here, so GetTime keeps returning the last value until
        // StartTimer runs.
        StopTimerAndGetRestTime();
        _timerText.text = FormatTime(0);
    }
}
