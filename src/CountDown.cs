/*
 * Shows 3, 2 and 1 for one second each, then "Start!" for one more second, raises
 * OnCountDownFinished and hides the object again; Awake keeps it hidden until StartCountdown is
 * called.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class CountDown : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _countDownText;
    
    public event Action OnCountDownFinished;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void StartCountdown()
    {
        _countDownText.text = 3.ToString();
        // Activated before StartCoroutine, since Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        // A countdown still running from the game before would start this one early.
        StopAllCoroutines();
        StartCoroutine(Countdown());
    }

    private IEnumerator Countdown()
    {
        var delay = new WaitForSeconds(1f);
        
        for (var i = 3; i > 0; i--)
        {
            _countDownText.text = i.ToString();
            yield return delay;
        }

        _countDownText.text = "Start!";
        
        yield return delay;
        
        OnCountDownFinished?.Invoke();
        
        gameObject.SetActive(false);
    }
}
