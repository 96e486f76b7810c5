/*
 * Plays the serialized button clip on the AudioSource that RequireComponent keeps beside it,
 * cached in Awake.
 */
using Elronex.Core.Helpers;
using UnityEngine;

/// <summary>
/// Plays the interface sounds.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : Singleton<SoundManager>
{
    [SerializeField] private AudioClip buttonClip;

    private AudioSource audioSource;

    protected override void Awake()
    {
        base.Awake();
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayButton()
    {
        // PlayOneShot lets quick repeated presses overlap without cutting each other off.
        audioSource.PlayOneShot(buttonClip);
    }
}
