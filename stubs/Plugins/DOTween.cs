// Stand-in for the DOTween plugin's DOTweenAnimation component and its RectTransform.DOAnchorPosY
// shortcut (plain; only the members this project calls). Tweens run linearly with the frames,
// driven by StubEngine.FrameTick, and stay alive when complete (as with autoKill off).
using System;
using UnityEngine;

namespace DG.Tweening
{
    // this moves a value from its start to its end over a duration, one step per frame
    public class Tweener
    {
        private readonly UnityEngine.Object target;
        private readonly Action<float> apply;
        private readonly float duration;

        public float Elapsed { get; private set; }
        public bool IsPlaying { get; private set; }
        private bool IsComplete => Elapsed >= duration;

        // this takes the object animated (the tween stops once it is destroyed) and what to do at a progress 0..1
        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.apply = apply;
            this.duration = duration;
        }

        // this resumes the tween; a complete tween stays complete
        internal void Play()
        {
            if (IsPlaying || IsComplete)
            {
                return;
            }
            IsPlaying = true;
            StubEngine.FrameTick += Step;
        }

        // this stops the tween and puts its value back to the start
        internal void Rewind()
        {
            Stop();
            Elapsed = 0f;
            apply(0f);
        }

        private void Stop()
        {
            IsPlaying = false;
            StubEngine.FrameTick -= Step;
        }

        private void Step()
        {
            if (target == null)
            {
                Stop();
                return;
            }
            Elapsed = Math.Min(Elapsed + Time.deltaTime, duration);
            apply(duration > 0f ? Elapsed / duration : 1f);
            if (IsComplete)
            {
                Stop();
            }
        }
    }

    // this is a tween set up on an object; here it animates only its own progress 0..1
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public float duration = 1f;

        [NonSerialized]
        private Tweener tween;

        private Tweener Tween => tween ??= new Tweener(this, duration, p => { });

        public bool IsPlaying => tween != null && tween.IsPlaying;
        public float Elapsed => tween == null ? 0f : tween.Elapsed;

        public void DOPlay()
        {
            Tween.Play();
        }

        public void DOPlayById(string id)
        {
            if (id == this.id)
            {
                Tween.Play();
            }
        }

        public void DORewind()
        {
            Tween.Rewind();
        }
    }

    public static class ShortcutExtensions
    {
        // this moves anchoredPosition.y from where it is now to endValue; snapping rounds each step
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.anchoredPosition.y;
            Tweener tween = new Tweener(target, duration, p =>
            {
                float y = start + (endValue - start) * p;
                Vector2 pos = target.anchoredPosition;
                pos.y = snapping ? (float)Math.Round(y) : y;
                target.anchoredPosition = pos;
            });
            tween.Play();
            return tween;
        }
    }
}
