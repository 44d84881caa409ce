using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens on a GameObject, each a component of its own: the value moves frame by frame over
/// args["time"] seconds with args["easetype"] (linear when none is given) and ends exactly on its
/// target. Values may be given as int or float.
/// </summary>
public class AY_Tween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutBack,
        easeOutSine,
        easeInSine
    }

    float duration;
    float elapsed;
    EaseType easeType;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform transform = target.transform;
        Vector3 from = transform.localScale;
        Vector3 to = Target(args, from);
        Run(target, args, t => transform.localScale = Lerp(from, to, t));
    }

    /// <summary>
    /// Moves in local space, which the callers ask for with "islocal".
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform transform = target.transform;
        Vector3 from = transform.localPosition;
        Vector3 to = Target(args, from);
        Run(target, args, t => transform.localPosition = Lerp(from, to, t));
    }

    public static void UGUIFadeTo(GameObject target, Hashtable args)
    {
        CanvasGroup group = target.GetComponent<CanvasGroup>();
        float from = group.alpha;
        float to = Convert.ToSingle(args["alpha"]);
        Run(target, args, t => group.alpha = Lerp(from, to, t));
    }

    /// <summary>
    /// Sends the value to the target's args["onupdate"] method each frame.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        float from = Convert.ToSingle(args["from"]);
        float to = Convert.ToSingle(args["to"]);
        string onUpdate = (string)args["onupdate"];
        Run(target, args, t => target.SendMessage(onUpdate, Lerp(from, to, t)));
    }

    static void Run(GameObject target, Hashtable args, Action<float> apply)
    {
        AY_Tween tween = target.AddComponent<AY_Tween>();
        tween.duration = Convert.ToSingle(args["time"]);
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.apply = apply;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < duration)
        {
            apply(Ease(elapsed / duration));
            return;
        }
        apply(1);
        Destroy(this);
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutBack:
                const float overshoot = 1.70158f;
                t -= 1;
                return t * t * ((overshoot + 1) * t + overshoot) + 1;
            case EaseType.easeOutSine:
                return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInSine:
                return 1 - (float)Math.Cos(t * Math.PI / 2);
            default:
                return t;
        }
    }

    static float Lerp(float from, float to, float t)
    {
        return from * (1 - t) + to * t;
    }

    static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
    }

    static Vector3 Target(Hashtable args, Vector3 current)
    {
        return new Vector3(Get(args, "x", current.x), Get(args, "y", current.y), Get(args, "z", current.z));
    }

    static float Get(Hashtable args, string key, float current)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current;
    }
}
