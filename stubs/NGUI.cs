// Stand-in for NGUI (the UI library the game's prefabs use): widgets that hold what they show, and tweens that
// really tween while enabled and then call onFinished. Only the members that the game's scripts call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public static void Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        list.Add(new EventDelegate(call));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToList()) d.callback();
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISpriteAnimation : MonoBehaviour { }

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float fFactor;

    protected abstract void OnUpdate(float factor);

    void Update()
    {
        fFactor = duration <= 0f ? 1f : fFactor + Time.deltaTime / duration;
        OnUpdate(Mathf.Clamp01(fFactor));
        if (fFactor < 1f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    public void ResetToBeginning()
    {
        fFactor = 0f;
        OnUpdate(0f);
    }

    public void Play() { enabled = true; }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f, value = 1f;
    protected override void OnUpdate(float factor) { value = from + (to - from) * factor; }
}

// Stand-in for NGUIUtilScalableUIRoot, an outside NGUI utility script that sizes the UI Root to the screen.
// The game only fetches it as a component; nothing calls a member of it.
public class NGUIUtilScalableUIRoot : MonoBehaviour
{
}
