/*
 * Keeps one persistent instance that loads every AudioClip from the Resources folder Audio into a
 * dictionary keyed by clip name, and plays a clip by name at the main camera's position; later
 * copies destroy themselves before loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public static AudioPlayer instance;

    Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        LoadAudioClips();
    }

    void LoadAudioClips()
    {
        AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio");
        foreach (var clip in clips)
        {
            // Add throws if two clips share the same name.
            audioClips.Add(clip.name, clip);
        }
    }

    public void PlaySound(string soundName)
    {
        if (audioClips.ContainsKey(soundName))
        {
            AudioSource.PlayClipAtPoint(audioClips[soundName], Camera.main.transform.position);
        }
        else
        {
            Debug.LogWarning("Audio clip " + soundName + " not found.");
        }
    }
}
