// Stand-in for the Spine runtime (skeletal animation): Spine.AnimationState/TrackEntry/Animation and
// Spine.Unity.SkeletonGraphic. Nothing is drawn; the track bookkeeping and its events are real:
// SetAnimation fires Start at once; a non-looping entry fires Complete, End and Dispose on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public int TrackIndex { get; internal set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        internal int startFrame;
        internal bool ended;

        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;

        internal void Fire(AnimationState state, string evt)
        {
            AnimationState.TrackEntryDelegate own = null, all = null;
            switch (evt)
            {
                case "Start": own = Start; all = state.StartHandlers; break;
                case "Interrupt": own = Interrupt; all = state.InterruptHandlers; break;
                case "End": own = End; all = state.EndHandlers; break;
                case "Dispose": own = Dispose; all = state.DisposeHandlers; break;
                case "Complete": own = Complete; all = state.CompleteHandlers; break;
            }
            try { own?.Invoke(this); all?.Invoke(this); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        internal TrackEntryDelegate StartHandlers => Start;
        internal TrackEntryDelegate InterruptHandlers => Interrupt;
        internal TrackEntryDelegate EndHandlers => End;
        internal TrackEntryDelegate DisposeHandlers => Dispose;
        internal TrackEntryDelegate CompleteHandlers => Complete;

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();
        public float TimeScale { get; set; } = 1f;

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;

        /// <summary>Replaces the track's entry (the old one gets Interrupt, End, Dispose) and starts the new one.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (queued.TryGetValue(trackIndex, out var q)) q.Clear();
            var old = GetCurrent(trackIndex);
            if (old != null) { old.Fire(this, "Interrupt"); Finish(old); }
            var entry = new TrackEntry { Animation = new Animation(animationName, 0f), Loop = loop, TrackIndex = trackIndex };
            Begin(entry);
            return entry;
        }

        /// <summary>Queues an entry after the current one on the track (or starts it when the track is empty).</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { Animation = new Animation(animationName, 0f), Loop = loop, TrackIndex = trackIndex, Delay = delay };
            if (GetCurrent(trackIndex) == null) Begin(entry);
            else
            {
                if (!queued.TryGetValue(trackIndex, out var q)) queued[trackIndex] = q = new Queue<TrackEntry>();
                q.Enqueue(entry);
            }
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (queued.TryGetValue(trackIndex, out var q)) q.Clear();
            var e = GetCurrent(trackIndex);
            if (e != null) Finish(e);
        }

        public void ClearTracks()
        {
            foreach (var i in new List<int>(tracks.Keys)) ClearTrack(i);
        }

        void Begin(TrackEntry entry)
        {
            tracks[entry.TrackIndex] = entry;
            entry.startFrame = Time.frameCount;
            entry.Fire(this, "Start");
        }

        void Finish(TrackEntry entry)
        {
            if (entry.ended) return;
            entry.ended = true;
            if (GetCurrent(entry.TrackIndex) == entry) tracks.Remove(entry.TrackIndex);
            entry.Fire(this, "End");
            entry.Fire(this, "Dispose");
        }

        /// <summary>Advances the tracks: a non-looping entry started on an earlier frame completes and ends,
        /// then the next queued entry on its track starts. Looping entries keep playing.</summary>
        public void Update(float delta)
        {
            foreach (var entry in new List<TrackEntry>(tracks.Values))
            {
                if (entry.ended) continue;
                entry.TrackTime += delta * TimeScale * entry.TimeScale;
                if (entry.Loop || entry.startFrame >= Time.frameCount) continue;
                entry.Fire(this, "Complete");
                if (entry.ended || GetCurrent(entry.TrackIndex) != entry) continue;
                Finish(entry);
                if (queued.TryGetValue(entry.TrackIndex, out var q) && q.Count > 0 && GetCurrent(entry.TrackIndex) == null) Begin(q.Dequeue());
            }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>UI component that would draw a Spine skeleton; here it owns an AnimationState that its Update advances.</summary>
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState => state ?? (state = new Spine.AnimationState());

        public virtual void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
