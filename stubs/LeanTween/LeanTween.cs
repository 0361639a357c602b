// Stand-in for the LeanTween library (LeanTween, LTDescr, LTSeq, LeanTweenType): tweens move their values on unscaled time with the named eases.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only these four of LeanTween's ease types exist in this stub; LeanTween's own enum has many
/// more, such as easeOutQuad.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInBack,
    easeOutBack,
    easeOutBounce
}

public class LTDescr
{
    private readonly Func<Action<float>> _begin;
    private Action<float> _apply;
    private float _passed;
    private LeanTweenType _ease = LeanTweenType.linear;
    private Action _onComplete;

    internal LTDescr(int id, GameObject target, float time, Func<Action<float>> begin)
    {
        this.id = id;
        Target = target;
        Duration = time;
        _begin = begin;
    }

    public int id { get; }

    internal GameObject Target { get; }

    internal float Duration { get; }

    internal float Delay { get; set; }

    internal int SequenceId { get; set; } = -1;

    internal bool IsCancelled { get; set; }

    public LTDescr setEase(LeanTweenType easeType)
    {
        _ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        Delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    /// <summary>The callback is given null, the tween's completion parameter.</summary>
    public LTDescr setOnComplete(Action<object> onComplete) => setOnComplete(() => onComplete(null));

    /// <summary>Moves the value on; true once the tween has finished.</summary>
    internal bool Advance(float deltaTime)
    {
        // Unscaled time keeps these tweens and their delays running while Time.timeScale is 0.
        // LeanTween itself steps its tweens on scaled Time.deltaTime unless a tween is set to
        // ignore the time scale.
        _passed += deltaTime;
        if (_passed < Delay)
        {
            return false;
        }

        _apply ??= _begin();
        var ratio = Duration > 0f ? Math.Min(1f, (_passed - Delay) / Duration) : 1f;
        _apply(Ease(ratio));
        return ratio >= 1f;
    }

    internal void FireComplete() => _onComplete?.Invoke();

    private float Ease(float t)
    {
        const float back = 1.70158f;
        switch (_ease)
        {
            case LeanTweenType.easeInBack:
                return t * t * ((back + 1f) * t - back);
            case LeanTweenType.easeOutBack:
                var u = t - 1f;
                return u * u * ((back + 1f) * u + back) + 1f;
            case LeanTweenType.easeOutBounce:
                if (t < 1f / 2.75f)
                {
                    return 7.5625f * t * t;
                }

                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }

                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }

                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                return t;
        }
    }
}

/// <summary>Steps that run one after another: each appended tween starts when the steps before it have ended.</summary>
public class LTSeq
{
    private float _totalDelay;

    internal LTSeq(int id)
    {
        this.id = id;
    }

    public int id { get; }

    public LTSeq append(LTDescr tween)
    {
        tween.Delay = _totalDelay;
        tween.SequenceId = id;
        _totalDelay += tween.Duration;
        return this;
    }

    public LTSeq append(float delay)
    {
        _totalDelay += delay;
        return this;
    }

    public LTSeq append(Action callback) => append(LeanTween.Add(null, 0f, () => t => { }).setOnComplete(callback));
}

public static class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static int _lastId;

    /// <summary>Stops the tweens without completing them.</summary>
    public static void cancel(GameObject gameObject) => Cancel(tween => ReferenceEquals(tween.Target, gameObject));

    public static void cancel(RectTransform rectTransform) => cancel(rectTransform.gameObject);

    /// <summary>Stops the tween, or every step of the sequence, with that id.</summary>
    public static void cancel(int uniqueId) => Cancel(tween => tween.id == uniqueId || tween.SequenceId == uniqueId);

    public static LTSeq sequence(bool initSequence) => new LTSeq(++_lastId);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, () =>
        {
            var from = gameObject.transform.localScale;
            return t => gameObject.transform.localScale = from + (to - from) * t;
        });

    /// <summary>Fades the alpha of the Graphic on that object.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        var graphic = rectTrans.GetComponent<Graphic>();
        return Add(rectTrans.gameObject, time, () =>
        {
            var from = graphic.color.a;
            return t =>
            {
                var color = graphic.color;
                color.a = from + (to - from) * t;
                graphic.color = color;
            };
        });
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) =>
        Add(canvasGroup.gameObject, time, () =>
        {
            var from = canvasGroup.alpha;
            return t => canvasGroup.alpha = from + (to - from) * t;
        });

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) =>
        Add(gameObject, time, () =>
        {
            var from = gameObject.transform.localPosition.y;
            return t =>
            {
                var position = gameObject.transform.localPosition;
                position.y = from + (to - from) * t;
                gameObject.transform.localPosition = position;
            };
        });

    /// <summary>A tween whose begin runs after its delay, reads the start value and returns how to apply an eased ratio.</summary>
    internal static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        var tween = new LTDescr(++_lastId, target, time, begin);
        _tweens.Add(tween);
        return tween;
    }

    /// <summary>Called by the engine loop once a frame, after Update and coroutines; tweens of destroyed objects are dropped.</summary>
    internal static void Tick(float unscaledDeltaTime)
    {
        foreach (var tween in _tweens.ToArray())
        {
            if (tween.IsCancelled)
            {
                continue;
            }

            if (!ReferenceEquals(tween.Target, null) && !tween.Target)
            {
                _tweens.Remove(tween);
            }
            else if (tween.Advance(unscaledDeltaTime))
            {
                _tweens.Remove(tween);
                tween.FireComplete();
            }
        }
    }

    internal static void Reset() => _tweens.Clear();

    private static void Cancel(Predicate<LTDescr> match)
    {
        foreach (var tween in _tweens.FindAll(match))
        {
            tween.IsCancelled = true;
        }

        _tweens.RemoveAll(match);
    }
}
