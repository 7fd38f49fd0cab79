// Replacement for the iTween animation library: the tweens the game starts (value, move, scale,
// rotate, punch), each a component on its object advanced every frame, with its callbacks sent by
// SendMessage. Keys are case-insensitive.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only five ease types exist in this stub; iTween has many more, and any other name given as
    /// easetype makes Enum.Parse throw here.
    /// </summary>
    public enum EaseType { linear, easeOutBack, easeOutBounce, easeOutExpo, easeOutCirc }

    static List<iTween> tweens = new List<iTween>();

    string kind, tweenName;
    Hashtable args;
    EaseType easeType;
    float time, delay, elapsed, lastRealTime;
    bool begun, loop, ignoreTimeScale, isLocal;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args) { start(target, "value", args); }
    public static void MoveTo(GameObject target, Hashtable args) { start(target, "move", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { start(target, "scale", args); }
    public static void RotateTo(GameObject target, Hashtable args) { start(target, "rotate", args); }
    public static void PunchPosition(GameObject target, Hashtable args) { start(target, "punch", args); }

    public static void StopByName(string name)
    {
        foreach (iTween tween in tweens.ToArray())
            if (tween.tweenName == name)
                tween.stop();
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in tweens.ToArray())
            if (tween.tweenName == name && tween.gameObject == target)
                tween.stop();
    }

    static void start(GameObject target, string kind, Hashtable args)
    {
        Hashtable keys = new Hashtable();
        foreach (DictionaryEntry e in args)
            keys[((string)e.Key).ToLowerInvariant()] = e.Value;
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = keys;
        tween.tweenName = keys["name"] as string;
        tween.time = keys.ContainsKey("time") ? Convert.ToSingle(keys["time"]) : 1;
        tween.delay = keys.ContainsKey("delay") ? Convert.ToSingle(keys["delay"]) : 0;
        tween.easeType = keys.ContainsKey("easetype") ? (EaseType)Enum.Parse(typeof(EaseType), keys["easetype"].ToString()) : EaseType.linear;
        // Only the string "loop" repeats here; iTween's pingPong looping is not imitated, and such
        // a tween runs once.
        tween.loop = "loop".Equals(keys["looptype"]);
        tween.ignoreTimeScale = true.Equals(keys["ignoretimescale"]);
        tween.isLocal = true.Equals(keys["islocal"]);
        tween.lastRealTime = Time.realtimeSinceStartup;
        tweens.RemoveAll(t => !t);
        tweens.Add(tween);
    }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
        lastRealTime = Time.realtimeSinceStartup;
        if (!begun)
        {
            if (elapsed < delay)
                return;
            elapsed -= delay;
            begin();
            send("onstart", null);
            if (!enabled)
                return;
        }
        float p = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        float e = ease(p);
        if (kind == "value")
            send("onupdate", from.x + (to.x - from.x) * e);
        else if (kind == "punch")
            setPosition(from + to * (MathF.Sin(p * MathF.PI * 3) * (1 - p)));
        else
        {
            Vector3 v = from + (to - from) * e;
            if (kind == "move")
                setPosition(v);
            else if (kind == "scale")
                transform.localScale = v;
            else if (isLocal)
                transform.localEulerAngles = v;
            else
                transform.eulerAngles = v;
        }
        if (!enabled || p < 1)
            return;
        if (loop)
            elapsed = 0;
        else
        {
            stop();
            send("oncomplete", null);
        }
    }

    // Takes the start values when the delay is over.
    void begin()
    {
        begun = true;
        if (kind == "value")
        {
            // Only float from and to values are read here, unlike iTween's ValueTo, which also
            // tweens vectors, colours and rects.
            from.x = Convert.ToSingle(args["from"]);
            to.x = Convert.ToSingle(args["to"]);
            return;
        }
        from = kind == "scale" ? transform.localScale
            : kind == "rotate" ? (isLocal ? transform.localEulerAngles : transform.eulerAngles)
            : isLocal ? transform.localPosition : transform.position;
        to = kind == "punch" ? Vector3.zero : from;
        if (args["rotation"] is Vector3)
            to = (Vector3)args["rotation"];
        if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
    }

    void setPosition(Vector3 v)
    {
        if (isLocal)
            transform.localPosition = v;
        else
            transform.position = v;
    }

    float ease(float p)
    {
        switch (easeType)
        {
            case EaseType.easeOutBack:
                float q = p - 1;
                return q * q * (2.70158f * q + 1.70158f) + 1;
            case EaseType.easeOutBounce:
                if (p < 1 / 2.75f) return 7.5625f * p * p;
                if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                p -= 2.625f / 2.75f;
                return 7.5625f * p * p + 0.984375f;
            case EaseType.easeOutExpo:
                return p >= 1 ? 1 : 1 - MathF.Pow(2, -10 * p);
            case EaseType.easeOutCirc:
                return MathF.Sqrt(1 - (p - 1) * (p - 1));
            default:
                return p;
        }
    }

    // Sends the callback named under the key to its target, the tweened object by default.
    void send(string key, object value)
    {
        string callback = args[key] as string;
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        if (callback != null)
            target.SendMessage(callback, value, SendMessageOptions.DontRequireReceiver);
    }

    void stop()
    {
        tweens.Remove(this);
        enabled = false;
        Destroy(this);
    }
}
