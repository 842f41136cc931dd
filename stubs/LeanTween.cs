// Stand-in for LeanTween (LeanTween tween library): a time-driven tween engine the engine advances once per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LTDescr Add(LTDescr.Kind kind, GameObject go, Vector3 from, Vector3 to, float time)
    {
        var d = new LTDescr { id = ++lastId, kind = kind, go = go, hasGo = !ReferenceEquals(go, null), from = from, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static LTDescr value(float from, float to, float time) => Add(LTDescr.Kind.Value, null, new Vector3(from, 0, 0), new Vector3(to, 0, 0), time);
    public static LTDescr value(GameObject go, float from, float to, float time) => Add(LTDescr.Kind.Value, go, new Vector3(from, 0, 0), new Vector3(to, 0, 0), time);
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(LTDescr.Kind.Scale, go, Vector3.zero, to, time);
    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(LTDescr.Kind.Move, go, Vector3.zero, to, time);
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(LTDescr.Kind.MoveLocal, go, Vector3.zero, to, time);
    public static LTDescr moveLocalY(GameObject go, float to, float time) => Add(LTDescr.Kind.MoveLocalY, go, Vector3.zero, new Vector3(to, 0, 0), time);

    public static LTDescr move(GameObject go, Vector3[] path, float time)
    {
        var d = Add(LTDescr.Kind.Path, go, Vector3.zero, Vector3.zero, time);
        d.path = (Vector3[])path.Clone();
        return d;
    }

    /// <summary>
    /// The stub adds axis times the tweened angle to the starting Euler angles. LeanTween rotates
    /// the object about that local axis, so the results agree only for simple single-axis cases.
    /// </summary>
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time)
    {
        var d = Add(LTDescr.Kind.Rotate, go, Vector3.zero, new Vector3(degrees, 0, 0), time);
        d.axis = axis;
        return d;
    }

    public static void cancel(GameObject go)
    {
        foreach (var d in tweens.ToArray())
            if (d.hasGo && ReferenceEquals(d.go, go)) Remove(d);
    }

    public static void cancel(int id)
    {
        var d = tweens.Find(t => t.id == id);
        if (d != null) Remove(d);
    }

    internal static void Remove(LTDescr d)
    {
        d.dead = true;
        tweens.Remove(d);
    }

    internal static void Tick()
    {
        float dt = Time.deltaTime;
        foreach (var d in tweens.ToArray())
            if (!d.dead) d.Step(dt);
    }

    internal static void Reset()
    {
        foreach (var d in tweens) d.dead = true;
        tweens.Clear();
    }
}

public class LTDescr
{
    internal enum Kind { Value, Scale, Move, MoveLocal, MoveLocalY, Rotate, Path }

    public int id;
    internal Kind kind;
    internal GameObject go;
    internal bool hasGo, dead, started, pingPong, back;
    internal Vector3 from, to, axis, startRot;
    internal Vector3[] path;
    internal float time, delay, passed;
    internal int legs = 1;
    Func<float, float> ease = t => t;
    Action<float> onUpdate;
    Action onComplete;

    const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1f;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setLoopPingPong() => setLoopPingPong(-1);
    public LTDescr setLoopPingPong(int loops) { pingPong = true; legs = loops < 0 ? -1 : loops * 2; return this; }
    public LTDescr setLoopClamp() { pingPong = false; legs = -1; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    LTDescr E(Func<float, float> f) { ease = f; return this; }
    static float Pow(float x, float p) => MathF.Pow(x, p);
    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
    }
    static Func<float, float> InOut(Func<float, float> ein) => t => t < 0.5f ? ein(2 * t) / 2 : 1 - ein(2 - 2 * t) / 2;

    public LTDescr setEaseLinear() => E(t => t);
    public LTDescr setEaseInQuad() => E(t => t * t);
    public LTDescr setEaseOutQuad() => E(t => 1 - Pow(1 - t, 2));
    public LTDescr setEaseInOutQuad() => E(InOut(t => t * t));
    public LTDescr setEaseInCubic() => E(t => t * t * t);
    public LTDescr setEaseOutCubic() => E(t => 1 - Pow(1 - t, 3));
    public LTDescr setEaseInOutCubic() => E(InOut(t => t * t * t));
    public LTDescr setEaseInQuart() => E(t => Pow(t, 4));
    public LTDescr setEaseOutQuart() => E(t => 1 - Pow(1 - t, 4));
    public LTDescr setEaseInOutQuart() => E(InOut(t => Pow(t, 4)));
    public LTDescr setEaseInQuint() => E(t => Pow(t, 5));
    public LTDescr setEaseOutQuint() => E(t => 1 - Pow(1 - t, 5));
    public LTDescr setEaseInOutQuint() => E(InOut(t => Pow(t, 5)));
    public LTDescr setEaseInSine() => E(t => 1 - MathF.Cos(t * MathF.PI / 2));
    public LTDescr setEaseOutSine() => E(t => MathF.Sin(t * MathF.PI / 2));
    public LTDescr setEaseInOutSine() => E(t => (1 - MathF.Cos(t * MathF.PI)) / 2);
    public LTDescr setEaseInExpo() => E(t => t <= 0 ? 0 : Pow(2, 10 * t - 10));
    public LTDescr setEaseOutExpo() => E(t => t >= 1 ? 1 : 1 - Pow(2, -10 * t));
    public LTDescr setEaseInOutExpo() => E(InOut(t => t <= 0 ? 0 : Pow(2, 10 * t - 10)));
    public LTDescr setEaseInCirc() => E(t => 1 - MathF.Sqrt(1 - t * t));
    public LTDescr setEaseOutCirc() => E(t => MathF.Sqrt(1 - Pow(t - 1, 2)));
    public LTDescr setEaseInOutCirc() => E(InOut(t => 1 - MathF.Sqrt(1 - t * t)));
    public LTDescr setEaseInBack() => E(t => C3 * t * t * t - C1 * t * t);
    public LTDescr setEaseOutBack() => E(t => 1 + C3 * Pow(t - 1, 3) + C1 * Pow(t - 1, 2));
    public LTDescr setEaseInOutBack() => E(InOut(t => (C2 + 1) * t * t * t - C2 * t * t));
    public LTDescr setEaseInBounce() => E(t => 1 - Bounce(1 - t));
    public LTDescr setEaseOutBounce() => E(Bounce);
    public LTDescr setEaseInOutBounce() => E(InOut(t => 1 - Bounce(1 - t)));

    internal void Step(float dt)
    {
        if (hasGo && go == null) { LeanTween.Remove(this); return; }
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0) return;
            dt = -delay;
            delay = 0;
        }
        if (!started) Begin();
        passed += dt;
        if (passed < time) { Apply(passed / time); return; }
        if (legs != 1)
        {
            if (legs > 0) legs--;
            passed = time > 0 ? passed - time : 0;
            if (passed >= time) passed = 0;
            if (pingPong) back = !back;
            Apply(time > 0 ? passed / time : 0);
            return;
        }
        Apply(1);
        LeanTween.Remove(this);
        onComplete?.Invoke();
    }

    void Begin()
    {
        started = true;
        var t = go == null ? null : go.transform;
        switch (kind)
        {
            case Kind.Scale: from = t.localScale; break;
            case Kind.Move: from = t.position; break;
            case Kind.MoveLocal: from = t.localPosition; break;
            case Kind.MoveLocalY: from = new Vector3(t.localPosition.y, 0, 0); break;
            case Kind.Rotate: startRot = t.localEulerAngles; break;
        }
    }

    void Apply(float r)
    {
        float e = ease(back ? 1 - r : r);
        float v = from.x + (to.x - from.x) * e;
        var t = go == null ? null : go.transform;
        switch (kind)
        {
            case Kind.Scale: t.localScale = from + (to - from) * e; break;
            case Kind.Move: t.position = from + (to - from) * e; break;
            case Kind.MoveLocal: t.localPosition = from + (to - from) * e; break;
            case Kind.MoveLocalY: var p = t.localPosition; p.y = v; t.localPosition = p; break;
            case Kind.Rotate: v = to.x * e; t.localEulerAngles = startRot + axis * v; break;
            case Kind.Path: t.position = PathPoint(e); break;
        }
        onUpdate?.Invoke(kind == Kind.Value || kind == Kind.Rotate ? v : e);
    }

    Vector3 PathPoint(float e)
    {
        bool bezier = path.Length % 4 == 0;
        int n = bezier ? path.Length / 4 : path.Length - 1;
        if (n < 1) return path[path.Length - 1];
        float s = Math.Clamp(e, 0, 1) * n;
        int i = Math.Min((int)s, n - 1);
        float u = s - i;
        if (!bezier) return path[i] + (path[i + 1] - path[i]) * u;
        Vector3 a = path[4 * i], c0 = path[4 * i + 2], c1 = path[4 * i + 1], b = path[4 * i + 3];
        float w = 1 - u;
        return a * (w * w * w) + c0 * (3 * w * w * u) + c1 * (3 * w * u * u) + b * (u * u * u);
    }
}
