using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coroutines that animate UI along a curve: the curve is read from 0 to 1 at speed per second of
/// unscaled time (menus animate while the game is paused), then the callback runs.
/// </summary>
public static class UIAnimations
{
    public static IEnumerator Fade(this CanvasGroup canvasGroup, AnimationCurve curve, float from, float to, float speed, Action callback = null)
    {
        return Animate(speed, callback, t => canvasGroup.alpha = Mathf.LerpUnclamped(from, to, curve.Evaluate(t)));
    }

    public static IEnumerator LerpColor(this Image image, AnimationCurve curve, Color from, Color to, float speed, Action callback = null)
    {
        return Animate(speed, callback, t => image.color = Color.LerpUnclamped(from, to, curve.Evaluate(t)));
    }

    public static IEnumerator Scale(this RectTransform rectTransform, AnimationCurve curve, Vector3 from, Vector3 to, float speed, Action callback = null)
    {
        return Animate(speed, callback, t => rectTransform.localScale = Vector3.LerpUnclamped(from, to, curve.Evaluate(t)));
    }

    /// <summary>
    /// Fades the group, moves the rect from where it is to the anchored position moveTo, and scales it.
    /// </summary>
    public static IEnumerator MoveFadeScale(this CanvasGroup canvasGroup, RectTransform rectTransform, AnimationCurve curve, float fromAlpha, float toAlpha, Vector2 moveTo, Vector3 fromScale, Vector3 toScale, float speed, Action callback = null)
    {
        Vector2 fromPosition = rectTransform.anchoredPosition;
        return Animate(speed, callback, t =>
        {
            float value = curve.Evaluate(t);
            canvasGroup.alpha = Mathf.LerpUnclamped(fromAlpha, toAlpha, value);
            rectTransform.anchoredPosition = Vector2.LerpUnclamped(fromPosition, moveTo, value);
            rectTransform.localScale = Vector3.LerpUnclamped(fromScale, toScale, value);
        });
    }

    private static IEnumerator Animate(float speed, Action callback, Action<float> apply)
    {
        float timer = 0f;
        apply(0f);
        while (timer < 1f)
        {
            yield return null;
            timer = Mathf.Min(1f, timer + Time.unscaledDeltaTime * speed);
            apply(timer);
        }
        callback?.Invoke();
    }
}
