// Stand-in for the Spine runtime 3.5 (Esoteric Software), namespace Spine: the animation state of a skeleton, with
// the studio's change (an `objName` string carried on the track entry). Written from the game's calls:
// SetAnimation starts an entry now (Start) and ends the one it replaces (End); AddAnimation queues an entry that
// starts when the previous one reaches its duration; a looping entry raises Complete at each loop end; a one-shot
// entry with nothing queued raises Complete and End when it finishes and leaves the track empty. Keyframed events
// are raised as the track time passes them. Events raised while a handler runs are delivered after it.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class Animation
    {
        public string name;
        internal float duration;
        internal readonly List<Event> events = new List<Event>();

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name
        {
            get { return name; }
        }
    }

    public class EventData
    {
        public string name;

        internal EventData(string name)
        {
            this.name = name;
        }
    }

    public class Event
    {
        private readonly EventData data;
        internal readonly float Time;

        internal Event(float time, EventData data)
        {
            Time = time;
            this.data = data;
        }

        public EventData Data
        {
            get { return data; }
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        public string objName = "";
        internal bool loop;
        internal float time;
        internal float delay;
        internal bool completed;
        internal TrackEntry next;

        public Animation Animation
        {
            get { return animation; }
        }
    }

    public class AnimationState
    {
        private enum Kind
        {
            Start,
            End,
            Complete
        }

        private readonly Func<string, Animation> findAnimation;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private readonly Queue<Action> pending = new Queue<Action>();
        private bool draining;

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        internal AnimationState(Func<string, Animation> findAnimation)
        {
            this.findAnimation = findAnimation;
            TimeScale = 1;
        }

        public float TimeScale { get; set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, animationName, loop, "");
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop, string objName)
        {
            TrackEntry entry = NewEntry(animationName, loop, objName);
            TrackEntry old = GetCurrent(trackIndex);
            SetCurrent(trackIndex, entry);
            if (old != null)
            {
                Raise(Kind.End, old);
            }
            Drain();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, animationName, loop, delay, "");
        }

        // delay <= 0: starts when the previous entry reaches its duration (plus delay); else delay seconds after it began.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay, string objName)
        {
            TrackEntry entry = NewEntry(animationName, loop, objName);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                Drain();
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            entry.delay = delay <= 0 ? Math.Max(last.animation.duration + delay, 0) : delay;
            return entry;
        }

        // Empties every track: the current entries end, the queued ones are dropped.
        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                if (tracks[i] != null)
                {
                    Raise(Kind.End, tracks[i]);
                    tracks[i] = null;
                }
            }
            Drain();
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                float from = entry == null ? 0 : entry.time;
                // Kept to 0.1 ms, so that whole frames reach a duration they add up to.
                float to = (float)Math.Round(from + delta, 4);
                while (entry != null)
                {
                    TrackEntry next = entry.next;
                    float stop = next != null ? Math.Min(to, next.delay) : to;
                    entry.time = stop;
                    Pass(entry, from, stop);
                    if (next != null && to >= next.delay)
                    {
                        tracks[i] = next;
                        from = 0;
                        to = (float)Math.Round(to - next.delay, 4);
                        Raise(Kind.Start, next);
                        Raise(Kind.End, entry);
                        entry = next;
                        continue;
                    }
                    if (!entry.loop && entry.completed)
                    {
                        tracks[i] = null;
                        Raise(Kind.End, entry);
                    }
                    break;
                }
            }
            Drain();
        }

        private TrackEntry NewEntry(string animationName, bool loop, string objName)
        {
            TrackEntry entry = new TrackEntry();
            entry.animation = findAnimation(animationName);
            entry.loop = loop;
            entry.objName = objName;
            return entry;
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
            Raise(Kind.Start, entry);
        }

        // Raises the keyframed events and Complete for the track time passing from `from` to `to`.
        private void Pass(TrackEntry entry, float from, float to)
        {
            float duration = entry.animation.duration;
            if (!entry.loop || duration <= 0)
            {
                if (entry.completed)
                {
                    return;
                }
                foreach (Event e in entry.animation.events)
                {
                    if (e.Time >= from && (e.Time < to || to >= duration && e.Time <= duration))
                    {
                        RaiseEvent(entry, e);
                    }
                }
                if (to >= duration)
                {
                    entry.completed = true;
                    Raise(Kind.Complete, entry);
                }
                return;
            }
            for (int loop = (int)(from / duration); loop * duration <= to; loop++)
            {
                float start = loop * duration;
                foreach (Event e in entry.animation.events)
                {
                    if (start + e.Time >= from && start + e.Time < to)
                    {
                        RaiseEvent(entry, e);
                    }
                }
                if (start + duration > from && start + duration <= to)
                {
                    Raise(Kind.Complete, entry);
                }
            }
        }

        // The handlers are looked up when the event is delivered, as the state has them then.
        private void Raise(Kind kind, TrackEntry entry)
        {
            pending.Enqueue(() =>
            {
                TrackEntryDelegate handlers = kind == Kind.Start ? Start : kind == Kind.End ? End : Complete;
                if (handlers != null)
                {
                    handlers(entry);
                }
            });
        }

        private void RaiseEvent(TrackEntry entry, Event e)
        {
            pending.Enqueue(() =>
            {
                if (Event != null)
                {
                    Event(entry, e);
                }
            });
        }

        private void Drain()
        {
            if (draining)
            {
                return;
            }
            draining = true;
            try
            {
                while (pending.Count > 0)
                {
                    pending.Dequeue()();
                }
            }
            finally
            {
                draining = false;
            }
        }
    }
}
