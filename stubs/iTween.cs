// Stand-in for the iTween plug-in: ScaleTo, ScaleFrom and ValueTo as real tweens over game time
// (linear), with "delay", and the "onupdate" / "oncomplete" messages sent to the tweened object.
// Like the plug-in, a tween is a component on the object it moves, so it runs only while that
// object is active, and one that starts stops any other of its kind on the object.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	Vector3 fromScale, toScale;
	float fromValue, toValue;
	float time, delay, elapsed;
	bool running;
	string onUpdate, onComplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	static iTween Add(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		return tween;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween tween = Add(target, "scale", args);
		tween.toScale = (Vector3)args["scale"];
	}

	/// <summary>Sets the scale at once and tweens back to the one the object had.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTween tween = Add(target, "scale", args);
		tween.toScale = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Add(target, "value", args);
		tween.fromValue = System.Convert.ToSingle(args["from"]);
		tween.toValue = System.Convert.ToSingle(args["to"]);
	}

	void Update()
	{
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0) return;
			running = true;
			foreach (iTween other in GetComponents())
				if (other != this && other.running && other.kind == kind) Destroy(other);
			fromScale = transform.localScale;
		}
		elapsed += Time.deltaTime;
		float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
		if (kind == "scale") transform.localScale = Vector3.Lerp(fromScale, toScale, t);
		else if (onUpdate != null) gameObject.SendMessage(onUpdate, Mathf.Lerp(fromValue, toValue, t));
		if (t < 1) return;
		if (kind == "scale") transform.localScale = toScale;
		Destroy(this);
		if (onComplete != null) gameObject.SendMessage(onComplete);
	}

	iTween[] GetComponents() { return gameObject.GetComponentsInChildren<iTween>(true).Where(c => c.gameObject == gameObject).ToArray(); }
}
