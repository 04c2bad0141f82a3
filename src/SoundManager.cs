/*
 * Plays a looping playlist of music clips plus optional sound effects; one toggle, saved in
 * PlayerPrefs under MusicOn, mutes both sources.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    [SerializeField] private AudioSource _musicSource;
    [SerializeField] private AudioSource _effectSource;
    [SerializeField] private Toggle _musicToggle;
    [SerializeField] private AudioClip[] _musicClip;

    private bool _musicOn;
    private int _musicIndex = 0;

    private void Awake()
    {
        _musicIndex = 0;
        // Music defaults to on when the key has never been saved.
        _musicOn = PlayerPrefs.GetInt("MusicOn", 1) == 1;
        _musicToggle.isOn = _musicOn;
        Debug.Log(_musicToggle.isOn);
        StartCoroutine(PlayMusicCo());
    }

    public void OnSoundToggleChanged(bool isOn)
    {
        _musicOn = isOn;
        PlayerPrefs.SetInt("MusicOn", _musicOn ? 1 : 0);
        // Muting sets the volumes to zero instead of stopping playback, so the playlist coroutine
        // keeps advancing through clips.
        if (_musicOn)
        {
            _musicSource.volume = 1;
            _effectSource.volume = 1;
            return;
        }

        _musicSource.volume = 0;
        _effectSource.volume = 0;
    }

    private IEnumerator PlayMusicCo()
    {
        while (true)
        {
            // The index is read and then incremented, and it wraps after the wait; with three
            // clips it plays 0, 1, 2 and then resets to 0. An empty array throws here.
            _musicSource.clip = _musicClip[_musicIndex++];
            _musicSource.Play();
            yield return new WaitForSeconds(_musicSource.clip.length);
            if(_musicIndex >= _musicClip.Length) _musicIndex = 0;
        }
    }

    public void PlayEffect(AudioClip clip)
    {
        if (!_musicOn)
        {
            return;
        }
            
        _effectSource.PlayOneShot(clip);
    }
}
