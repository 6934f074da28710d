// Stand-in for the iTween kit: MoveBy / RotateBy tweens (time, delay, easeType, loopType) run by a component on the target.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { Move, Rotate }

    private Kind m_Kind;
    private Vector3 m_Amount;
    private float m_Time = 1f;
    private float m_Delay;
    /// <summary>
    /// This defaults to linear, whereas iTween itself defaults to easeOutExpo.
    /// </summary>
    private string m_EaseType = "linear";
    private string m_LoopType = "none";

    private float m_Percent;
    private float m_Applied;
    private bool m_Reverse;

    /// <summary>Key/value pairs into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Moves the object by x/y/z (in its own axes) over the tween.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    /// <summary>Rotates the object by x/y/z full turns (x * 360 degrees) over the tween.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_Amount = new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
        tween.m_Time = Number(args, "time", 1f);
        tween.m_Delay = Number(args, "delay", 0f);
        if (args.ContainsKey("easeType")) tween.m_EaseType = args["easeType"].ToString();
        if (args.ContainsKey("loopType")) tween.m_LoopType = args["loopType"].ToString();
    }

    private static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key], CultureInfo.InvariantCulture) : fallback;
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        if (m_Delay > 0f)
        {
            m_Delay -= dt;
            if (m_Delay > 0f) return;
            dt = -m_Delay;
        }

        float step = m_Time > 0f ? dt / m_Time : 1f;
        m_Percent += m_Reverse ? -step : step;
        bool ended = m_Reverse ? m_Percent <= 0f : m_Percent >= 1f;
        m_Percent = Mathf.Clamp01(m_Percent);
        Apply(Ease(m_EaseType, m_Percent));
        if (!ended) return;

        // Every loop type except pingpong ends the tween and removes this component. That includes
        // loop, which iTween restarts from the beginning.
        if (m_LoopType.ToLowerInvariant() == "pingpong") m_Reverse = !m_Reverse;
        else Destroy(this);
    }

    /// <summary>Moves or rotates by the part of the amount between the last applied fraction and this one.</summary>
    private void Apply(float fraction)
    {
        Vector3 delta = m_Amount * (fraction - m_Applied);
        m_Applied = fraction;
        if (m_Kind == Kind.Move) transform.Translate(delta, Space.Self);
        else transform.Rotate(delta * 360f, Space.Self);
    }

    private static float Ease(string type, float t)
    {
        switch (type.ToLowerInvariant())
        {
            case "easeinoutexpo":
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
            case "easeinoutback":
            {
                const float s = 1.70158f * 1.525f;
                float u = t * 2f;
                if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
                u -= 2f;
                return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
            }
            // Every ease name other than the two above runs linear here, whereas iTween has its
            // own curve for each of its ease types.
            default:
                return t;
        }
    }
}
