// Stand-in for DOTween's shortcut extensions: the DO* tweens that src/ starts on transforms and UI
// elements, and DOKill/DOPause/DOPlay on the tweens of a target. Paths run from the current position
// through the waypoints (straight or Catmull-Rom) at an even pace; PathMode changes nothing here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // A tween of a Vector3 value: start read when the tween starts, end worked out from the start.
        static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            return new Tweener(target, duration, (out float length) =>
            {
                Vector3 from = get();
                Vector3 to = end(from);
                length = Vector3.Distance(from, to);
                return p => set(Vector3.LerpUnclamped(from, to, p));
            });
        }

        /// <summary>
        /// snapping is ignored here and in every other shortcut that takes it, while in DOTween
        /// true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.position, v => target.position = v, s => endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => new Vector3(target.position.x, 0f, 0f),
                v => target.position = new Vector3(v.x, target.position.y, target.position.z), s => new Vector3(endValue, 0f, 0f));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => new Vector3(0f, target.position.y, 0f),
                v => target.position = new Vector3(target.position.x, v.y, target.position.z), s => new Vector3(0f, endValue, 0f));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, s => endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => new Vector3(0f, target.localPosition.y, 0f),
                v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z), s => new Vector3(0f, endValue, 0f));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return To(target, duration, () => { start = target.localRotation; return Vector3.zero; },
                    v => target.localRotation = start * Quaternion.Euler(v), s => endValue);
            }
            return To(target, duration, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                s => mode == RotateMode.Fast ? Shortest(s, endValue) : endValue);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, duration, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v),
                s => mode == RotateMode.Fast ? Shortest(s, endValue) : endValue);
        }

        static Vector3 Shortest(Vector3 from, Vector3 to)
        {
            return from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, s => endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, s => endValue);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return To(target, duration, () => new Vector3(target.color.a, 0f, 0f),
                v => { Color c = target.color; c.a = v.x; target.color = c; }, s => new Vector3(endValue, 0f, 0f));
        }

        /// <summary>
        /// resolution and gizmoColor are ignored, so a CatmullRom path is always sampled at 16
        /// steps a segment. DOTween uses resolution for curve detail and gizmoColor to draw the
        /// path in the editor.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, false, path, duration, pathType);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, true, path, duration, pathType);
        }

        static Tweener Path(Transform target, bool local, Vector3[] path, float duration, PathType pathType)
        {
            return new Tweener(target, duration, (out float length) =>
            {
                List<Vector3> points = new List<Vector3> { local ? target.localPosition : target.position };
                points.AddRange(path);
                List<Vector3> line = pathType == PathType.CatmullRom ? CatmullRom(points) : points;
                float[] along = new float[line.Count];
                for (int i = 1; i < line.Count; i++)
                {
                    along[i] = along[i - 1] + Vector3.Distance(line[i - 1], line[i]);
                }
                float total = along[line.Count - 1];
                length = total;
                return p =>
                {
                    Vector3 v = line[line.Count - 1];
                    float d = p * total;
                    for (int i = 1; i < line.Count && p < 1f; i++)
                    {
                        if (along[i] >= d)
                        {
                            float span = along[i] - along[i - 1];
                            v = Vector3.Lerp(line[i - 1], line[i], span > 0f ? (d - along[i - 1]) / span : 1f);
                            break;
                        }
                    }
                    if (local)
                    {
                        target.localPosition = v;
                    }
                    else
                    {
                        target.position = v;
                    }
                };
            });
        }

        // Samples a Catmull-Rom curve through the points, 16 steps a segment.
        static List<Vector3> CatmullRom(List<Vector3> p)
        {
            List<Vector3> line = new List<Vector3> { p[0] };
            int n = p.Count;
            for (int i = 0; i < n - 1; i++)
            {
                Vector3 p0 = p[Mathf.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Mathf.Min(i + 2, n - 1)];
                for (int k = 1; k <= 16; k++)
                {
                    float t = k / 16f;
                    line.Add(k == 16 ? p2 : 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
                        + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t)));
                }
            }
            return line;
        }

        /// <summary>
        /// DOKill, DOPause and DOPlay return nothing here, while DOTween's versions return how many
        /// tweens they acted on.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.ForTarget(target, t => t.Kill(complete));
        }

        public static void DOPause(this Component target)
        {
            DOTween.ForTarget(target, t => t.playing = false);
        }

        public static void DOPlay(this Component target)
        {
            DOTween.ForTarget(target, t => t.playing = true);
        }

        /// <summary>
        /// No tween runs backwards in this stub, so this does the same as DOPlay; DOTween's version
        /// also turns a backwards tween forwards.
        /// </summary>
        public static void DOPlayForward(this Component target)
        {
            DOTween.ForTarget(target, t => t.playing = true);
        }
    }
}
