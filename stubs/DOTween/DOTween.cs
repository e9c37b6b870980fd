// A small replacement of DOTween written for this project (DOTween itself is not available here):
// the tween types, settings and runner that the game's scripts in src/ use, written from those calls.
// Tweens advance every frame through a behaviour of their own on a "[DOTween]" GameObject, by
// UnityEngine.Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutBack,
        OutBounce,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }

    public enum LogBehaviour
    {
        ErrorsOnly,
    }

    /// <summary>
    /// A tween or a sequence. Its time runs from 0 to Delay + Duration × Loops; it reads its start
    /// values the first time it is rendered past its delay.
    /// </summary>
    public abstract class Tween
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal object target;

        internal bool dead;      // killed or completed
        internal bool nested;    // owned by a sequence, not run on its own
        internal bool started;   // start values read
        internal float elapsed;  // time run on its own, delay included

        /// <summary>The length of all its loops, its delay excluded (infinite for -1 loops).</summary>
        public float Duration()
        {
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        internal float FullDuration => delay + Duration();

        /// <summary>Summed frame times fall a little short of exact sums; this much is forgiven.</summary>
        internal const float TimeEpsilon = 1e-4f;

        internal abstract void Startup();

        /// <summary>Shows the tween at time e after its delay; atEnd shows its very end.</summary>
        internal abstract void RenderBody(float e, bool atEnd);

        internal void Render(float e)
        {
            float body = e - delay;
            if (body < 0 && body > -TimeEpsilon)
                body = 0;
            if (body < 0)
            {
                if (!started)
                    return;
                body = 0;
            }
            EnsureStarted();
            RenderBody(body, false);
        }

        internal void RenderEnd()
        {
            EnsureStarted();
            RenderBody(Duration(), true);
        }

        private void EnsureStarted()
        {
            if (started)
                return;
            started = true;
            Startup();
        }

        /// <summary>Splits e into a loop index and the time inside that loop.</summary>
        internal void LoopAt(float e, bool atEnd, out int loop, out float local)
        {
            int count = loops < 0 ? int.MaxValue : loops;
            if (atEnd || duration <= 0)
            {
                loop = count == int.MaxValue ? 0 : count - 1;
                local = duration;
                return;
            }
            double k = Math.Floor(e / duration);
            if (k >= count)
            {
                loop = count - 1;
                local = duration;
                return;
            }
            loop = (int)k;
            local = e - loop * duration;
            if (local > duration)
                local = duration;
            if (local < 0)
                local = 0;
        }

        /// <summary>The fraction of the loop shown, with a yoyo's odd loops played backwards.</summary>
        internal float LoopFraction(int loop, float local)
        {
            float f = duration <= 0 ? 1f : local / duration;
            if (f > 1f)
                f = 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                f = 1f - f;
            return f;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
                return 0f;
            if (t >= 1f)
                return 1f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.OutBack:
                    {
                        const float s = 1.70158f;
                        float u = t - 1f;
                        return u * u * ((s + 1f) * u + s) + 1f;
                    }
                case Ease.OutBounce:
                    {
                        const float n = 7.5625f;
                        const float d = 2.75f;
                        if (t < 1f / d)
                            return n * t * t;
                        if (t < 2f / d)
                        {
                            t -= 1.5f / d;
                            return n * t * t + 0.75f;
                        }
                        if (t < 2.5f / d)
                        {
                            t -= 2.25f / d;
                            return n * t * t + 0.9375f;
                        }
                        t -= 2.625f / d;
                        return n * t * t + 0.984375f;
                    }
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// A tween of one value from its start to its end. The value is read and written through the
    /// delegates that the shortcut or DOTween.To gave it.
    /// </summary>
    public sealed class Tweener : Tween
    {
        private readonly Action<Tweener> startup;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Action<Tweener> startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration < 0 ? 0 : duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup()
        {
            startup(this);
        }

        internal override void RenderBody(float e, bool atEnd)
        {
            LoopAt(e, atEnd, out int loop, out float local);
            apply(Evaluate(ease, LoopFraction(loop, local)));
        }
    }

    /// <summary>
    /// Tweens on a timeline of their own. The sequence's time is mapped through its ease (Linear
    /// unless set) onto the timeline; its yoyo loops play the timeline backwards.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly struct Item
        {
            public readonly float Start;
            public readonly float Length;
            public readonly Tween Tween;

            public Item(float start, Tween tween)
            {
                Start = start;
                Length = tween.FullDuration;
                Tween = tween;
            }
        }

        private readonly List<Item> items = new List<Item>();
        private float lastAppendStart;
        private float position;   // where the timeline is shown now
        private int shownLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        /// <summary>Adds the tween after the current end of the timeline.</summary>
        public Sequence Append(Tween t)
        {
            float start = duration;
            if (Add(start, t))
                lastAppendStart = start;
            return this;
        }

        /// <summary>Adds the tween at the start of the last appended one.</summary>
        public Sequence Join(Tween t)
        {
            Add(lastAppendStart, t);
            return this;
        }

        /// <summary>Adds the tween at the given time of the timeline.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            Add(atPosition < 0 ? 0 : atPosition, t);
            return this;
        }

        private bool Add(float start, Tween t)
        {
            if (t == null || t == this || t.nested || t.dead)
                return false;
            TweenRunner.Detach(t);
            t.nested = true;
            if (t.loops < 0)
                t.loops = 1;
            Item item = new Item(start, t);
            int i = items.Count;
            while (i > 0 && items[i - 1].Start > start)
                i--;
            items.Insert(i, item);
            if (start + item.Length > duration)
                duration = start + item.Length;
            return true;
        }

        internal override void Startup()
        {
        }

        internal override void RenderBody(float e, bool atEnd)
        {
            if (duration <= 0)
            {
                Show(0);
                return;
            }
            LoopAt(e, atEnd, out int loop, out float local);
            while (shownLoop < loop)
            {
                // Finish the loop shown, then begin the next one: a restart jumps back to the
                // start of the timeline, a yoyo goes on from where the loop ended.
                Show(LoopFraction(shownLoop, duration) * duration);
                shownLoop++;
                if (loopType == LoopType.Restart)
                    Show(0);
            }
            shownLoop = loop;
            float f = Evaluate(ease, LoopFraction(loop, local));
            Show(f >= 1f ? duration : f * duration);
        }

        /// <summary>
        /// Moves the timeline to time p. Going forward, the tweens passed or reached are shown in
        /// timeline order; going back, in reverse order. A tween not reached yet is left alone, so
        /// it reads its start values when the timeline reaches it.
        /// </summary>
        private void Show(float p)
        {
            if (p >= position)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    Item item = items[i];
                    if (item.Tween.dead)
                        continue;
                    if (item.Start > p)
                        break;
                    if (item.Start + item.Length < position)
                        continue;
                    float before = position - item.Start;
                    float at = p - item.Start;
                    if (at >= item.Length)
                    {
                        item.Tween.RenderEnd();
                        if (before < item.Length && item.Tween.onComplete != null)
                            item.Tween.onComplete();
                    }
                    else
                    {
                        item.Tween.Render(at);
                    }
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item item = items[i];
                    if (item.Tween.dead)
                        continue;
                    if (item.Start > position)
                        continue;
                    if (item.Start + item.Length < p)
                        continue;
                    float at = p - item.Start;
                    item.Tween.Render(at < 0 ? 0 : at);
                }
            }
            position = p;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
                t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
                t.delay = delay < 0 ? 0 : delay;
            return t;
        }

        /// <summary>Loops the tween, restarting each loop; -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return SetLoops(t, loops, LoopType.Restart);
        }

        /// <summary>Loops the tween; -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>The end value becomes the start value plus the given one.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null)
                t.isRelative = true;
            return t;
        }

        /// <summary>Called once, after the last loop, at the end value.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
                t.onComplete = action;
            return t;
        }

        /// <summary>Stops the tween where it is, without completing it; does nothing on null.</summary>
        public static T Kill<T>(this T t) where T : Tween
        {
            if (t != null)
                t.dead = true;
            return t;
        }
    }

    public static class DOTween
    {
        /// <summary>Readies the runner; the settings are accepted and have no effect here.</summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            TweenRunner.Ensure();
        }

        /// <summary>Tweens any Vector3 value through a getter and a setter.</summary>
        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenRunner.Vector3Tween(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return TweenRunner.Add(new Sequence());
        }
    }

    /// <summary>
    /// Holds the running tweens and advances them from its behaviour's Update. When the engine is
    /// reset for a new scene (Engine.Generation changes) it drops them all and makes its object again.
    /// </summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static GameObject holder;
        private static int generation;

        internal static void Ensure()
        {
            if (!ReferenceEquals(holder, null) && generation == Engine.Generation)
                return;
            running.Clear();
            generation = Engine.Generation;
            holder = new GameObject("[DOTween]");
            holder.AddComponent<TweenUpdater>();
        }

        internal static T Add<T>(T t) where T : Tween
        {
            Ensure();
            running.Add(t);
            return t;
        }

        internal static void Detach(Tween t)
        {
            running.Remove(t);
        }

        /// <summary>Kills the running tweens of the target; returns how many.</summary>
        internal static int KillTarget(object target)
        {
            Ensure();
            int count = 0;
            foreach (Tween t in running)
            {
                if (!t.dead && ReferenceEquals(t.target, target))
                {
                    t.dead = true;
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Advances every tween that existed before this update by dt; tweens made during it start
        /// at the next one.
        /// </summary>
        internal static void Update(float dt)
        {
            if (generation != Engine.Generation)
                return;
            int count = running.Count;
            for (int i = 0; i < count && i < running.Count; i++)
            {
                Tween t = running[i];
                if (t.dead || t.nested)
                    continue;
                t.elapsed += dt;
                if (t.loops >= 0 && t.elapsed + Tween.TimeEpsilon >= t.FullDuration)
                {
                    t.RenderEnd();
                    if (t.dead)
                        continue;
                    t.dead = true;
                    t.onComplete?.Invoke();
                }
                else
                {
                    t.Render(t.elapsed);
                }
            }
            if (generation == Engine.Generation)
                running.RemoveAll(t => t.dead || t.nested);
        }

        internal static Tweener FloatTween(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float from = 0, to = endValue;
            return Add(new Tweener(target, duration,
                t =>
                {
                    from = getter();
                    to = t.isRelative ? from + endValue : endValue;
                },
                k => setter(k == 1f ? to : from + (to - from) * k)));
        }

        internal static Tweener Vector3Tween(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 from = default, to = endValue;
            return Add(new Tweener(target, duration,
                t =>
                {
                    from = getter();
                    to = t.isRelative ? new Vector3(from.x + endValue.x, from.y + endValue.y, from.z + endValue.z) : endValue;
                },
                k => setter(k == 1f ? to : new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k))));
        }

        /// <summary>
        /// Tweens euler angles per axis: FastBeyond360 through the whole difference, Fast the
        /// shortest way round on each axis.
        /// </summary>
        internal static Tweener RotationTween(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = default, to = endValue;
            return Add(new Tweener(target, duration,
                t =>
                {
                    from = getter();
                    if (t.isRelative)
                        to = new Vector3(from.x + endValue.x, from.y + endValue.y, from.z + endValue.z);
                    else if (mode == RotateMode.FastBeyond360)
                        to = endValue;
                    else
                        to = new Vector3(from.x + ShortAngle(from.x, endValue.x), from.y + ShortAngle(from.y, endValue.y), from.z + ShortAngle(from.z, endValue.z));
                },
                k => setter(k == 1f ? to : new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k))));
        }

        internal static Tweener ColorTween(object target, Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            Color from = default, to = endValue;
            return Add(new Tweener(target, duration,
                t =>
                {
                    from = getter();
                    to = t.isRelative ? new Color(from.r + endValue.r, from.g + endValue.g, from.b + endValue.b, from.a + endValue.a) : endValue;
                },
                k => setter(k == 1f ? to : new Color(from.r + (to.r - from.r) * k, from.g + (to.g - from.g) * k, from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k))));
        }

        private static float ShortAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
                d -= 360f;
            else if (d < -180f)
                d += 360f;
            return d;
        }
    }

    /// <summary>The runner's behaviour: the engine calls its Update every frame.</summary>
    internal sealed class TweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            TweenRunner.Update(Time.deltaTime);
        }
    }
}
