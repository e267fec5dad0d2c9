// Stand-in for the Unity engine: renderers, colliders, particles, audio, camera and scene loading.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// Stays playing until Stop, unlike Unity, where a non-looping source stops at the end of
        /// its clip.
        /// </summary>
        public bool isPlaying { get; private set; }

        // With no clip there is nothing to play.
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            // This stub never destroys the one-shot object; Unity removes it once the clip ends.
            GameObject oneShot = new GameObject("One shot audio");
            oneShot.transform.position = position;
            AudioSource source = oneShot.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Sprite : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation = true;

        // Called once a frame: loading climbs to 0.9, then the scene activates once allowed.
        internal void Advance()
        {
            progress = Math.Min(0.9f, progress + 0.1f);
            if (progress < 0.9f || !allowSceneActivation) return;
            EngineLoop.loads.Remove(this);
            SceneManager.LoadScene(sceneName);
            progress = 1f;
            isDone = true;
        }
    }
}
