// Stand-in for DOTween's Tween, Tweener and Sequence: a tween waits out its delay, reads its start
// value when it starts, runs its duration with its ease, then calls OnComplete.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Only one-shot forward playback exists here, with no loops, rewind or restart as DOTween's
    /// Tween offers.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal bool speedBased;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true;
        internal bool active = true;
        internal TweenCallback onComplete;
        bool started;

        internal Tween(object target)
        {
            this.target = target;
            DOTween.Add(this);
        }

        // Runs dt seconds; gives the time left over once the tween has finished, or -1 while it runs.
        internal float Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return -1f;
                }
                dt = -delay;
                delay = 0f;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            float left = Run(dt);
            if (left >= 0f)
            {
                active = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            return left;
        }

        internal void Kill(bool complete)
        {
            if (complete && active)
            {
                Advance(1e9f);
            }
            active = false;
        }

        internal virtual void Begin()
        {
        }

        internal abstract float Run(float dt);
    }

    internal delegate Action<float> TweenSetup(out float length);

    public class Tweener : Tween
    {
        readonly TweenSetup setup;
        Action<float> apply;
        float duration;
        float elapsed;

        internal Tweener(object target, float duration, TweenSetup setup) : base(target)
        {
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Begin()
        {
            float length;
            apply = setup(out length);
            if (speedBased)
            {
                duration = duration > 0f ? length / duration : 0f;
            }
        }

        internal override float Run(float dt)
        {
            elapsed += dt;
            if (elapsed >= duration - 1e-4f)
            {
                apply(1f);
                return Math.Max(0f, elapsed - duration);
            }
            apply(DOTween.Evaluate(ease, elapsed / duration));
            return -1f;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<object> items = new List<object>();
        int index;

        internal Sequence() : base(null)
        {
        }

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(callback);
            return this;
        }

        /// <summary>
        /// A Sequence's own ease is never read here, so SetEase on a Sequence has no effect, while
        /// DOTween eases a Sequence's whole timeline.
        /// </summary>
        internal override float Run(float dt)
        {
            while (index < items.Count)
            {
                TweenCallback callback = items[index] as TweenCallback;
                if (callback != null)
                {
                    index++;
                    callback();
                    continue;
                }
                Tween t = (Tween)items[index];
                if (t.active)
                {
                    dt = t.Advance(dt);
                    if (dt < 0f)
                    {
                        return -1f;
                    }
                }
                index++;
            }
            return dt;
        }
    }
}
