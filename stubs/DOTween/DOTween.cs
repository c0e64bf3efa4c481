// Replacement for the DOTween tweening library (DG.Tweening): the calls the game makes, tweening for
// real on the engine's frames (scaled time). A tween stops when its target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal UnityEngine.Object target;
        internal float duration;
        internal double elapsed;
        internal int loops = 1, loopsDone;
        internal bool killed;

        // Puts the tween at time t (0..duration) of its current loop.
        internal abstract void Goto(float t);

        internal virtual bool TargetGone => target is not null && target == null;

        // Moves on by dt; true once every loop is done.
        internal bool Advance(float dt)
        {
            elapsed += dt;
            if (duration <= 0) { Goto(0); return true; }
            int loop = (int)((elapsed + 1e-5) / duration);
            if (loops >= 0 && loop >= loops) { Goto(duration); return true; }
            if (loop > loopsDone) { Goto(duration); loopsDone = loop; }
            Goto((float)(elapsed - loop * duration));
            return false;
        }
    }

    // Takes its start value the first time it runs, then applies progress 0..1.
    public class Tweener : Tween
    {
        readonly Action start;
        readonly Action<float> apply;
        bool begun;

        internal Tweener(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
        }

        internal override void Goto(float t)
        {
            if (!begun) { begun = true; start(); }
            apply(duration > 0 ? Math.Min(1, t / duration) : 1);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.duration;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++)
                items[i] = new KeyValuePair<float, Tween>(items[i].Key + interval, items[i].Value);
            duration += interval;
            return this;
        }

        internal override void Goto(float t)
        {
            foreach (var it in items)
                // Past an item's end it gets exactly its end (t - Key can round to just below it).
                if (t >= it.Key) it.Value.Goto(t >= it.Key + it.Value.duration ? it.Value.duration : t - it.Key);
        }

        internal override bool TargetGone => items.Exists(i => i.Value.TargetGone);
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        // Kills the tweens with this id or this target.
        public static void Kill(object targetOrId)
        {
            foreach (var t in active)
                if (targetOrId != null && (targetOrId.Equals(t.id) || ReferenceEquals(targetOrId, t.target)))
                    t.killed = true;
        }

        // Called by Engine.Frame.
        internal static void Tick(float dt)
        {
            foreach (var t in active.ToArray())
                if (!t.killed && (t.TargetGone || t.Advance(dt))) t.killed = true;
            active.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // Eases out (quadratic), as the library does by default.
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTween.Add(new Tweener(t, duration, () => from = t.localScale,
                p => t.localScale = Vector3.Lerp(from, endValue, 1 - (1 - p) * (1 - p))));
        }

        // Swings localRotation around its start by up to strength (degrees), vibrato swings a
        // second, shrinking to nothing when fadeOut; ends on the start rotation. Not random.
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            Quaternion from = default;
            return DOTween.Add(new Tweener(t, duration, () => from = t.localRotation, p =>
            {
                float swing = MathF.Sin(p * MathF.PI * 2 * Math.Max(1, vibrato * duration)) * (fadeOut ? 1 - p : 1);
                t.localRotation = p >= 1 ? from : from * Quaternion.Euler(strength * swing);
            }));
        }
    }
}
