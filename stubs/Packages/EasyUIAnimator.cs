// Stand-in for the EasyUIAnimator package: UI moves and fades played over unscaled time by a hidden runner.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EasyUIAnimator
{
    public static class UIAnimator
    {
        // The rect's centre in world (screen) space, so moves between rects under different parents line up.
        public static Vector2 GetCenter(RectTransform rect)
        {
            Vector3 c = rect.TransformPoint(rect.rect.center);
            return new Vector2(c.x, c.y);
        }

        public static UIAnimation Move(RectTransform rect, Vector2 origin, Vector2 target, float duration)
        {
            return new UIAnimation(rect, duration, t =>
            {
                Vector2 now = GetCenter(rect), want = Vector2.Lerp(origin, target, t);
                rect.position += new Vector3(want.x - now.x, want.y - now.y, 0f);
            });
        }

        public static UIAnimation FadeOut(Graphic graphic, float duration)
        {
            float start = graphic.color.a;
            return new UIAnimation(graphic, duration, t =>
            {
                Color c = graphic.color;
                c.a = Mathf.Lerp(start, 0f, t);
                graphic.color = c;
            });
        }
    }

    public class UIAnimation
    {
        internal readonly Object target;
        internal readonly float duration;
        internal readonly System.Action<float> apply;
        internal float elapsed;

        internal UIAnimation(Object target, float duration, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
        }

        public void Play()
        {
            elapsed = 0f;
            if (target == null) return;
            apply(duration > 0f ? 0f : 1f);
            if (duration > 0f) UIAnimationRunner.Get().Add(this);
        }

        // Advances by dt; false once finished or its target is gone.
        internal bool Step(float dt)
        {
            if (target == null) return false;
            elapsed += dt;
            apply(Mathf.Clamp01(elapsed / duration));
            return elapsed < duration;
        }
    }

    internal class UIAnimationRunner : MonoBehaviour
    {
        static UIAnimationRunner instance;
        readonly List<UIAnimation> playing = new List<UIAnimation>();

        internal static UIAnimationRunner Get()
        {
            if (instance == null)
            {
                var go = new GameObject("EasyUIAnimator");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UIAnimationRunner>();
            }
            return instance;
        }

        internal void Add(UIAnimation a) { if (!playing.Contains(a)) playing.Add(a); }

        void Update()
        {
            foreach (UIAnimation a in playing.ToArray())
                if (!a.Step(Time.unscaledDeltaTime)) playing.Remove(a);
        }
    }
}
