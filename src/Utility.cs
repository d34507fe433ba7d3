using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Easing curves, the playlist shuffle and the fades that the scripts run as coroutines.
/// </summary>
public static class Utility {

    public enum EaseType
    {
        None,
        In,
        InOut
    }

    /// <summary>
    /// Maps t from 0 to 1 onto the curve: None is linear, In starts slowly, InOut starts and ends slowly.
    /// </summary>
    public static float Ease(float t, EaseType type)
    {
        if (type == EaseType.In)
        {
            return t * t;
        }
        if (type == EaseType.InOut)
        {
            return t * t * (3 - 2 * t);
        }
        return t;
    }

    /// <summary>
    /// Shuffles in place: each slot from the end takes a random item of those not yet placed.
    /// </summary>
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rand = UnityEngine.Random.Range(0, i + 1);
            T buf = list[i];
            list[i] = list[rand];
            list[rand] = buf;
        }
    }

    public static IEnumerator fadeAudioSource(AudioSource audioSource, float from, float to, float duration, EaseType type)
    {
        return fade(value => audioSource.volume = value, from, to, duration, type);
    }

    public static IEnumerator fadeUILabel(UILabel label, float from, float to, float duration, EaseType type)
    {
        return fade(value => label.alpha = value, from, to, duration, type);
    }

    public static IEnumerator fadeUI2DSprite(UI2DSprite sprite, float from, float to, float duration, EaseType type)
    {
        return fade(value => sprite.alpha = value, from, to, duration, type);
    }

    public static IEnumerator fadeUIPanel(UIPanel panel, float from, float to, float duration, EaseType type)
    {
        return fade(value => panel.alpha = value, from, to, duration, type);
    }

    /// <summary>
    /// Moves a value from from to to over duration seconds, a step each frame, and ends exactly on to.
    /// </summary>
    private static IEnumerator fade(Action<float> set, float from, float to, float duration, EaseType type)
    {
        float speed = 1f / duration;

        float t = 0.0f;
        while (t < 1)
        {
            set(Mathf.Lerp(from, to, Ease(t, type)));
            yield return 0;
            t += Time.deltaTime * speed;
        }

        set(to);
    }
}
