// Stand-in for the LeanTween library: move, moveLocal and scale tweens that interpolate every
// frame (scaled time, or unscaled with setUseEstimatedTime) and call their completion once.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub has only five ease types; LeanTween itself defines many more, such as easeInOutQuad.
/// </summary>
public enum LeanTweenType { linear, easeOutSine, easeInSine, easeOutElastic, easeInBack }

public class LTDescr
{
	internal enum Kind { Move, MoveLocal, Scale }

	internal GameObject target;
	internal Kind kind;
	internal Vector3 from, to;
	internal float duration, delay, passed;
	internal bool begun;
	LeanTweenType ease = LeanTweenType.linear;
	internal bool useEstimatedTime;
	Action onComplete;
	Action<object> onCompleteParam;
	object param;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	public LTDescr setOnComplete(Action<object> onComplete, object param)
	{
		onCompleteParam = onComplete;
		this.param = param;
		return this;
	}

	public LTDescr setUseEstimatedTime(bool use) { useEstimatedTime = use; return this; }

	Vector3 Value
	{
		get
		{
			var t = target.transform;
			return kind == Kind.Move ? t.position : kind == Kind.MoveLocal ? t.localPosition : t.localScale;
		}
		set
		{
			var t = target.transform;
			if (kind == Kind.Move) t.position = value;
			else if (kind == Kind.MoveLocal) t.localPosition = value;
			else t.localScale = value;
		}
	}

	/// <summary>Advances by dt; true when finished.</summary>
	internal bool Advance(float dt)
	{
		if (delay > 0)
		{
			delay -= dt;
			if (delay > 0) return false;
			dt = -delay;
		}
		if (!begun)
		{
			begun = true;
			from = Value;
		}
		passed += dt;
		float t = duration <= 0 ? 1 : Mathf.Clamp01(passed / duration);
		Value = Vector3.Lerp(from, to, Ease(t));
		if (t < 1) return false;
		if (onComplete != null) onComplete();
		if (onCompleteParam != null) onCompleteParam(param);
		return true;
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2);
			case LeanTweenType.easeInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
			case LeanTweenType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			case LeanTweenType.easeOutElastic:
				return t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
			default: return t;
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static bool hooked;

	static LTDescr Add(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
	{
		if (!hooked)
		{
			hooked = true;
			Engine.frameUpdate += Update;
		}
		var d = new LTDescr { target = target, kind = kind, to = to, duration = time };
		tweens.Add(d);
		return d;
	}

	public static LTDescr move(GameObject target, Vector3 to, float time) { return Add(target, LTDescr.Kind.Move, to, time); }

	public static LTDescr moveLocal(GameObject target, Vector3 to, float time) { return Add(target, LTDescr.Kind.MoveLocal, to, time); }

	/// <summary>
	/// This stub offers only move, moveLocal and scale tweens; LeanTween also has rotate, alpha and
	/// value tweens, among others.
	/// </summary>
	public static LTDescr scale(GameObject target, Vector3 to, float time) { return Add(target, LTDescr.Kind.Scale, to, time); }

	public static void cancel(GameObject target) { tweens.RemoveAll(d => d.target == target); }

	static void Update()
	{
		foreach (var d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (!d.target)
			{
				tweens.Remove(d);
				continue;
			}
			if (d.Advance(d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime)) tweens.Remove(d);
		}
	}
}
