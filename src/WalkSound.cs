/*
 * Plays a random footstep clip at a pitch between 0.9 and 1.1 each time PlaySound is called; the
 * integer Range excludes its maximum, so every clip index is reachable.
 */
using UnityEngine;

public class WalkSound : MonoBehaviour
{
    [SerializeField] private AudioSource myAudioSource;
    [SerializeField] private AudioClip[] footSounds;

    void Start()
    {
        myAudioSource.clip = footSounds[0];
    }

    public void PlaySound()
    {
        myAudioSource.clip = footSounds[Random.Range(0, footSounds.Length)];
        myAudioSource.pitch = Random.Range(.9f, 1.1f);
        myAudioSource.Play();
    }
}
