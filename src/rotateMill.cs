using UnityEngine;

/// <summary>
/// Turns the rotor only while rendered, since Update stops running whenever the component is
/// disabled.
/// </summary>
public class rotateMill : MonoBehaviour {

	//el tranzform del point tach
	public Transform rotor;

	// visible.
	void OnBecameVisible() 
	{
		enabled = true;
	}
	
	// not visible.
	void OnBecameInvisible()
	{
		enabled = false;
	}

	void Update ()
	{
		rotor.Rotate( Time.deltaTime * -8f, 0 , 0);
	}
}
