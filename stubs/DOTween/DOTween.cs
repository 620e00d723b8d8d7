// A small stand-in for the DOTween Unity package (namespace DG.Tweening), written for this project
// from the calls the game's scripts make. It is not the maker's code and holds only those members.
// The engine stand-in drives it: DOTween.Step once per frame, DOTween.Clear on reset.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Imitates the DOTween calls the game makes. Each tween adds itself on creation to a static
    /// list, and DOTween.Step advances that list once per frame. Tween turns elapsed time into a
    /// loop and eased progress, and Sequence replays its appended tweens and callbacks along one
    /// timeline. The extension classes set a tween's options and build tweens on components.
    /// </summary>
    public enum Ease
    {
        OutQuad, // used when SetEase is not called
        Linear, InSine, OutSine, InBack, OutBack, InElastic, OutElastic, OutBounce, InCirc
    }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>The tween registry and its engine hooks.</summary>
    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();

        internal static void Add(Tween t) { live.Add(t); }
        internal static void Remove(Tween t) { live.Remove(t); }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.Make(null, getter, setter, endValue, duration);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return ShortcutExtensions.Make(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence() { return new Sequence(); }

        public static bool IsTweening(object target)
        {
            return target != null && live.Exists(t => t.alive && ReferenceEquals(t.target, target));
        }

        /// <summary>
        /// This Kill returns nothing and takes no complete argument. DOTween's Kill(targetOrId,
        /// complete) returns the number of tweens it killed and also matches tweens by id.
        /// </summary>
        public static void Kill(object target) { KillTarget(target, false); }

        internal static void KillTarget(object target, bool complete)
        {
            if (target == null) return;
            foreach (Tween t in live.ToArray())
            {
                if (ReferenceEquals(t.target, target)) t.Stop(complete);
            }
        }

        /// <summary>Advances every live top-level tween by one frame.</summary>
        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in live.ToArray())
            {
                if (!t.alive) continue;
                try
                {
                    t.Advance(t.independentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Stop(false);
                }
            }
        }

        /// <summary>Kills every tween without callbacks.</summary>
        internal static void Clear()
        {
            foreach (Tween t in live.ToArray()) t.Die();
            live.Clear();
        }
    }

    /// <summary>
    /// A tween plays from its creation. Its time (after the delay) runs over all loops; each loop
    /// maps to a local time in [0, duration], reversed on odd Yoyo loops.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, position;
        internal int loops = 1, lastLoop = -1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independentUpdate, alive = true, started, completed;
        internal Sequence owner;
        internal Action onComplete;

        internal Tween() { DOTween.Add(this); }

        internal float FullDuration { get { return loops < 0 ? duration : duration * loops; } }

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        /// <summary>Called once when the tween actually begins (after its delay).</summary>
        internal virtual void Startup() { }

        /// <summary>Puts the tween at a local time of one loop.</summary>
        internal abstract void Goto(float local);

        /// <summary>A new loop begins; restart tells whether it plays from the start again.</summary>
        internal virtual void OnLoop(bool restart) { }

        internal void Begin()
        {
            if (started) return;
            started = true;
            Startup();
        }

        internal void Advance(float dt)
        {
            if (TargetGone) { Die(); return; }
            if (!started)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                delay = 0;
                Begin();
            }
            position += dt;
            bool done = loops >= 0 && position >= FullDuration;
            if (done) position = FullDuration;
            Render(position);
            if (done && alive) Complete();
        }

        internal void Render(float pos)
        {
            int loop = duration > 0 ? (int)(pos / duration) : 0;
            if (loops >= 0 && loop >= loops) loop = loops - 1;
            float local = duration > 0 ? Math.Min(pos - loop * duration, duration) : 0;
            if (loop != lastLoop)
            {
                if (lastLoop >= 0)
                {
                    Goto(Backward(lastLoop) ? 0 : duration);
                    if (!alive) return;
                    OnLoop(loopType == LoopType.Restart);
                }
                lastLoop = loop;
            }
            Goto(Backward(loop) ? duration - local : local);
        }

        bool Backward(int loop) { return loopType == LoopType.Yoyo && loop % 2 == 1; }

        void Complete()
        {
            completed = true;
            if (onComplete != null) onComplete();
            Die();
        }

        internal void Stop(bool complete)
        {
            if (!alive) return;
            if (complete && !completed)
            {
                try
                {
                    Begin();
                    Render(FullDuration);
                    if (alive) Complete();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Die();
        }

        internal virtual void Die()
        {
            alive = false;
            if (owner == null) DOTween.Remove(this);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, pi = MathF.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * pi / 2);
                case Ease.OutSine: return MathF.Sin(t * pi / 2);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    t -= 1;
                    return -MathF.Pow(2, 10 * t) * MathF.Sin((t - 0.075f) * 2 * pi / 0.3f);
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * pi / 0.3f) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                case Ease.InCirc: return 1 - MathF.Sqrt(Math.Max(0, 1 - t * t));
                default: return t * (2 - t);
            }
        }

        sealed class CompletionWait : CustomYieldInstruction
        {
            readonly Tween tween;
            public CompletionWait(Tween tween) { this.tween = tween; }
            public override bool keepWaiting { get { return tween.alive && !tween.completed; } }
        }

        internal CustomYieldInstruction MakeWait() { return new CompletionWait(this); }
    }

    /// <summary>A tween of one value: capture reads the start, apply sets the value for an eased progress.</summary>
    public class Tweener : Tween
    {
        internal Action capture, makeFrom;
        internal Action<float> apply;
        internal bool relative, isFrom;

        internal Tweener(object target, float duration) { this.target = target; this.duration = duration; }

        internal override void Startup() { capture(); }

        internal override void Goto(float local)
        {
            apply(Evaluate(ease, duration > 0 ? local / duration : 1));
        }
    }

    /// <summary>Appended tweens, intervals and callbacks on one timeline, played one after another.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public Action callback; public bool done; }

        readonly List<Item> items = new List<Item>();
        float head;

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            if (t == null || !t.alive || t.owner != null) return this;
            DOTween.Remove(t);
            t.owner = this;
            float at = duration + t.delay;
            items.Add(new Item { at = at, tween = t });
            duration = at + t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        /// <summary>
        /// A sequence's own ease is never applied here, so its timeline always runs linearly. In
        /// DOTween, SetEase on a Sequence eases the whole timeline.
        /// </summary>
        internal override void Goto(float local)
        {
            bool forward = local >= head;
            head = local;
            int n = items.Count;
            for (int k = 0; k < n && alive; k++)
            {
                Item it = items[forward ? k : n - 1 - k];
                if (it.callback != null)
                {
                    if (forward && !it.done && local >= it.at) { it.done = true; it.callback(); }
                    continue;
                }
                // Forward: the tweens reached and not yet done. Backward: the started tweens not
                // wholly before the play head, later ones first so earlier ones set the value last.
                Tween c = it.tween;
                if (c.alive && c.TargetGone) c.Die();
                float full = c.FullDuration;
                if (!c.alive || (forward ? it.done || local < it.at : !c.started || local >= it.at + full)) continue;
                c.Begin();
                float pos = Math.Max(0, Math.Min(local - it.at, full));
                c.Render(pos);
                if (forward && pos >= full)
                {
                    it.done = c.completed = true;
                    if (c.onComplete != null) c.onComplete();
                }
            }
        }

        internal override void OnLoop(bool restart)
        {
            if (restart)
            {
                head = float.MaxValue;
                Goto(0);
                head = 0;
            }
            foreach (Item it in items) it.done = false;
        }

        internal override void Die()
        {
            base.Die();
            foreach (Item it in items)
            {
                if (it.tween != null) it.tween.Die();
            }
        }
    }

    /// <summary>Settings and control of a tween.</summary>
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tweener
        {
            t.relative = isRelative;
            return t;
        }

        /// <summary>Plays from the given value to the current one; the given value is set at once.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t.makeFrom != null && !t.isFrom && !t.started)
            {
                t.isFrom = true;
                t.makeFrom();
            }
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.Stop(complete);
        }

        public static bool IsPlaying(this Tween t) { return t != null && t.alive && !t.completed; }

        /// <summary>A yield instruction that waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return t == null ? null : t.MakeWait();
        }
    }

    /// <summary>Shortcut tweens on components; the component is the tween's target.</summary>
    public static class ShortcutExtensions
    {
        internal static Tweener Make(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return Make(target, get, set, end, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b);
        }

        internal static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return Make(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }

        static Tweener Make(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return Make(target, get, set, end, duration, Color.LerpUnclamped, null);
        }

        static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            Tweener t = new Tweener(target, duration);
            T from = default(T), to = end;
            t.capture = () =>
            {
                if (t.isFrom) return;
                from = get();
                if (t.relative && add != null) to = add(from, end);
            };
            t.makeFrom = () => { to = get(); from = end; set(from); };
            t.apply = p => set(lerp(from, to, p));
            return t;
        }

        /// <summary>Moves along offsets from the start value; the last offset is zero.</summary>
        static Tweener Path(object target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3[] offsets)
        {
            Tweener t = new Tweener(target, duration);
            Vector3 start = Vector3.zero;
            t.capture = () => start = get();
            t.apply = p =>
            {
                float f = Mathf.Clamp01(p) * (offsets.Length - 1);
                int i = Math.Min((int)f, offsets.Length - 2);
                set(start + Vector3.LerpUnclamped(offsets[i], offsets[i + 1], f - i));
            };
            return t;
        }

        /// <summary>Random points that swing back and forth (turning about 180 degrees, give or take randomness), fading out.</summary>
        static Vector3[] ShakeOffsets(Vector3 strength, int vibrato, float randomness)
        {
            int n = Math.Max(2, vibrato);
            Vector3[] pts = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float fade = 1f - (float)i / n;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                float cos = MathF.Cos(angle * MathF.PI / 180f), sin = MathF.Sin(angle * MathF.PI / 180f);
                pts[i] = new Vector3(strength.x * cos, strength.y * sin, strength.z * cos) * fade;
            }
            return pts;
        }

        /// <summary>Out to the punch, then back and forth past the start (by elasticity), fading out.</summary>
        static Vector3[] PunchOffsets(Vector3 punch, int vibrato, float elasticity)
        {
            int n = Math.Max(2, vibrato + 1);
            Vector3[] pts = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float fade = 1f - (float)(i - 1) / (n - 1);
                pts[i] = punch * (fade * (i % 2 == 1 ? 1f : -Mathf.Clamp01(elasticity)));
            }
            return pts;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Make(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y,
                x => { Vector3 v = target.localScale; v.y = x; target.localScale = v; }, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.position.y,
                x => { Vector3 v = target.position; v.y = x; target.position = v; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localPosition.y,
                x => { Vector3 v = target.localPosition; v.y = x; target.localPosition = v; }, endValue, duration);
        }

        /// <summary>FastBeyond360 turns through the angles as given (720 is two turns); Fast takes the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Tweener t = new Tweener(target, duration);
            Vector3 from = Vector3.zero, to = endValue;
            t.capture = () =>
            {
                from = target.eulerAngles;
                if (mode == RotateMode.Fast)
                {
                    to = from + new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
                }
            };
            t.apply = p => target.eulerAngles = Vector3.LerpUnclamped(from, to, p);
            return t;
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return Path(target, () => target.localEulerAngles, x => target.localEulerAngles = x, duration,
                ShakeOffsets(new Vector3(0, 0, strength), vibrato, randomness));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Path(target, () => target.localScale, x => target.localScale = x, duration,
                PunchOffsets(punch, vibrato, elasticity));
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness)
        {
            Transform tr = target.transform;
            return Path(target, () => tr.localPosition, x => tr.localPosition = x, duration,
                ShakeOffsets(new Vector3(strength, strength, 0), vibrato, randomness));
        }

        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.KillTarget(target, complete);
        }
    }
}
