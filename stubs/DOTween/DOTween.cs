// Stand-in for DOTween's DG.Tweening.DOTween, TweenCallback and enums: a small tween runner that the
// engine stand-in's frame loop drives once a frame (Engine.AfterUpdate), on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of DOTween's eases exist here, and Evaluate treats any other value as OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static int lastFrame;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween t)
        {
            // When the frame count starts over lower than the last one seen, the tweens left from
            // before are dropped; DOTween itself makes no such frame check.
            if (Time.frameCount < lastFrame)
            {
                tweens.Clear();
            }
            lastFrame = Time.frameCount;
            tweens.Add(t);
            Engine.AfterUpdate -= Step;
            Engine.AfterUpdate += Step;
        }

        static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && !o)
                {
                    t.active = false;
                }
                if (!t.active || !t.playing)
                {
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Engine.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void ForTarget(object target, Action<Tween> action)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    action(t);
                }
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return t * (2f - t);
            }
        }
    }
}
