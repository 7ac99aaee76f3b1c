// Stand-in for the iTween animation library (the real library is not shipped here): Hash, RotateAdd and the linear ease.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each RotateAdd puts one iTween component on the object, which turns it in local space by the
/// hash's x/y/z degrees over "time" seconds of game time, evenly (linear), then sends "oncomplete"
/// to the object and removes itself. With "looptype" "pingpong" it swings there and back for good.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	Vector3 amount;
	float duration;
	float elapsed;
	string onComplete;
	bool pingPong;
	bool backwards;
	bool done;

	/// <summary>
	/// A Hashtable from name, value pairs.
	/// </summary>
	public static Hashtable Hash( params object[] args )
	{
		if (args.Length % 2 != 0)
		{
			throw new ArgumentException( "iTween.Hash takes name, value pairs" );
		}
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void RotateAdd( GameObject target, Hashtable args )
	{
		var tween = target.AddComponent<iTween>();
		tween.amount = new Vector3( Number( args, "x", 0.0f ), Number( args, "y", 0.0f ), Number( args, "z", 0.0f ) );
		tween.duration = Number( args, "time", 1.0f );
		tween.onComplete = args["oncomplete"] as string;
		tween.pingPong = string.Equals( args["looptype"] as string, "pingpong", StringComparison.OrdinalIgnoreCase );
	}

	static float Number( Hashtable args, string key, float fallback )
	{
		object value = args[key];
		return value == null ? fallback : Convert.ToSingle( value );
	}

	void Update()
	{
		if (done)
		{
			return;
		}
		float step = Time.deltaTime;
		while (step > 0.0f)
		{
			float left = duration - elapsed;
			float used = Math.Min( step, left );
			float share = duration > 0.0f ? used / duration : 1.0f;
			transform.Rotate( (backwards ? -share : share) * amount );
			elapsed += used;
			step -= used;
			if (elapsed < duration)
			{
				return;
			}
			if (!pingPong)
			{
				Finish();
				return;
			}
			// One leg done: the next goes the other way, with the time left over.
			elapsed = 0.0f;
			backwards = !backwards;
			if (duration <= 0.0f)
			{
				return;
			}
		}
	}

	void Finish()
	{
		done = true;
		Destroy( this );
		if (!string.IsNullOrEmpty( onComplete ))
		{
			gameObject.SendMessage( onComplete );
		}
	}
}
