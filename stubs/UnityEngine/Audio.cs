// Stand-in for Unity's AudioSource: keeps its clip and settings, and a played clip runs on game time and
// finishes after its length (unless it loops). No sound is made.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        // What is playing is not part of the settings that Instantiate copies.
        [System.NonSerialized] float m_startTime;
        [System.NonSerialized] float m_pausedAt;
        [System.NonSerialized] bool m_playing, m_paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;

        float Length { get { return clip != null ? clip.length : 0f; } }

        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_paused) return false;
                if (!loop && Time.time - m_startTime >= Length) m_playing = false;
                return m_playing;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            m_playing = true;
            m_paused = false;
            m_startTime = Time.time;
        }
        public void Stop() { m_playing = false; m_paused = false; }
        public void Pause()
        {
            if (!isPlaying) return;
            m_pausedAt = Time.time - m_startTime;
            m_paused = true;
        }
        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { if (oneShot != null) PlayClipAtPoint(oneShot, transform.position, volume * volumeScale); }

        internal override void OnDisabled() { Stop(); }

        /// <summary>Plays a clip on a new object that destroys itself once the clip has finished.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }
    }

}
