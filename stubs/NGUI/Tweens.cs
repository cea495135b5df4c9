// Stand-in for NGUI 2's tweens: UITweener and TweenPosition/TweenScale/TweenColor/TweenAlpha, and SpringPosition.
// An enabled tween goes in a straight line from `from` to `to` (or back) over `duration` seconds of real time, so it
// also runs while Time.timeScale is 0 (the pause screen). Data sets UITweener duration and each tween's from and to.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear }
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;

    bool forward = true;
    float done;       // 0 at from, 1 at to
    float lastTime;

    void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    // At the end of its way it calls onFinished(this) and eventReceiver's callWhenFinished(this), then stops unless
    // those turned it round or reset it.
    void Update()
    {
        float step = duration > 0f ? (Time.realtimeSinceStartup - lastTime) / duration : 1f;
        lastTime = Time.realtimeSinceStartup;
        done = Mathf.Clamp01(forward ? done + step : done - step);
        OnUpdate(done);
        if (done != End) return;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        if (done == End) enabled = false;
    }

    float End { get { return forward ? 1f : 0f; } }

    // Runs on from where it is, towards `to` (forward) or `from`.
    public void Play(bool forward)
    {
        this.forward = forward;
        enabled = true;
    }

    // Back to where the way in the current direction starts.
    public void Reset()
    {
        done = 1f - End;
        OnUpdate(done);
    }

    protected abstract void OnUpdate(float done);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float done) { transform.localPosition = Vector3.Lerp(from, to, done); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float done) { transform.localScale = Vector3.Lerp(from, to, done); }
}

// Colours the first widget on this object or its children.
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float done)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, done);
    }
}

// Fades the first widget on this object or its children.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float done)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null) w.alpha = Mathf.Lerp(from, to, done);
    }
}

// A spring as stiff as can be: its object is at the target on the next frame, and it stops.
public class SpringPosition : MonoBehaviour
{
    Vector3 target;

    void Update()
    {
        transform.localPosition = target;
        enabled = false;
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.enabled = true;
        return sp;
    }
}
