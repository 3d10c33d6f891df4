// Stand-in for DOTween (Demigiant), namespace DG.Tweening: the tween types and their clock.
// Written from the game's calls: tweens advance once per engine frame (UnityEngine.Engine.Tick), start on their
// first frame after any delay, really interpolate with the eases the game uses, loop, complete once and are then
// killed (auto-kill). A tween whose target object was destroyed is killed silently; Engine.Resetting drops all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<T>(T value);

    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool speedBased;
        internal bool started;
        internal bool paused;
        internal bool active = true;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        // Returns the distance the tween covers (used by SetSpeedBased); reads the start values.
        internal abstract float Startup();

        internal abstract void Apply(float progress);

        internal virtual bool TargetLost()
        {
            return target is UnityEngine.Object && (UnityEngine.Object)target == null;
        }

        internal virtual void Kill()
        {
            active = false;
        }

        // Moves the tween to `time` seconds after it began (its delay included).
        internal void Goto(float time)
        {
            if (!active || time < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                float distance = Startup();
                if (speedBased)
                {
                    duration = duration > 0 ? distance / duration : 0;
                }
                if (onStart != null)
                {
                    onStart();
                }
                if (!active)
                {
                    return;
                }
            }
            float t = time - delay;
            if (loops < 0 || t < duration * loops)
            {
                int loop = duration > 0 ? (int)(t / duration) : 0;
                float f = duration > 0 ? t / duration - loop : 1;
                Apply(Evaluate(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : f));
                return;
            }
            active = false;
            Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private float Evaluate(float f)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return f;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    f -= 1;
                    return f * f * ((s + 1) * f + s) + 1;
                default:
                    return f * (2 - f);
            }
        }
    }

    public class Tweener : Tween
    {
        private Func<float> startup;
        private Action<float> apply;

        internal static Tweener Create(object target, float duration, Func<float> startup, Action<float> apply)
        {
            Tweener tweener = new Tweener();
            tweener.target = target;
            tweener.duration = duration;
            tweener.ease = Ease.OutQuad;
            tweener.startup = startup;
            tweener.apply = apply;
            TweenManager.Add(tweener);
            return tweener;
        }

        internal override float Startup()
        {
            return startup();
        }

        internal override void Apply(float progress)
        {
            apply(progress);
        }
    }

    public class Sequence : Tween
    {
        private class Part
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Part> parts = new List<Part>();
        internal float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal void Add(Tween tween, TweenCallback callback, float at, bool first)
        {
            Part part = new Part { at = at, tween = tween, callback = callback };
            parts.Insert(first ? 0 : parts.Count, part);
            if (tween == null)
            {
                return;
            }
            TweenManager.Remove(tween);
            lastStart = at;
            duration = Math.Max(duration, at + tween.delay + tween.duration * Math.Max(tween.loops, 1));
        }

        internal override float Startup()
        {
            return 0;
        }

        internal override void Apply(float progress)
        {
            float time = progress >= 1 ? duration : (float)Math.Round(progress * duration, 4);
            foreach (Part part in parts)
            {
                if (part.done || time < part.at)
                {
                    continue;
                }
                if (part.tween == null)
                {
                    part.done = true;
                    part.callback();
                }
                else
                {
                    part.tween.Goto(time - part.at);
                    part.done = !part.tween.active;
                }
            }
        }

        internal override bool TargetLost()
        {
            foreach (Part part in parts)
            {
                if (!part.done && part.tween != null && part.tween.TargetLost())
                {
                    return true;
                }
            }
            return false;
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Part part in parts)
            {
                if (part.tween != null)
                {
                    part.tween.Kill();
                }
            }
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.Tick += Update;
            Engine.Resetting += Clear;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static int Kill(object target)
        {
            int count = 0;
            foreach (Tween tween in tweens)
            {
                if (tween.active && tween.target == target)
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        private static void Update()
        {
            // In this stub every tween runs on scaled Time.deltaTime, so Time.timeScale slows or
            // stops them all, unlike DOTween, which also offers unscaled, fixed and late updates.
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && tween.TargetLost())
                {
                    tween.Kill();
                }
                if (!tween.active || tween.paused)
                {
                    continue;
                }
                // Kept to 0.1 ms, so that whole frames reach a duration they add up to.
                tween.elapsed = (float)Math.Round(tween.elapsed + deltaTime, 4);
                tween.Goto(tween.elapsed);
            }
            tweens.RemoveAll(tween => !tween.active);
        }

        private static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.Kill();
            }
            tweens.Clear();
        }
    }
}
