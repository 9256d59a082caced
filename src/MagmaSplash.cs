using UnityEngine;
using System.Collections;

/// <summary>
/// While the player (layer 10) is inside the trigger, a splash appears at a random child point
/// every interval seconds and is destroyed after 4 s.
/// </summary>
public class MagmaSplash : MonoBehaviour {

	public float interval = 6f;
	public AudioClip SFX;

	private Transform[] points;
	private int totalPoints;
	
	public Transform splashEffect;
	
	private Transform thisTransform;

	void Awake()
	{
		thisTransform = transform;
		points = thisTransform.GetComponentsInChildren<Transform>();
		// The array includes this transform at index 0, so picks start at 1; Random.Range's int
		// maximum is exclusive. Picks at this object's own position are skipped.
		totalPoints = points.Length;
	}

	IEnumerator startSplash()
	{
		while (true) 
		{	
			yield return new WaitForSeconds (interval);

			int rndPos = Random.Range (1, totalPoints);
			
			Vector3 newPos = points[rndPos].position; 

			if(newPos != thisTransform.position)
			{
				Transform newExplosion = (Transform)Instantiate (splashEffect, newPos, Quaternion.identity);

				if(SFX != null)
				{
					AudioSource.PlayClipAtPoint (SFX, points[rndPos].position, 1f);
				}

				Destroy (newExplosion.gameObject, 4f);
			}
			
		}
	}

	
	void OnTriggerEnter(Collider coli)
	{
		if(coli.gameObject.layer == 10)
		{
			// The coroutine is started by name so OnTriggerExit can stop it by name.
			StartCoroutine("startSplash");
		}
	}

	void OnTriggerExit(Collider coli)
	{
		if(coli.gameObject.layer == 10)
		{
			StopCoroutine("startSplash");
		}
	}
}
