/*
 * Streams the video at path into a RawImage on the object tagged "Canvas", with sound through an
 * AudioSource on this object. Start and OnEnable each call PlayVideo, which adds both players
 * once, sets the URL and prepares the video. The prepareCompleted handler then starts
 * PlayingVideo, which restarts the video each time it stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
public class VideoPlayerFunction : MonoBehaviour
{
    public string path;

    VideoPlayer videoPlayer;
    VideoSource videoSource;

    AudioSource audioSource;

    void Start()
    {
        Application.runInBackground = true;
        PlayVideo();
    }

    private void OnEnable()
    {
        Application.runInBackground = true;
        PlayVideo();
    }

    void PlayVideo()
    {
        if (videoPlayer == null)
            videoPlayer = gameObject.AddComponent<VideoPlayer>();

        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();

        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;

        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);

        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = path;

        // Removing before adding keeps exactly one Prepared subscription across repeated calls.
        videoPlayer.prepareCompleted -= Prepared;
        videoPlayer.prepareCompleted += Prepared;

        videoPlayer.Prepare();
        
    }

    void Prepared(VideoPlayer vPlayer)
    {
        Debug.Log("Done Preparing Video");

        StartCoroutine(PlayingVideo());
    }

    IEnumerator PlayingVideo()
    {
        // Needs a "Canvas"-tagged object with a child named RawImage; the video texture is
        // assigned to it once.
        RawImage rawImage = GameObject.FindGameObjectWithTag("Canvas").transform.Find("RawImage").gameObject.GetComponent<RawImage>();
        rawImage.enabled = true;
        rawImage.texture = videoPlayer.texture;

        while (true)
        {
            videoPlayer.Play();
            audioSource.Play();

            Debug.Log("Playing Video");

            // Polls every frame; when playback ends, the outer loop plays the video again on the
            // next frame.
            while (videoPlayer.isPlaying)
            {
                Debug.LogWarning("Video Time: " + Mathf.FloorToInt((float)videoPlayer.time));
                yield return null;
            }

            Debug.Log("Done Playing Video");
            yield return null;
        }
    }
}
