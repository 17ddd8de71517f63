/*
 * Plays click sounds loaded by name from Resources as one-shots on this object's AudioSource,
 * which Start fetches and sets to half volume.
 */
using UnityEngine;

public class AudioHandler : MonoBehaviour
{
    AudioSource _audioSource;

    private void Start()
    {
        _audioSource = this.gameObject.GetComponent<AudioSource>();
        _audioSource.volume = 0.5f;
    }

    public void ClickDown()
    {
        _audioSource.PlayOneShot(Resources.Load("ClickDown") as AudioClip);
    }

    public void ClickUp()
    {
        _audioSource.PlayOneShot(Resources.Load("ClickUp") as AudioClip);
    }
}
