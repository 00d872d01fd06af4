// Replaces the iTween tweening library: each tween is a component on its target that runs over
// "time" after "delay" (linear whatever the ease), calls "onupdate" each frame and "oncomplete" at the end.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutQuart, easeOutElastic, easeOutQuad }

    enum Kind { Move, Rotate, Scale, Shake, Fade, Value }

    Kind _kind;
    Hashtable _args;
    bool _from;
    bool _running;
    float _elapsed, _delay, _duration;
    bool _local, _unscaled;
    Vector3 _start, _end;
    Quaternion _startRotation, _endRotation;
    float _startValue, _endValue;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, false); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, false); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
    {
        if (target == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween._args = args is Hashtable h && h.Count > 0 ? new Hashtable(h, StringComparer.OrdinalIgnoreCase) : new Hashtable(StringComparer.OrdinalIgnoreCase);
        tween._kind = kind;
        tween._from = from;
        tween._duration = tween.Float("time", 1f);
        tween._delay = tween.Float("delay", 0f);
        tween._local = tween._args["islocal"] is bool b && b;
        tween._unscaled = tween._args["ignoretimescale"] is bool u && u;
    }

    float Float(string key, float fallback)
    {
        object v = _args[key];
        return v == null ? fallback : Convert.ToSingle(v);
    }

    Vector3 Pos { get { return _local ? transform.localPosition : transform.position; } set { if (_local) transform.localPosition = value; else transform.position = value; } }

    Vector3 Target(Vector3 current, string key)
    {
        object v = _args[key];
        if (v is Transform t) return key == "position" ? t.position : key == "scale" ? t.localScale : t.eulerAngles;
        if (v is Vector3 vec) return vec;
        if (v is Vector2 v2) return v2;
        return new Vector3(Float("x", current.x), Float("y", current.y), Float("z", current.z));
    }

    void Begin()
    {
        _running = true;
        switch (_kind)
        {
            case Kind.Move:
                _start = Pos;
                _end = Target(_start, "position");
                break;
            case Kind.Scale:
                _start = transform.localScale;
                _end = Target(_start, "scale");
                break;
            case Kind.Rotate:
                _startRotation = _local ? transform.localRotation : transform.rotation;
                _endRotation = Quaternion.Euler(Target(Vector3.zero, "rotation"));
                break;
            case Kind.Shake:
                _start = Pos;
                _end = Target(Vector3.zero, "amount");
                break;
            case Kind.Fade:
                _startValue = CurrentAlpha();
                _endValue = Float("alpha", 0f);
                break;
            case Kind.Value:
                _startValue = Float("from", 0f);
                _endValue = Float("to", 0f);
                break;
        }
        if (_from)
        {
            Vector3 swap = _start;
            _start = _end;
            _end = swap;
        }
        Apply(0f);
    }

    float CurrentAlpha()
    {
        Graphic g = GetComponent<Graphic>();
        if (g != null) return g.alpha;
        Renderer r = GetComponent<Renderer>();
        return r != null && r.material != null ? r.material.color.a : 1f;
    }

    void Apply(float t)
    {
        switch (_kind)
        {
            case Kind.Move: Pos = Vector3.Lerp(_start, _end, t); break;
            case Kind.Scale: transform.localScale = Vector3.Lerp(_start, _end, t); break;
            case Kind.Rotate:
                Quaternion q = Quaternion.Lerp(_startRotation, _endRotation, t);
                if (_local) transform.localRotation = q; else transform.rotation = q;
                break;
            case Kind.Shake:
                // iTween's ShakePosition shrinks the shake as it ends; here every frame takes a
                // fresh random offset of up to the full amount on each axis until t reaches 1,
                // when the start position comes back.
                Pos = t >= 1f ? _start : _start + Vector3.Scale(_end, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)));
                break;
            case Kind.Fade:
                float a = Mathf.Lerp(_startValue, _endValue, t);
                // iTween's FadeTo also fades children by default; here only the Graphic and
                // Renderer components on the target itself change.
                foreach (Graphic g in GetComponents<Graphic>()) g.alpha = a;
                foreach (Renderer r in GetComponents<Renderer>())
                    if (r.material != null) r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, a);
                break;
            case Kind.Value:
                Send("onupdate", "onupdatetarget", Mathf.Lerp(_startValue, _endValue, t));
                break;
        }
    }

    void Send(string method, string targetKey, object value)
    {
        string name = _args[method] as string;
        if (string.IsNullOrEmpty(name)) return;
        GameObject target = _args[targetKey] as GameObject ?? gameObject;
        if (target) target.SendMessage(name, value);
    }

    void Update()
    {
        _elapsed += _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!_running)
        {
            if (_elapsed < _delay) return;
            _elapsed -= _delay;
            Begin();
        }
        float t = _duration <= 0 ? 1f : Mathf.Clamp01(_elapsed / _duration);
        Apply(t);
        if (t < 1f) return;
        Destroy(this);
        Send("oncomplete", "oncompletetarget", null);
    }
}
