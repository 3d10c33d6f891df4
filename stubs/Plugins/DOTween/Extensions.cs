// Stand-in for DOTween (Demigiant), namespace DG.Tweening: the entry points, settings, controls and the shortcut
// extensions the game calls (only those). Settings return the receiver's own type; controls on null or on a
// finished tween do nothing; a sequence runs its parts on one timeline (Append in turn, Join beside the previous).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class DOVirtual
    {
        // A sequence holding only the wait and the callback: it has no target, so it outlives a scene change.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            // ignoreTimeScale is ignored in this stub, so the delay counts scaled Time.deltaTime
            // like every tween here, unlike DOTween, where the default true runs the call on
            // unscaled time, untouched by Time.timeScale.
            return DOTween.Sequence().AppendInterval(delay).AppendCallback(callback);
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return ShortcutExtensions.Float(null, duration, () => from, value => onVirtualUpdate(value), to);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, null, s.duration, false);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(t, null, s.lastStart, false);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, s.duration, false);
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, 0, true);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// The complete flag is ignored in this stub, so the tween just stops where it is, unlike
        /// DOTween, where Kill(true) first jumps the tween to its end and fires its OnComplete.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null && t.active)
            {
                t.Kill();
            }
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.paused = true;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.paused = false;
            }
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && !t.paused;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        }

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, where true rounds the moving value to
        /// whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Float(t, duration, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return Rotation(t, duration, () => t.rotation, q => t.rotation = q, endValue);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return Rotation(t, duration, () => t.localRotation, q => t.localRotation = q, endValue);
        }

        // Through the waypoints from the current local position, at an even pace along the path.
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            List<Vector3> points = new List<Vector3>();
            List<float> lengths = new List<float>();
            return Tweener.Create(t, duration, () =>
            {
                List<Vector3> way = new List<Vector3> { t.localPosition };
                way.AddRange(path);
                int steps = pathType == PathType.CatmullRom ? 10 : 1;
                points.Clear();
                points.Add(way[0]);
                for (int i = 0; i + 1 < way.Count; i++)
                {
                    Vector3 p0 = way[Math.Max(i - 1, 0)], p1 = way[i], p2 = way[i + 1], p3 = way[Math.Min(i + 2, way.Count - 1)];
                    for (int k = 1; k <= steps; k++)
                    {
                        float s = (float)k / steps;
                        points.Add(k == steps ? p2 : (p1 * 2 + (p2 - p0) * s + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (s * s) + (p1 * 3 - p0 - p2 * 3 + p3) * (s * s * s)) * 0.5f);
                    }
                }
                lengths.Clear();
                lengths.Add(0);
                for (int i = 1; i < points.Count; i++)
                {
                    lengths.Add(lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
                }
                return lengths[lengths.Count - 1];
            }, p =>
            {
                float at = p * lengths[lengths.Count - 1];
                int i = 1;
                while (i < points.Count - 1 && lengths[i] < at)
                {
                    i++;
                }
                float span = lengths[i] - lengths[i - 1];
                t.localPosition = p >= 1 || span <= 0 ? points[i] : points[i - 1] + (points[i] - points[i - 1]) * ((at - lengths[i - 1]) / span);
            });
        }

        // Swings the scale around its start, fading out, and ends exactly where it started.
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            // In this stub randomness is ignored and all three axes swing by the same fading sine,
            // with strength as the peak, unlike DOTween, whose shake takes random directions
            // shaped by randomness and vibrato.
            Vector3 from = Vector3.zero;
            return Tweener.Create(t, duration, () =>
            {
                from = t.localScale;
                return 0;
            }, p =>
            {
                float swing = strength * (1 - p) * (float)Math.Sin(p * vibrato * Math.PI);
                t.localScale = p >= 1 ? from : from + new Vector3(swing, swing, swing);
            });
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Float(r, duration, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), endValue);
        }

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration)
        {
            return Float(c, duration, () => c.orthographicSize, size => c.orthographicSize = size, endValue);
        }

        // Kills the tweens whose target is this very object and says how many.
        public static int DOKill(this Component target)
        {
            return TweenManager.Kill(target);
        }

        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float from = 0;
            return Tweener.Create(target, duration, () =>
            {
                from = get();
                return Math.Abs(end - from);
            }, p => set(p >= 1 ? end : from + (end - from) * p));
        }

        private static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 from = Vector3.zero;
            return Tweener.Create(target, duration, () =>
            {
                from = get();
                return Vector3.Distance(from, end);
            }, p => set(p >= 1 ? end : from + (end - from) * p));
        }

        // Euler angles along the shortest way round on each axis; the end rotation is set exactly.
        private static Tweener Rotation(object target, float duration, Func<Quaternion> get, Action<Quaternion> set, Vector3 end)
        {
            Vector3 from = Vector3.zero;
            Vector3 turn = Vector3.zero;
            return Tweener.Create(target, duration, () =>
            {
                from = get().eulerAngles;
                turn = new Vector3(Shortest(end.x - from.x), Shortest(end.y - from.y), Shortest(end.z - from.z));
                return Vector3.Distance(Vector3.zero, turn);
            }, p => set(Quaternion.Euler(p >= 1 ? end : from + turn * p)));
        }

        private static float Shortest(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }
    }
}
