// Stand-in for the DOTween library (DG.Tweening): tweens that advance each frame by the engine's
// scaled frame time, with sequences, loops, pause, play forward and backwards, auto-kill and
// OnComplete. Only the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, TopDown2D }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool backwards, playing = true, autoKill = true, killed;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;

        internal Tween()
        {
            DOTween.active.Add(this);
        }

        /// <summary>The whole length with its loops; endless when loops is -1.</summary>
        internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal abstract void Apply(float t);

        internal void Goto(float position)
        {
            elapsed = Math.Max(0, Math.Min(position, Full));
            int loop = duration > 0 ? (int)(elapsed / duration) : 0;
            if (loops > 0 && loop >= loops) loop = loops - 1;
            // Progress is linear in time in this stub, whereas DOTween eases tweens with OutQuad
            // unless another ease is set.
            float t = duration > 0 ? (elapsed - loop * duration) / duration : 1;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
        }

        internal void Tick(float dt)
        {
            if (!playing) return;
            Goto(elapsed + (backwards ? -dt : dt));
            if (backwards ? elapsed <= 0 : elapsed >= Full)
            {
                playing = false;
                if (backwards) return;
                if (onComplete != null) onComplete();
                killed = autoKill;
            }
        }

        public void Pause() { playing = false; }
        /// <summary>No effect once the tween has reached its end.</summary>
        public void PlayForward() { backwards = false; playing = elapsed < Full; }
        public void PlayBackwards() { backwards = true; playing = elapsed > 0; }
        public bool IsPlaying() { return playing; }
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;
        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
        }
        internal override void Apply(float t) { apply(t); }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.Full);
            return this;
        }

        internal override void Apply(float t)
        {
            foreach (var item in items) item.Value.Goto(t * duration - item.Key);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Engine.tickers.Add(dt =>
            {
                foreach (Tween t in active.ToList())
                {
                    if (t.killed || (!(t.target is null) && t.target == null)) active.Remove(t);
                    else t.Tick(dt);
                }
            });
        }

        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            return new Tweener(target, duration, apply);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localRotation.eulerAngles;
            // This lerps each Euler angle on its own, so 350° to 10° turns back through 180°;
            // DOTween's default rotate mode takes the shorter way.
            return To(target, duration, t => target.localRotation = new Quaternion { eulerAngles = Vector3.Lerp(from, endValue, t) });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return To(target, duration, t => target.localScale = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return To(target, duration, t => target.localPosition = new Vector3(target.localPosition.x, Mathf.Lerp(from, endValue, t), target.localPosition.z));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return To(target, duration, t => target.alpha = Mathf.Lerp(from, endValue, t));
        }

        /// <summary>Moves the body's object along the points at an even speed.</summary>
        public static Tweener DOPath(this Rigidbody target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            float[] lengths = path.Zip(path.Skip(1), Vector3.Distance).ToArray();
            float total = lengths.Sum();
            return To(target, duration, t =>
            {
                float d = t * total;
                int i = 0;
                while (i < lengths.Length - 1 && d > lengths[i]) d -= lengths[i++];
                // pathType, pathMode and resolution are ignored here, so the move always runs in
                // straight lines between points; DOTween curves a CatmullRom path.
                target.transform.position = lengths.Length == 0 ? path[0] : Vector3.Lerp(path[i], path[i + 1], lengths[i] > 0 ? d / lengths[i] : 1);
            });
        }
    }
}
