// Stand-in for the iTween tweening library: moves and value tweens run linearly over Time.deltaTime, then send "oncomplete".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind
	{
		Move,
		Value
	}

	Kind m_kind;
	Hashtable m_args;
	float m_time;
	float m_elapsed;
	bool m_started;
	bool m_stopped;
	bool m_isLocal;
	Vector3 m_fromPosition;
	Vector3 m_toPosition;
	object m_fromValue;
	object m_toValue;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Halt();
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry entry in args)
			clean[entry.Key is string key ? key.ToLowerInvariant() : entry.Key] = entry.Value;
		// as iTween's conflict check: a new move stops the object's running move; value tweens run side by side
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.m_kind == kind && kind != Kind.Value)
				old.Halt();
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = clean;
		tween.m_time = clean.ContainsKey("time") ? Convert.ToSingle(clean["time"]) : 1f;
		tween.m_isLocal = clean.ContainsKey("islocal") && (bool)clean["islocal"];
	}

	void Halt()
	{
		if (m_stopped)
			return;
		m_stopped = true;
		Destroy(this);
	}

	void Begin()
	{
		m_started = true;
		if (m_kind == Kind.Move)
		{
			m_fromPosition = m_isLocal ? transform.localPosition : transform.position;
			m_toPosition = m_fromPosition;
			if (m_args.ContainsKey("x"))
				m_toPosition.x = Convert.ToSingle(m_args["x"]);
			if (m_args.ContainsKey("y"))
				m_toPosition.y = Convert.ToSingle(m_args["y"]);
			if (m_args.ContainsKey("z"))
				m_toPosition.z = Convert.ToSingle(m_args["z"]);
		}
		else
		{
			m_fromValue = m_args["from"];
			m_toValue = m_args["to"];
		}
	}

	void Update()
	{
		if (m_stopped)
			return;
		if (!m_started)
			Begin();
		m_elapsed += Time.deltaTime;
		float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		Apply(t);
		if (t >= 1f)
			Complete();
	}

	void Apply(float t)
	{
		if (m_kind == Kind.Move)
		{
			Vector3 p = Vector3.Lerp(m_fromPosition, m_toPosition, t);
			if (m_isLocal)
				transform.localPosition = p;
			else
				transform.position = p;
			return;
		}
		object value;
		if (m_fromValue is Color)
			value = Color.Lerp((Color)m_fromValue, (Color)m_toValue, t);
		else if (m_fromValue is Vector3)
			value = Vector3.Lerp((Vector3)m_fromValue, (Vector3)m_toValue, t);
		else
			value = Mathf.Lerp(Convert.ToSingle(m_fromValue), Convert.ToSingle(m_toValue), t);
		if (m_args["onupdate"] is string onUpdate)
			Target("onupdatetarget").SendMessage(onUpdate, value, SendMessageOptions.DontRequireReceiver);
	}

	void Complete()
	{
		m_stopped = true;
		if (m_args["oncomplete"] is string onComplete)
		{
			GameObject target = Target("oncompletetarget");
			if (m_args.ContainsKey("oncompleteparams"))
				target.SendMessage(onComplete, m_args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			else
				target.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	GameObject Target(string key)
	{
		GameObject target = m_args[key] as GameObject;
		return target != null ? target : gameObject;
	}
}
