// Stand-in for the iTween plug-in: a component added to the target that moves, rotates, scales, shakes or value-tweens it over time on the player loop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutExpo, easeOutSine, linear, spring }
    public enum LoopType { none }

    string type;
    Hashtable args;
    float time, delay, elapsed;
    EaseType ease;
    bool started;
    Vector3 from, to;
    float fromValue, toValue;

    public static Hashtable Hash(params object[] pairs)
    {
        Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < pairs.Length; i += 2)
            h[pairs[i]] = pairs[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void RotateAdd(GameObject target, Vector3 amount, float time) { Launch(target, "rotateadd", Hash("amount", amount, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

    public static int Count(GameObject target, string type)
    {
        int n = 0;
        foreach (iTween t in target.GetComponents<iTween>())
            if (t.type.StartsWith(type, StringComparison.OrdinalIgnoreCase))
                n++;
        return n;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>())
        {
            t.enabled = false;
            Destroy(t);
        }
    }

    static void Launch(GameObject target, string type, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.type = type;
        t.args = args;
        // Only time, delay, easetype, speed, islocal and the callback keys are read; iTween's
        // other keys, such as looptype, are ignored here.
        t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        t.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
    }

    bool IsLocal { get { return args.Contains("islocal") && (bool)args["islocal"]; } }

    Vector3 Position
    {
        get { return IsLocal ? transform.localPosition : transform.position; }
        set { if (IsLocal) transform.localPosition = value; else transform.position = value; }
    }

    void Begin()
    {
        started = true;
        float distance = 0f;
        switch (type)
        {
            // The target must be a Vector3 under position, whereas iTween also takes a Transform
            // there or separate x, y and z keys.
            case "move": from = Position; to = (Vector3)args["position"]; distance = (to - from).magnitude; break;
            case "rotate":
                // Rotations always use world eulerAngles here, even with islocal set, unlike
                // iTween's RotateTo, which then rotates localEulerAngles.
                from = transform.eulerAngles;
                Vector3 r = (Vector3)args["rotation"];
                to = from + new Vector3(Mathf.DeltaAngle(from.x, r.x), Mathf.DeltaAngle(from.y, r.y), Mathf.DeltaAngle(from.z, r.z));
                distance = (to - from).magnitude;
                break;
            case "rotateadd": from = transform.eulerAngles; to = from + (Vector3)args["amount"]; break;
            case "scale": from = transform.localScale; to = (Vector3)args["scale"]; distance = (to - from).magnitude; break;
            case "shake": from = Position; to = (Vector3)args["amount"]; break;
            case "value": fromValue = Convert.ToSingle(args["from"]); toValue = Convert.ToSingle(args["to"]); distance = Math.Abs(toValue - fromValue); break;
        }
        if (args.Contains("speed"))
            time = distance / Convert.ToSingle(args["speed"]);
        Send("onstart", null);
    }

    void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!started)
            Begin();
        elapsed += Time.deltaTime;
        float p = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
        Apply(p);
        if (p < 1f)
            return;
        Destroy(this);
        Send("oncomplete", null);
    }

    void Apply(float p)
    {
        float e = Ease(p);
        switch (type)
        {
            case "move": Position = from + (to - from) * e; break;
            case "rotate":
            case "rotateadd": transform.eulerAngles = from + (to - from) * e; break;
            case "scale": transform.localScale = from + (to - from) * e; break;
            case "shake":
                float left = 1f - p;
                Position = from + (p < 1f ? new Vector3(to.x * UnityEngine.Random.Range(-1f, 1f), to.y * UnityEngine.Random.Range(-1f, 1f), to.z * UnityEngine.Random.Range(-1f, 1f)) * left : Vector3.zero);
                break;
            case "value": Send("onupdate", fromValue + (toValue - fromValue) * e); break;
        }
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.spring: return t + (float)(Math.Sin(t * Math.PI * (0.2 + 2.5 * t * t * t)) * Math.Pow(1 - t, 2.2)) * (1f + 1.2f * (1f - t));
            default: return t;
        }
    }

    void Send(string callback, object value)
    {
        if (!args.Contains(callback))
            return;
        GameObject target = args[callback + "target"] as GameObject ?? gameObject;
        object param = args.Contains(callback + "params") ? args[callback + "params"] : value;
        target.SendMessage((string)args[callback], param, SendMessageOptions.DontRequireReceiver);
    }
}
