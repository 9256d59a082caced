// Stand-in for MeleeWeaponTrail (the trail behind a swung weapon): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While Emit is on, records each frame where the weapon's tip is (the tip object, or this
/// object); each point lasts lifeTime seconds. The trail is those points.
/// </summary>
public class MeleeWeaponTrail : MonoBehaviour
{
	[SerializeField]
	bool _emit = true;

	/// <summary>How long a point of the trail lasts.</summary>
	public float lifeTime = 1f;

	/// <summary>The weapon's tip (this object when none).</summary>
	public Transform tip;

	struct Point
	{
		public Vector3 position;
		public float time;
	}

	readonly List<Point> points = new List<Point>();
	float age;

	public bool Emit
	{
		get { return _emit; }
		set { _emit = value; }
	}

	void Update()
	{
		age += Time.deltaTime;
		while (points.Count > 0 && age - points[0].time > lifeTime)
			points.RemoveAt(0);
		if (_emit)
		{
			Point p;
			p.position = (tip != null ? tip : transform).position;
			p.time = age;
			points.Add(p);
		}
	}
}
