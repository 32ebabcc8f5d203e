// Stand-in for Unity's animation: legacy Animation with its AnimationStates and AnimationClips, Animator
// with its parameters and RuntimeAnimatorController, AnimationCurve. Nothing moves on screen; a clip
// that is played runs on game time and finishes after its length (unless it loops).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get { return m_events.ToArray(); } }
        public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
    }

    /// <summary>A call that a clip makes, at its time, to the method of that name on its object's scripts.</summary>
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public sealed class AnimationState
    {
        readonly Animation m_owner;
        float m_startTime;
        float m_pausedAt;
        internal bool m_playing;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float length { get { return clip.length; } }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get { return m_playing; } set { if (value) Start(); else Stop(); } }

        bool Endless
        {
            get
            {
                WrapMode w = wrapMode == WrapMode.Default ? m_owner.wrapMode : wrapMode;
                return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
            }
        }

        /// <summary>Time into the clip, on game time since it was played.</summary>
        public float time
        {
            get { return m_playing ? (Time.time - m_startTime) * speed : m_pausedAt; }
            set { m_pausedAt = value; m_startTime = Time.time - (speed != 0f ? value / speed : 0f); }
        }

        internal void Start() { m_playing = true; m_startTime = Time.time - (speed != 0f ? m_pausedAt / speed : 0f); }
        internal void Stop() { m_playing = false; m_pausedAt = 0f; }

        // Playing until its time runs past its length (backwards: below zero), unless it wraps forever.
        internal bool Playing
        {
            get
            {
                if (!m_playing) return false;
                if (Endless) return true;
                float t = time;
                bool over = speed >= 0f ? t >= length : t <= 0f;
                if (over) { m_playing = false; m_pausedAt = 0f; }
                return m_playing;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;

        public WrapMode wrapMode { get; set; }

        /// <summary>The default clip. On an object that stands for unwritten content, the content's own.</summary>
        public AnimationClip clip
        {
            get
            {
                if (m_clip == null && gameObject != null && gameObject.m_blank) m_clip = GetState(gameObject.name).clip;
                return m_clip;
            }
            set { m_clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); }
        }

        // On an object that stands for unwritten content, a named clip is the content's own clip. A copy made
        // by Instantiate has its default clip.
        AnimationState GetState(string name)
        {
            AnimationState s = m_states.FirstOrDefault(x => x.name == name);
            if (s == null && m_clip != null && m_clip.name == name)
            {
                s = new AnimationState(this, m_clip, name);
                m_states.Add(s);
            }
            if (s == null && gameObject != null && gameObject.m_blank && !string.IsNullOrEmpty(name))
            {
                s = new AnimationState(this, new AnimationClip { name = name }, name);
                m_states.Add(s);
            }
            return s;
        }

        public AnimationState this[string name] { get { return GetState(name); } }
        public IEnumerator GetEnumerator() { return m_states.ToList().GetEnumerator(); }
        public AnimationClip GetClip(string name) { AnimationState s = GetState(name); return s != null ? s.clip : null; }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState(this, clip, newName));
        }

        public bool isPlaying { get { return m_states.Any(s => s.Playing); } }
        public bool IsPlaying(string name) { AnimationState s = m_states.FirstOrDefault(x => x.name == name); return s != null && s.Playing; }

        public bool Play() { return clip != null && Play(clip.name); }
        /// <summary>Plays the named clip from its start, stopping the others.</summary>
        public bool Play(string animation)
        {
            AnimationState s = GetState(animation);
            if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState other in m_states) if (other != s) other.Stop();
            s.Stop();
            s.Start();
            foreach (AnimationEvent evt in s.clip.events)
                foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
                {
                    EngineLoop.CancelInvoke(script, evt.functionName);
                    EngineLoop.AddInvoke(script, evt.functionName, s.speed != 0f ? evt.time / s.speed : 0f, 0f);
                }
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop() { foreach (AnimationState s in m_states) s.Stop(); }
        public void Stop(string name) { AnimationState s = m_states.FirstOrDefault(x => x.name == name); if (s != null) s.Stop(); }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimationInfo { public AnimationClip clip { get; set; } }

    /// <summary>Keeps the controller's parameters and the state last played; a trigger that names one of the
    /// view's clips plays it and is consumed, else it stays set until the next Play.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly HashSet<string> m_triggers = new HashSet<string>();
        string m_state = "";
        float m_stateEnd;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        // The clips' animation events, as a view's "animationEvents" give them by the bool parameter that plays the clip:
        // when that parameter turns on, the clip plays and, at its end, calls that method of the object's scripts.
        List<KeyValuePair<string, AnimationEvent>> m_events = new List<KeyValuePair<string, AnimationEvent>>();
        // Events under "" are the entry state's clip: it plays whenever the Animator comes on.
        internal void AddEvent(string parameter, AnimationEvent evt)
        {
            m_events.Add(new KeyValuePair<string, AnimationEvent>(parameter, evt));
            if (parameter.Length == 0 && isActiveAndEnabled) PlayEvents(parameter);
        }
        internal override void OnEnabled() { PlayEvents(""); }
        void PlayEvents(string parameter)
        {
            foreach (KeyValuePair<string, AnimationEvent> e in m_events.Where(e => e.Key == parameter))
            {
                string[] call = e.Value.functionName.Split('.');
                foreach (MonoBehaviour script in Receivers(call))
                    EngineLoop.AddInvoke(script, call[call.Length - 1], e.Value.time, 0f);
            }
        }
        // A bare method is called on the object's scripts; "Class.Method" on the script of that class on the
        // object or its nearest parent, as a view's onClick.
        IEnumerable<MonoBehaviour> Receivers(string[] call)
        {
            if (call.Length == 1) return GetComponents<MonoBehaviour>();
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.GetComponents(EngineLoop.FindType(call[0]))) return new[] { (MonoBehaviour)c };
            return new MonoBehaviour[0];
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            m_bools[name] = value;
            if (!value || was) return;
            PlayEvents(name);
        }
        public bool GetBool(string name) { return (m_bools.TryGetValue(name, out bool v) && v) || m_triggers.Contains(name); }
        public void SetInteger(string name, int value) { m_ints[name] = value; }
        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public void SetTrigger(string name)
        {
            if (!m_events.Any(e => e.Key == name)) { m_triggers.Add(name); return; }
            // The transition that the trigger starts consumes it; at its clip's end the machine goes back to its entry state.
            m_state = name;
            m_stateEnd = Time.time + new AnimationClip().length;
            PlayEvents(name);
        }

        /// <summary>The clip that the current state plays: none in the entry state.</summary>
        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
        {
            if (m_stateEnd > 0f && Time.time >= m_stateEnd) { m_state = ""; m_stateEnd = 0f; }
            return m_state.Length == 0 ? new AnimationInfo[0] : new[] { new AnimationInfo { clip = new AnimationClip { name = m_state } } };
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName ?? "";
            m_stateEnd = 0f;
            m_triggers.Clear();
        }
    }

    /// <summary>Keys sorted by time; Evaluate interpolates linearly between them and holds the ends.</summary>
    [System.Serializable]
    public sealed class AnimationCurve
    {
        struct Keyframe { public float time, value; }
        readonly List<Keyframe> m_keys = new List<Keyframe>();

        /// <summary>Adds a key and gives its index, or -1 where a key at that time exists.</summary>
        public int AddKey(float time, float value)
        {
            var key = new Keyframe { time = time, value = value };
            if (m_keys.Any(k => k.time == key.time)) return -1;
            int i = 0;
            while (i < m_keys.Count && m_keys[i].time < key.time) i++;
            m_keys.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            if (m_keys.Count == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            for (int i = 1; i < m_keys.Count; i++)
            {
                Keyframe a = m_keys[i - 1], b = m_keys[i];
                if (time <= b.time) return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
            }
            return m_keys[m_keys.Count - 1].value;
        }
    }
}
