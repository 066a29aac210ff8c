using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A colour overlay that fades in (opaque) and out (clear) in half a second. The colour goes to a
/// SpriteRenderer or Image on the same object, if there is one.
/// </summary>
public class SpriteFadeInOut : MonoBehaviour
{
    public Color Color = Color.black;
    public float Duration = 0.5f;

    Tween Fading;

    public void FadeIn(Action onComplete = null)
    {
        Fade(1, onComplete);
    }

    public void FadeOut(Action onComplete = null)
    {
        Fade(0, onComplete);
    }

    void Fade(float alpha, Action onComplete)
    {
        Fading?.Kill();
        Fading = DOTween.To(() => Color.a, a => { Color.a = a; Apply(); }, alpha, Duration).OnComplete(() =>
        {
            // The alpha ends exactly at 0 or 1, which PublisherSplash tests.
            Color.a = alpha;
            Apply();
            onComplete?.Invoke();
        });
    }

    void Apply()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer) spriteRenderer.color = Color;
        var image = GetComponent<Image>();
        if (image) image.color = Color;
    }
}
