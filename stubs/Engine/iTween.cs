// Stand-in replacement of the iTween plug-in, written from the game's callers (not the published source).
// Each call adds an iTween component to the target; its Update (driven by Time.deltaTime through the engine's
// frame loop) waits "delay", then eases from the value found at that moment to the goal over "time" (or
// distance / "speed"), sends "onupdate" each frame and "oncomplete" at the end, then destroys itself.
// Hashtable keys are read case-insensitively; "easetype" takes an EaseType or its name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    // Only the curves the callers name; the plug-in's default when none is given is easeOutExpo.
    public enum EaseType { linear, easeInCubic, easeOutCirc, easeOutExpo, easeInOutQuint, easeOutBounce }

    enum Kind { Move, Scale, Fade, Value, Shake }

    Kind kind;
    Hashtable args;
    EaseType ease = EaseType.easeOutExpo;
    float time = 1f, delay, speed, elapsed;
    bool isLocal, started, finished;
    // Move / Scale / Shake
    Vector3 from3, to3;
    Vector3[] path;
    // Value: float, Vector3 or Color, by the type of "from"
    object fromV, toV;
    // Fade: Graphic colours and Renderer material colours on the object itself
    readonly List<Graphic> graphics = new List<Graphic>();
    readonly List<Renderer> renderers = new List<Renderer>();
    readonly List<Color> startColors = new List<Color>();
    Color? goalColor;
    float goalAlpha;

    // ---- static API ----

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // An odd trailing key is dropped silently, whereas iTween logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Hash("amount", amount, "time", time, "easetype", EaseType.linear), Kind.Shake);
    }

    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) t.Kill();
    }

    public static void Stop(GameObject target, bool includeChildren)
    {
        if (target == null) return;
        if (!includeChildren) { Stop(target); return; }
        foreach (var t in target.GetComponentsInChildren<iTween>(true)) t.Kill();
    }

    static void Launch(GameObject target, Hashtable raw, Kind kind)
    {
        if (target == null) return;
        var a = new Hashtable();
        foreach (DictionaryEntry e in raw) a[e.Key is string s ? s.ToLowerInvariant() : e.Key] = e.Value;
        var tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = a;
        if (a.Contains("time")) tw.time = F(a["time"]);
        if (a.Contains("delay")) tw.delay = F(a["delay"]);
        if (a.Contains("speed")) tw.speed = F(a["speed"]);
        if (a.Contains("islocal")) tw.isLocal = (bool)a["islocal"];
        if (a["easetype"] is EaseType et) tw.ease = et;
        else if (a["easetype"] is string es) tw.ease = (EaseType)Enum.Parse(typeof(EaseType), es, true);
    }

    static float F(object o) { return Convert.ToSingle(o); }

    void Kill()
    {
        finished = true;
        Destroy(this);
    }

    // ---- per-frame work ----

    void Update()
    {
        if (finished) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!started) Begin();
        float p = time <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / time);
        object value = Apply(p >= 1f ? 1f : Ease(ease, p));
        Send("onupdate", "onupdatetarget", value);
        if (p < 1f) return;
        finished = true;
        Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
        Destroy(this);
    }

    void Begin()
    {
        started = true;
        if (kind != Kind.Value)
            foreach (var o in gameObject.GetComponents<iTween>())
                if (o != this && o.kind == kind && o.started && !o.finished) o.Kill();
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                from3 = isLocal ? tr.localPosition : tr.position;
                // A Transform[] path, which iTween accepts, fails this test, so the move goes
                // straight to the goal.
                if (args["path"] is Vector3[] pts && pts.Length > 0)
                {
                    bool toPath = !args.Contains("movetopath") || (bool)args["movetopath"];
                    var list = new List<Vector3>(pts);
                    if (toPath && list[0] != from3) list.Insert(0, from3);
                    if (list.Count == 1) list.Add(list[0]);
                    path = list.ToArray();
                    to3 = path[path.Length - 1];
                }
                else
                    to3 = Goal(from3, "position");
                break;
            case Kind.Scale:
                from3 = tr.localScale;
                to3 = Goal(from3, "scale");
                break;
            case Kind.Shake:
                from3 = tr.position;
                to3 = (Vector3)args["amount"];
                break;
            case Kind.Value:
                fromV = args["from"]; toV = args["to"];
                // Anything but Vector3 and Color is converted to float, so a Vector2 or Rect
                // from/to, which iTween's ValueTo accepts, throws here.
                if (!(fromV is Vector3) && !(fromV is Color)) { fromV = F(fromV); toV = F(toV); }
                break;
            case Kind.Fade:
                // Only the object's own components fade, whereas iTween's FadeTo also fades
                // children unless includechildren is false.
                foreach (var g in GetComponents<Graphic>()) { graphics.Add(g); startColors.Add(g.color); }
                foreach (var r in GetComponents<Renderer>()) { renderers.Add(r); startColors.Add(r.material.color); }
                if (args["color"] is Color c) goalColor = c;
                goalAlpha = args.Contains("alpha") ? F(args["alpha"]) : 0f;
                break;
        }
        if (speed > 0f && (kind == Kind.Move || kind == Kind.Scale))
            time = PathLength() / speed;
    }

    // The goal vector: "position"/"scale" when given, else the start; then "x"/"y"/"z" override one axis.
    Vector3 Goal(Vector3 start, string key)
    {
        // A Transform under "position" or "scale", which iTween accepts, is not a Vector3 here, so
        // the start is kept as the goal.
        Vector3 g = args[key] is Vector3 v ? v : start;
        if (args.Contains("x")) g.x = F(args["x"]);
        if (args.Contains("y")) g.y = F(args["y"]);
        if (args.Contains("z")) g.z = F(args["z"]);
        return g;
    }

    float PathLength()
    {
        if (path == null) return Vector3.Distance(from3, to3);
        float len = 0f;
        for (int i = 1; i < path.Length; i++) len += Vector3.Distance(path[i - 1], path[i]);
        return len;
    }

    object Apply(float e)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                Vector3 pos = path != null ? OnPath(e) : Lerp(from3, to3, e);
                if (isLocal) tr.localPosition = pos; else tr.position = pos;
                return pos;
            case Kind.Scale:
                return tr.localScale = Lerp(from3, to3, e);
            case Kind.Shake:
                if (e >= 1f) { tr.position = from3; return from3; }
                float k = 1f - e;
                var off = new Vector3(UnityEngine.Random.Range(-to3.x, to3.x), UnityEngine.Random.Range(-to3.y, to3.y),
                    UnityEngine.Random.Range(-to3.z, to3.z));
                tr.position = from3 + off * k;
                return tr.position;
            case Kind.Value:
                if (fromV is Vector3 fv) return Lerp(fv, (Vector3)toV, e);
                if (fromV is Color fc) return Lerp(fc, (Color)toV, e);
                float a = (float)fromV;
                return a + ((float)toV - a) * e;
            default: // Fade
                int n = 0;
                foreach (var g in graphics) { if (g != null) g.color = FadeColor(startColors[n], e); n++; }
                foreach (var r in renderers) { if (r != null) r.material.color = FadeColor(startColors[n], e); n++; }
                return null;
        }
    }

    Color FadeColor(Color start, float e)
    {
        Color goal = goalColor ?? new Color(start.r, start.g, start.b, goalAlpha);
        return Lerp(start, goal, e);
    }

    // Catmull-Rom curve through the path points, the eased fraction spread evenly over the segments.
    Vector3 OnPath(float e)
    {
        int segs = path.Length - 1;
        float f = Math.Max(0f, e) * segs;
        int i = Math.Min((int)f, segs - 1);
        float u = f - i;
        Vector3 p1 = path[i], p2 = path[i + 1];
        Vector3 p0 = i > 0 ? path[i - 1] : p1 + (p1 - p2);
        Vector3 p3 = i + 2 < path.Length ? path[i + 2] : p2 + (p2 - p1);
        float u2 = u * u, u3 = u2 * u;
        return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }

    void Send(string key, string targetKey, object value)
    {
        if (!(args[key] is string method)) return;
        GameObject target = args[targetKey] as GameObject;
        if (target == null) target = gameObject;
        if (target == null) return;
        target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

    static Color Lerp(Color a, Color b, float t) { return a + (b - a) * t; }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case EaseType.easeInOutQuint:
                return t < 0.5f ? 16f * t * t * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 5f) / 2f;
            case EaseType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1f / d) return n * t * t;
                if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                t -= 2.625f / d; return n * t * t + 0.984375f;
            default: return t;
        }
    }
}
