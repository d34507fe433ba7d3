/*
 * Builds a per-game playlist and feeds it to the AudioSource one clip per round. NewGame shuffles
 * the clips and trims the list to RoundNumber, Next moves the first clip into the source, and Play
 * and Stop control it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {

    public List<AudioClip> MusicList;
    public List<AudioClip> _gameMusicList = new List<AudioClip>();
    private AudioSource _audioSource;

	// Use this for initialization
	void Start () {
	    if (_audioSource == null)
	    {
            _audioSource = GetComponent(typeof (AudioSource)) as AudioSource;
	    }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void NewGame()
    {
        foreach (AudioClip clip in MusicList)
        {
            _gameMusicList.Add(clip);
        }

        Utility.Shuffle<AudioClip>(_gameMusicList);

        // With fewer clips than rounds, nothing is removed.
        while (_gameMusicList.Count > GlobalVar.Instance.RoundNumber)
        {
            int rand = Random.Range(0, _gameMusicList.Count);

            _gameMusicList.RemoveAt(rand);
        }

        // Fetched here as well because Game.Start can call NewGame before this Start has run.
        if (_audioSource == null)
        {
            _audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
        }
    }

    public void Play()
    {
        _audioSource.Play();
    }

    public void Stop()
    {
        _audioSource.Stop();
    }

    public void Next()
    {
        // Once the list is empty, the source keeps its current clip, so Play repeats it.
        if (_gameMusicList.Count > 0)
        {
            _audioSource.clip = _gameMusicList[0];
            _gameMusicList.RemoveAt(0);
        }
    }
}
