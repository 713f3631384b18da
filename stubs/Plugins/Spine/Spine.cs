// Stand-in for the Spine runtime (skeletal animation): Spine.AnimationState/TrackEntry/Animation and
// Spine.Unity.SkeletonGraphic. Nothing is drawn; the track bookkeeping and its events are real:
// SetAnimation fires Start at once; a non-looping entry fires Complete, End and Dispose on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name) { Name = name; }
        public string Name { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public int TrackIndex { get; internal set; }
        internal int startFrame;
        internal bool ended;

        // Subscribed by name through reflection (GameUtils.AddTrackEntryEvent), so all five stay.
        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;

        internal void Fire(string evt)
        {
            AnimationState.TrackEntryDelegate own = null;
            switch (evt)
            {
                case "Start": own = Start; break;
                case "Interrupt": own = Interrupt; break;
                case "End": own = End; break;
                case "Dispose": own = Dispose; break;
                case "Complete": own = Complete; break;
            }
            try { own?.Invoke(this); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;

        /// <summary>Replaces the track's entry (the old one gets Interrupt, End, Dispose) and starts the new one.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var old = GetCurrent(trackIndex);
            if (old != null) { old.Fire("Interrupt"); Finish(old); }
            var entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop, TrackIndex = trackIndex };
            tracks[trackIndex] = entry;
            entry.startFrame = Time.frameCount;
            entry.Fire("Start");
            return entry;
        }

        void Finish(TrackEntry entry)
        {
            if (entry.ended) return;
            entry.ended = true;
            if (GetCurrent(entry.TrackIndex) == entry) tracks.Remove(entry.TrackIndex);
            entry.Fire("End");
            entry.Fire("Dispose");
        }

        /// <summary>Advances the tracks: a non-looping entry started on an earlier frame completes and ends.
        /// Looping entries keep playing.</summary>
        public void Update()
        {
            foreach (var entry in new List<TrackEntry>(tracks.Values))
            {
                if (entry.ended || entry.Loop || entry.startFrame >= Time.frameCount) continue;
                entry.Fire("Complete");
                if (entry.ended || GetCurrent(entry.TrackIndex) != entry) continue;
                Finish(entry);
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
            AnimationState.Update();
        }
    }
}
