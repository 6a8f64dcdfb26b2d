// Stand-in for iTween: only what the game calls; a tween moves linearly and reaches its end value
// at its end time (a punch returns to where it started); a looping one starts again until stopped.
// A path is the polyline through its transforms' positions, a percent (0..1) a share of its length;
// gizmos are not drawn, so DrawPath keeps the points it would draw (DrawnPaths).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each static call adds an iTween component to the target, which sets its position or scale every
/// frame and removes itself when done unless it loops.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    enum Mode { Move, Scale, Punch }

    /// <summary>Host side (not iTween's): the paths DrawPath was asked to draw, cleared by Host.Reset.</summary>
    public static readonly List<Vector3[]> DrawnPaths = new List<Vector3[]>();

    static iTween() { Host.OnReset += DrawnPaths.Clear; }

    Mode mode;
    Vector3 from, to;
    float start, duration;
    bool loop;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Mode.Move, target.transform.position, (Vector3)args["position"], args);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Mode.Scale, target.transform.localScale, scale, Hash("time", time));
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, Mode.Punch, target.transform.localScale, (Vector3)args["amount"], args);
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        PunchScale(target, Hash("amount", amount, "time", time));
    }

    public static void Stop(GameObject target)
    {
        foreach (var running in target.GetComponents<iTween>()) Destroy(running);
    }

    public static void DrawPath(Transform[] path)
    {
        if (path != null && path.Length > 0) DrawnPaths.Add(Points(path));
    }

    public static void PutOnPath(GameObject target, Transform[] path, float percent)
    {
        target.transform.position = PointOnPath(path, percent);
    }

    public static Vector3 PointOnPath(Transform[] path, float percent)
    {
        var points = Points(path);
        float left = Mathf.Clamp01(percent) * Length(points);
        for (int i = 0; i + 1 < points.Length; i++)
        {
            float segment = Vector3.Distance(points[i], points[i + 1]);
            if (left <= segment && segment > 0) return Vector3.Lerp(points[i], points[i + 1], left / segment);
            left -= segment;
        }
        return points[points.Length - 1];
    }

    static Vector3[] Points(Transform[] path)
    {
        var points = new Vector3[path.Length];
        for (int i = 0; i < path.Length; i++) points[i] = path[i].position;
        return points;
    }

    static float Length(Vector3[] points)
    {
        float length = 0;
        for (int i = 0; i + 1 < points.Length; i++) length += Vector3.Distance(points[i], points[i + 1]);
        return length;
    }

    static void Launch(GameObject target, Mode mode, Vector3 from, Vector3 to, Hashtable args)
    {
        foreach (var running in target.GetComponents<iTween>())
            if ((running.mode == Mode.Move) == (mode == Mode.Move)) Destroy(running);
        var tween = target.AddComponent<iTween>();
        tween.mode = mode;
        tween.from = from;
        tween.to = to;
        tween.start = Time.time;
        // Only time and looptype are read from the hash (with position or amount); this stub
        // ignores delay, easetype and oncomplete, which iTween honours.
        tween.duration = args.ContainsKey("time") ? (float)args["time"] : 1f;
        // In this stub, pingPong restarts from the start like loop, unlike iTween, which runs it
        // back and forth.
        tween.loop = args.ContainsKey("looptype") && (LoopType)args["looptype"] != LoopType.none;
    }

    void Update()
    {
        float t = duration <= 0 ? 1 : Mathf.Clamp01((Time.time - start) / duration);
        Vector3 value = mode == Mode.Punch
            ? from + to * ((float)System.Math.Sin(t * Mathf.PI * 4) * (1 - t))
            : Vector3.Lerp(from, to, t);
        if (mode == Mode.Move) transform.position = value; else transform.localScale = value;
        if (t < 1) return;
        if (loop) start = Time.time; else Destroy(this);
    }
}
