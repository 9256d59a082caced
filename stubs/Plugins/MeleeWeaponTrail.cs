// Stand-in for MeleeWeaponTrail (the trail behind a swung weapon): only the members the game's scripts call.
using UnityEngine;

/// <summary>Whether the weapon leaves a trail (nothing is drawn here).</summary>
public class MeleeWeaponTrail : MonoBehaviour
{
	[SerializeField]
	bool _emit = true;

	public bool Emit
	{
		get { return _emit; }
		set { _emit = value; }
	}
}
