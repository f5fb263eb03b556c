// Stand-in for the LeanTween tweening package: move and scale of a RectTransform as timed tweens
// that a hidden object drives each frame, as LeanTween's own does.
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    class Tween
    {
        public RectTransform rect;
        public Vector3 from, to;
        public float time, elapsed;
        public bool isScale;
    }

    static readonly List<Tween> tweens = new List<Tween>();
    static Runner runner;

    /// <summary>
    /// Returns nothing here, unlike LeanTween, whose move and scale return an LTDescr for chaining
    /// options such as ease or callbacks.
    /// </summary>
    public static void move(RectTransform rect, Vector3 to, float time) => Add(new Tween { rect = rect, from = rect.localPosition, to = to, time = time });
    public static void scale(RectTransform rect, Vector3 to, float time) => Add(new Tween { rect = rect, from = rect.localScale, to = to, time = time, isScale = true });

    static void Add(Tween tween)
    {
        if (!runner)
        {
            tweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        tweens.Add(tween);
    }

    class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.elapsed += Time.deltaTime;
                Vector3 value = Vector3.Lerp(t.from, t.to, t.time > 0 ? t.elapsed / t.time : 1);
                if (t.isScale)
                    t.rect.localScale = value;
                else
                    t.rect.localPosition = value;
                if (t.elapsed >= t.time)
                    tweens.Remove(t);
            }
        }
    }
}
