// Stand-in for the DOTween add-on (DG.Tweening): only DOLocalMoveX, a linear move of localPosition.x
// in scaled time, run by a hidden component on the target. Leaves out easing, sequences, callbacks and tween control.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener { }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            var runner = target.GetComponent<LocalMoveXRunner>();
            if (!runner) runner = target.gameObject.AddComponent<LocalMoveXRunner>();
            runner.Begin(endValue, duration);
            return new Tweener();
        }
    }

    // A new tween on the same target replaces the running one.
    class LocalMoveXRunner : MonoBehaviour
    {
        float from, to, duration, time;

        internal void Begin(float end, float d)
        {
            from = transform.localPosition.x; to = end; duration = d; time = 0; enabled = true;
        }

        void Update()
        {
            time += Time.deltaTime;
            var p = transform.localPosition;
            p.x = time >= duration ? to : Mathf.Lerp(from, to, time / duration);
            transform.localPosition = p;
            if (time >= duration) enabled = false;
        }
    }
}
