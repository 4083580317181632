/*
 * Plays music through one AudioSource. PlayTitle starts the title clip only if nothing is playing.
 * StartPlaying switches to a random track from myMusic with a fade-in, and StopPlaying plays the
 * last 3.7 seconds of the title clip once, without looping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController musicController;


    [SerializeField] private AudioClip[] myMusic;
    [SerializeField] private AudioSource myAudioSource;
    [SerializeField] private GameObject myGameObject;

    [SerializeField] private AudioClip titleClip;
    private void Awake()
    {
        musicController = this;
    }

    public void PlayTitle()
    {
        if(myAudioSource.isPlaying)
        {
            return;
        }
        else
        {
            myAudioSource.clip = titleClip;
            myAudioSource.Play();
        }
    }

    public void StartPlaying()
    {
        // A running track is left alone; only silence or the title clip gets replaced.
        if (myAudioSource.isPlaying && myAudioSource.clip != titleClip)
        {
            return;
        }

        int clipIndex = Random.Range(0, myMusic.Length);
        myAudioSource.clip = myMusic[clipIndex];
        // Playback starts at the clip's beginning.
        myAudioSource.time = 0;
        StartCoroutine("RaiseVolume");
        myAudioSource.Play();
    }

    public void StopPlaying()
    {
        if(!myAudioSource.isPlaying)
        {
            return;
        }

        myAudioSource.clip = titleClip;
        myAudioSource.time = myAudioSource.clip.length - 3.7f;
        myAudioSource.loop = false;
        myAudioSource.Play();
    }

    /// <summary>
    /// Fades from 0 back up to the volume that was set before the call, moving 10% of the remaining
    /// gap each frame. It stops within 0.01 and then snaps to the target. A volume of 0 has nothing
    /// to fade.
    /// </summary>
    IEnumerator RaiseVolume()
    {
        if (myAudioSource.volume == 0)
        {
            yield break;
        }
        var targVol = myAudioSource.volume;
        myAudioSource.volume = 0;
        while (myAudioSource.volume < targVol - 0.01f)
        {
            myAudioSource.volume = Mathf.Lerp(myAudioSource.volume, targVol, 0.1f);
            yield return null;
        }
        myAudioSource.volume = targVol;
    }


}
