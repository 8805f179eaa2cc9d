// Stands in for iTween, the tweening plug-in: the calls the scripts make (ShakePosition, MoveTo, FadeFrom, Hash),
// each run over scaled time by an iTween component added to its target, which removes itself when done.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad }

	enum Kind { Shake, Move, Fade }

	Kind kind;
	float time, elapsed;
	bool done;
	EaseType easeType = EaseType.linear;
	Vector3 from, goal, shakeOffset;   // goal: where a move goes, a shake's amount, a fade's alpha
	SpriteRenderer[] renderers;
	float[] alphas;
	float fromAlpha;
	GameObject completeTarget;
	string onComplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Shake, time, amount);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Move, args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f, (Vector3)args["position"]);
		if (tween == null)
			return;
		tween.from = target.transform.position;
		if (args["easetype"] is EaseType)
			tween.easeType = (EaseType)args["easetype"];
		tween.completeTarget = args["oncompletetarget"] as GameObject;
		tween.onComplete = args["oncomplete"] as string;
	}

	// The SpriteRenderers of the target and its children go from alpha to their own alpha.
	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		iTween tween = Launch(target, Kind.Fade, time, Vector3.one * alpha);
		if (tween == null)
			return;
		tween.fromAlpha = alpha;
		tween.renderers = target.GetComponentsInChildren<SpriteRenderer>();
		tween.alphas = new float[tween.renderers.Length];
		for (int i = 0; i < tween.renderers.Length; i++)
			tween.alphas[i] = tween.renderers[i].color.a;
		tween.Apply(0f);
	}

	// As in iTween, a call identical to a running tween of its kind on the target (same goal and time) is dropped
	// and the running one goes on (null); another replaces it.
	static iTween Launch(GameObject target, Kind kind, float time, Vector3 goal)
	{
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (running.kind != kind || running.done)
				continue;
			if (running.time == time && running.goal == goal)
				return null;
			if (kind != Kind.Move)
				running.Apply(1f);
			running.done = true;
			Destroy(running);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = time;
		tween.goal = goal;
		return tween;
	}

	void Update()
	{
		if (done)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < time)
		{
			Apply(elapsed / time);
			return;
		}
		Apply(1f);
		done = true;
		Destroy(this);
		if (onComplete != null)
			(completeTarget != null ? completeTarget : gameObject).SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
	}

	void Apply(float t)
	{
		if (kind == Kind.Move)
		{
			float e = easeType == EaseType.easeInOutQuad ? (t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t)) : t;
			transform.position = Vector3.Lerp(from, goal, e);
		}
		else if (kind == Kind.Shake)
		{
			// a random offset shrinking to nothing, on top of any other movement
			Vector3 a = goal * (1f - t);
			Vector3 offset = new Vector3(Random.Range(-a.x, a.x), Random.Range(-a.y, a.y), Random.Range(-a.z, a.z));
			transform.position += offset - shakeOffset;
			shakeOffset = offset;
		}
		else
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i] == null)
					continue;
				Color c = renderers[i].color;
				c.a = Mathf.Lerp(fromAlpha, alphas[i], t);
				renderers[i].color = c;
			}
		}
	}
}
