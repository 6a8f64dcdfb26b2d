// Stand-in for iTween: only what the game calls; a tween moves linearly and reaches its end value
// at its end time.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float start, duration;
    bool scale;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, false, target.transform.position, (Vector3)args["position"], args.ContainsKey("time") ? (float)args["time"] : 1f);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, true, target.transform.localScale, scale, time);
    }

    static void Launch(GameObject target, bool scale, Vector3 from, Vector3 to, float time)
    {
        foreach (var running in target.GetComponents<iTween>())
            if (running.scale == scale) Destroy(running);
        var tween = target.AddComponent<iTween>();
        tween.scale = scale;
        tween.from = from;
        tween.to = to;
        tween.start = Time.time;
        tween.duration = time;
    }

    void Update()
    {
        float t = duration <= 0 ? 1 : Mathf.Clamp01((Time.time - start) / duration);
        Vector3 value = Vector3.Lerp(from, to, t);
        if (scale) transform.localScale = value; else transform.position = value;
        if (t >= 1) Destroy(this);
    }
}
