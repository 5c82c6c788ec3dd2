// Stand-in for the LeanTween asset: tweens of position and UI alpha with easing, stepped each
// frame by Time.deltaTime, or by dtManual once a customization sets it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInQuad,
    easeInOutQuad,
}

public class LTDescr
{
    internal Action<float> apply;
    internal float duration;
    internal float passed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad:
                return t * (2 - t);
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static float manualDelta;
    private static bool manualTime;

    static LeanTween()
    {
        Engine.Updated += Update;
        Engine.Cleared += () =>
        {
            tweens.Clear();
            manualTime = false;
        };
    }

    /// <summary>When set, tweens step by this instead of Time.deltaTime.</summary>
    public static float dtManual
    {
        get => manualDelta;
        set
        {
            manualDelta = value;
            manualTime = true;
        }
    }

    public static void init(int maxSimultaneousTweens)
    {
        tweens.Capacity = Math.Max(tweens.Capacity, maxSimultaneousTweens);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.position;
        return Add(time, t => transform.position = Vector3.Lerp(from, to, t), gameObject);
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Graphic graphic = rectTransform.GetComponent<Graphic>();
        float from = graphic.color.a;
        return Add(time, t =>
        {
            Color c = graphic.color;
            c.a = from + (to - from) * t;
            graphic.color = c;
        }, rectTransform.gameObject);
    }

    private static LTDescr Add(float time, Action<float> apply, GameObject target)
    {
        var descr = new LTDescr { duration = time };
        descr.apply = t =>
        {
            if (target)
            {
                apply(t);
            }
        };
        tweens.Add(descr);
        return descr;
    }

    private static void Update()
    {
        float delta = manualTime ? manualDelta : Time.deltaTime;
        foreach (var tween in tweens.ToArray())
        {
            tween.passed += delta;
            float ratio = tween.duration <= 0 ? 1f : Mathf.Clamp01(tween.passed / tween.duration);
            tween.apply(tween.Eased(ratio));
            if (ratio >= 1f)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
