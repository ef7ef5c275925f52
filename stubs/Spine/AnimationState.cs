// Stand-in for the Spine runtime's animation state: animations have no keys, only a duration and named events at set times, and play on the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Spine
{
    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() { return Name; }
    }

    public class Event
    {
        public Event(float time, EventData data) { Time = time; Data = data; }
        public EventData Data { get; }
        public float Time { get; }
        public override string ToString() { return Data.Name; }
    }

    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
        /// <summary>The events the animation fires, by time.</summary>
        public List<Event> Events { get; } = new List<Event>();
    }

    /// <summary>
    /// The animations of a skeleton. Each is given by a line "name duration [event@time ...]", e.g. "animation 2 sound_1@0.5 end@1.8";
    /// the line "* duration" sets the duration of every animation not named (DefaultDuration, 1 second unless set).
    /// </summary>
    public class SkeletonData
    {
        public static float DefaultDuration = 1f;

        readonly Dictionary<string, Animation> m_animations = new Dictionary<string, Animation>();
        float m_defaultDuration = DefaultDuration;

        public void Define(string line)
        {
            string[] parts = (line ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || parts[0].StartsWith("#")) return;
            float duration = float.Parse(parts[1], CultureInfo.InvariantCulture);
            if (parts[0] == "*") { m_defaultDuration = duration; return; }
            Animation animation = new Animation(parts[0], duration);
            for (int i = 2; i < parts.Length; i++)
            {
                int at = parts[i].LastIndexOf('@');
                float time = at < 0 ? 0f : float.Parse(parts[i].Substring(at + 1), CultureInfo.InvariantCulture);
                animation.Events.Add(new Event(time, new EventData(at < 0 ? parts[i] : parts[i].Substring(0, at))));
            }
            animation.Events.Sort((a, b) => a.Time.CompareTo(b.Time));
            m_animations[animation.Name] = animation;
        }

        /// <summary>The named animation; a name that was not defined is an animation of the default duration with no events.</summary>
        public Animation FindAnimation(string name)
        {
            Animation animation;
            if (!m_animations.TryGetValue(name ?? string.Empty, out animation))
                m_animations[name ?? string.Empty] = animation = new Animation(name ?? string.Empty, m_defaultDuration);
            return animation;
        }
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data) { Data = data; }
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public void SetSkin(string skinName) { Skin = string.IsNullOrEmpty(skinName) ? null : new Skin(skinName); }
    }

    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, Animation animation, bool loop) { TrackIndex = trackIndex; Animation = animation; Loop = loop; }
        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        /// <summary>For the playing entry: seconds still to wait before it runs; for a queued one: the previous entry's track time at which it starts.</summary>
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public TrackEntry Next { get; internal set; }
        public override string ToString() { return Animation.Name; }
    }

    /// <summary>
    /// Plays animations on tracks. Event fires at each event time,
    /// Complete when the animation reaches its end (each loop for a looping one). A queued entry begins when the one before it completes (plus its delay).
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        readonly SkeletonData m_data;
        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data) { m_data = data ?? new SkeletonData(); }

        public float TimeScale { get; set; } = 1f;

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex >= 0 && trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
            TrackEntry old = m_tracks[trackIndex];
            TrackEntry entry = new TrackEntry(trackIndex, m_data.FindAnimation(animationName), loop);
            m_tracks[trackIndex] = entry;
            if (old != null) old.Next = null;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = Math.Max(0f, delay);
                return first;
            }
            while (last.Next != null) last = last.Next;
            TrackEntry entry = new TrackEntry(trackIndex, m_data.FindAnimation(animationName), loop);
            if (delay <= 0f)
            {
                float duration = last.Animation.Duration;
                if (last.Loop && duration > 0f) delay += duration * (1 + (int)(last.TrackTime / duration));
                else delay += Math.Max(duration, last.TrackTime);
            }
            entry.Delay = delay;
            last.Next = entry;
            return entry;
        }

        /// <summary>Advances every track by delta seconds (SkeletonAnimation calls it each frame with Time.deltaTime).</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < m_tracks.Count; i++)
            {
                TrackEntry entry = m_tracks[i];
                if (entry == null) continue;
                float d = delta * entry.TimeScale;
                if (entry.Delay > 0f)
                {
                    entry.Delay -= d;
                    if (entry.Delay > 0f) continue;
                    d = -entry.Delay;
                    entry.Delay = 0f;
                }
                Advance(i, entry, d);
            }
        }

        void Advance(int track, TrackEntry entry, float d)
        {
            while (entry != null && m_tracks[track] == entry)
            {
                float t0 = entry.TrackTime, t1 = t0 + d;
                TrackEntry next = entry.Next;
                if (next != null && t1 >= next.Delay) t1 = Math.Max(t0, next.Delay);
                entry.TrackTime = t1;
                Fire(track, entry, t0, t1);
                if (next == null || m_tracks[track] != entry || entry.Next != next || t1 < next.Delay) return;
                d = t0 + d - t1;
                m_tracks[track] = next;
                entry.Next = null;
                next.Delay = 0f;
                entry = next;
            }
        }

        // Fires the events and completions that fall in (t0, t1] of the entry's own time (an event at 0 fires on the first step).
        void Fire(int track, TrackEntry entry, float t0, float t1)
        {
            float duration = entry.Animation.Duration;
            int lastCycle = entry.Loop && duration > 0f ? (int)Math.Floor(t1 / duration) : 0;
            for (int cycle = entry.Loop && duration > 0f ? (int)Math.Floor(t0 / duration) : 0; cycle <= lastCycle; cycle++)
            {
                float offset = cycle * duration;
                foreach (Event e in entry.Animation.Events.ToArray())
                {
                    float at = offset + Math.Min(e.Time, duration);
                    if ((at > t0 || (at == 0f && t0 == 0f)) && at <= t1 && Event != null && m_tracks[track] == entry) Event(entry, e);
                }
                float end = offset + duration;
                bool completes = duration > 0f ? end > t0 && end <= t1 : t0 == 0f && t1 > 0f;
                if (completes && Complete != null && m_tracks[track] == entry) Complete(entry);
            }
        }
    }
}
