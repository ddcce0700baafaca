// Stands in for DOTween (Demigiant, namespace DG.Tweening): tweens advance on EngineHost.FrameUpdate by
// Time.deltaTime with DOTween's default ease (OutQuad), from the value when they first run, and call
// OnComplete once at the end. A tween whose target object is destroyed stops. EngineHost.Resetting clears all.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T x);

    public class Tweener
    {
        internal UnityEngine.Object m_target;
        internal bool m_hasTarget;
        internal float m_duration;
        internal float m_elapsed;
        internal bool m_started;
        internal Action m_start;
        internal Action<float> m_apply;
        TweenCallback m_onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            m_onComplete = action;
            return this;
        }

        // Returns true once the tween is over (finished or its target destroyed).
        internal bool Advance(float dt)
        {
            if (m_hasTarget && m_target == null) return true;
            if (!m_started) { m_started = true; m_start(); }
            m_elapsed += dt;
            bool done = m_elapsed >= m_duration - 1e-4f;
            float t = done ? 1f : m_elapsed / m_duration;
            m_apply(1f - (1f - t) * (1f - t));
            if (done && m_onComplete != null) m_onComplete();
            return done;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> s_tweens = new List<Tweener>();

        static DOTween()
        {
            // Here tweens advance once per frame, after every LateUpdate. DOTween's default update
            // type advances them in the Update of its own component instead.
            EngineHost.FrameUpdate += Update;
            EngineHost.Resetting += () => s_tweens.Clear();
        }

        static void Update()
        {
            // Tweens added by callbacks during this pass start next frame.
            Tweener[] running = s_tweens.ToArray();
            foreach (Tweener tw in running)
            {
                if (tw.Advance(Time.deltaTime)) s_tweens.Remove(tw);
            }
        }

        internal static Tweener Add<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp)
        {
            T from = default(T);
            Tweener tw = new Tweener();
            tw.m_target = target;
            tw.m_hasTarget = !ReferenceEquals(target, null);
            tw.m_duration = duration;
            tw.m_start = () => from = get();
            tw.m_apply = t => set(lerp(from, end, t));
            s_tweens.Add(tw);
            return tw;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add<float>(null, () => getter(), x => setter(x), endValue, duration, (a, b, t) => a + (b - a) * t);
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.position.x,
                x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration, Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.position.y,
                y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z),
                endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        // Real DOTween has one for Image and one for Text; both are Graphics here.
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)));
        }
    }
}
