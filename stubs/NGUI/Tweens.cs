// Stand-in for NGUI's tweens and EventDelegate: tweens run on the frame loop, set their value, and call their onFinished delegates when they end.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A call to make later: a callback, or a method (no parameters) by name on a target that a prefab names and Instantiate remaps.</summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (!mTarget || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo m = Frames.Find(mTarget.GetType(), mMethodName, 0);
        if (m == null) { Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()"); return false; }
        m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
        return true;
    }

    bool Same(EventDelegate other)
    {
        return mCallback != null ? mCallback.Equals(other.mCallback) : other.mCallback == null && ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
    }

    /// <summary>Runs every delegate of the list in order.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null) del.Execute();
        }
    }

    /// <summary>Adds the callback unless the list already holds the same call.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate ev = new EventDelegate(callback);
        foreach (EventDelegate del in list)
            if (del != null && del.Same(ev)) return del;
        list.Add(ev);
        return ev;
    }
}

/// <summary>
/// Moves a value from its start (factor 0) to its end (factor 1) over duration seconds, after delay seconds, while enabled.
/// Once: stops at the end, disables itself and runs onFinished. Loop: starts over. PingPong: turns back at each end.
/// Time is unscaled unless ignoreTimeScale is false. Plain UITweener changes nothing (a blank placeholder still times and finishes).
/// </summary>
public class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float m_factor;
    float m_direction = 1f;
    bool m_started;
    float m_startTime;

    void OnDisable() { m_started = false; }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!m_started)
        {
            delta = 0f;
            m_started = true;
            m_startTime = now + delay;
        }
        if (now < m_startTime) return;

        m_factor += duration > 0f ? m_direction * delta / duration : m_direction * 2f;
        if (style == Style.Loop && (m_factor > 1f || m_factor < 0f))
        {
            m_factor -= Mathf.Floor(m_factor);
        }
        else if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f))
        {
            m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
            m_direction = -m_direction;
            m_factor = Mathf.Clamp01(m_factor);
        }

        if (style == Style.Once && (m_factor > 1f || m_factor < 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            Sample(m_factor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            Sample(m_factor, false);
        }
    }

    /// <summary>Plays towards the end (forward) or the start; enables the tween and takes its first step at once.</summary>
    public void Play(bool forward)
    {
        m_direction = forward ? 1f : -1f;
        if (!enabled)
        {
            enabled = true;
            m_started = false;
        }
        Update();
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Goes back to where the current direction starts (factor 0 forward, 1 in reverse) and restarts the delay.</summary>
    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = m_direction < 0f ? 1f : 0f;
        Sample(m_factor, false);
    }

    public void Sample(float factor, bool isFinished) { OnUpdate(factor, isFinished); }

    protected virtual void OnUpdate(float factor, bool isFinished) { }

    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Transform cachedTransform { get { return transform; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 v = Vector3.LerpUnclamped(from, to, factor);
        if (worldSpace) transform.position = v; else transform.localPosition = v;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.LerpUnclamped(from, to, factor); }
}

/// <summary>Fades the widget or panel on its object (or the first widget below it).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float a = Mathf.LerpUnclamped(from, to, factor);
        UIPanel panel = GetComponent<UIPanel>();
        UIWidget widget = GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>(true);
        if (panel) panel.alpha = a;
        else if (widget) widget.alpha = a;
    }
}

/// <summary>Moves, turns and scales its object from one transform to another (from the object's own start when from is missing).</summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    Vector3 m_startPos, m_startScale;
    Quaternion m_startRot;
    bool m_hasStart;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (!to) return;
        if (!from && !m_hasStart)
        {
            m_hasStart = true;
            m_startPos = transform.position;
            m_startRot = transform.rotation;
            m_startScale = transform.localScale;
        }
        Vector3 pos = from ? from.position : m_startPos;
        Vector3 scale = from ? from.localScale : m_startScale;
        Quaternion rot = from ? from.rotation : m_startRot;
        transform.position = Vector3.LerpUnclamped(pos, to.position, factor);
        transform.localScale = Vector3.LerpUnclamped(scale, to.localScale, factor);
        transform.rotation = Blend(rot, to.rotation, factor);
    }

    static Quaternion Blend(Quaternion a, Quaternion b, float t)
    {
        if (Quaternion.Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        Quaternion q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return n > 0f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : b;
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget) widget.width = Mathf.RoundToInt(Mathf.LerpUnclamped(from, to, factor));
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget) widget.height = Mathf.RoundToInt(Mathf.LerpUnclamped(from, to, factor));
    }
}

/// <summary>Fills the sprite on its object (its fillAmount).</summary>
public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite) sprite.fillAmount = Mathf.LerpUnclamped(from, to, factor);
    }
}
