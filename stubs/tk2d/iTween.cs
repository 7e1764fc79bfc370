// Stand-in for iTween: each tween is a component on its object that changes the transform over
// its time (after its delay), straight-line, once or in a loop. Shakes and punches end where they
// began; MoveUpdate with time 0 sets the position at once; Stop removes an object's tweens.
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component that records a start, an end or a shake amount. After the
/// delay it moves the transform in a straight line or jitters it with a fading shake, then removes
/// itself unless looping.
/// </summary>
public class iTween : MonoBehaviour
{
	enum Kind
	{
		Move,
		Rotate,
		Scale,
		Shake,
		ShakeScale,
		ShakeRotation,
		Punch
	}

	Kind kind;
	Vector3 from, to, amount;
	float time, delay, elapsed;
	bool loop;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	static float Get(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
	}

	static Vector3 Axes(Hashtable args, Vector3 fallback)
	{
		return new Vector3(Get(args, "x", fallback.x), Get(args, "y", fallback.y), Get(args, "z", fallback.z));
	}

	static void Launch(GameObject target, Kind kind, Vector3 from, Vector3 to, Vector3 amount, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.amount = amount;
		tween.time = Get(args, "time", 1);
		tween.delay = Get(args, "delay", 0);
		// Only the string "loop" turns looping on here; iTween also accepts its LoopType values
		// and ping-pong.
		tween.loop = "loop".Equals(args["looptype"]);
		if (kind == Kind.Move || kind == Kind.Scale)
		{
			tween.Apply(0);
		}
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.position;
		Launch(target, Kind.Move, start, start + Axes(args, Vector3.zero), Vector3.zero, args);
	}

	/// <summary>Jumps to the given axes, then moves back to where the object was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.position;
		Launch(target, Kind.Move, Axes(args, start), start, Vector3.zero, args);
	}

	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		target.transform.position = Axes(args, target.transform.position);
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.eulerAngles;
		Launch(target, Kind.Rotate, start, start + Axes(args, Vector3.zero), Vector3.zero, args);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.localScale;
		Launch(target, Kind.Scale, Axes(args, start), start, Vector3.zero, args);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.localPosition;
		Launch(target, Kind.Shake, start, start, Axes(args, Vector3.zero), args);
	}

	public static void ShakeScale(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.localScale;
		Launch(target, Kind.ShakeScale, start, start, Axes(args, Vector3.zero), args);
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.eulerAngles;
		Launch(target, Kind.ShakeRotation, start, start, Axes(args, Vector3.zero), args);
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Vector3 start = target.transform.localScale;
		Launch(target, Kind.Punch, start, start, Axes(args, Vector3.zero), args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	void Update()
	{
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}
		elapsed += Time.deltaTime;
		// Progress is linear in time here, while iTween eases by default.
		float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
		Apply(t);
		if (t >= 1)
		{
			if (loop)
			{
				elapsed = 0;
			}
			else
			{
				Destroy(this);
			}
		}
	}

	void Apply(float t)
	{
		float fade = 1 - t;
		Vector3 shake = new Vector3(Random.Range(-1f, 1f) * amount.x, Random.Range(-1f, 1f) * amount.y, Random.Range(-1f, 1f) * amount.z) * fade;
		switch (kind)
		{
			case Kind.Move:
				transform.position = Vector3.Lerp(from, to, t);
				break;
			case Kind.Rotate:
				transform.eulerAngles = Vector3.Lerp(from, to, t);
				break;
			case Kind.Scale:
				transform.localScale = Vector3.Lerp(from, to, t);
				break;
			case Kind.Shake:
				transform.localPosition = from + shake;
				break;
			case Kind.ShakeScale:
				transform.localScale = from + shake;
				break;
			case Kind.ShakeRotation:
				transform.eulerAngles = from + shake;
				break;
			case Kind.Punch:
				transform.localScale = from + amount * Mathf.Sin(t * 3.1416f);
				break;
		}
	}
}
