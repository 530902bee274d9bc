// Stand-in for Unity, not the engine: camera, animator, sound, cursor, textures and timelines. Nothing is rendered
// or heard: sounds, the cursor and timelines print lines (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        // There are no transitions to use a trigger up, so it stays set.
        public void SetTrigger(string name) => bools[name] = true;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        double playingUntil = -1;

        public bool isPlaying => Time.now < playingUntil;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("[sound] " + clip.name);
            // The finish time uses the clip length as is and volumeScale goes unused; in Unity,
            // pitch changes playback speed, so a clip at pitch 2 ends in half its length.
            playingUntil = Math.Max(playingUntil, Time.now + clip.length);
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            // A null texture throws here, whereas Unity's SetCursor takes null to restore the
            // default cursor.
            Console.WriteLine("[cursor] " + texture.name);
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public class PlayableDirector : Behaviour
    {
        /// <summary>
        /// Settable here with a one-second default; in Unity, duration is read-only and comes from
        /// the playable asset.
        /// </summary>
        public double duration { get; set; } = 1.0;
        public double time { get; set; }
        public PlayState state { get; private set; }
        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            state = PlayState.Playing;
            Console.WriteLine("[timeline] " + name + " plays");
        }

        public void Stop()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            Console.WriteLine("[timeline] " + name + " stopped");
            stopped?.Invoke(this);
        }

        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}
