/*
 * Opens and closes a full-screen map. bringMap claims GameManager.canOverlayWindow, swaps the UI
 * camera for the overlay camera and runs effectMapIn, which resets the zoom, disables PlayerMain,
 * marks the player, enables the map camera and MapScript and, after 0.5 s, turns off the main and
 * minimap cameras. closeMap reverses this and releases the flag. Zoom steps keep the map camera's
 * orthographic size between maxZoomIn and maxZoomOut.
 */
using UnityEngine;
using System.Collections;

public class showMap : MonoBehaviour {

	private Camera HUDMinimapCamera;
	private GameObject UICamera;
	private Camera overlayCamera;
	public Transform cameraMap;
	public Transform iconPlayerFace;	
	//Sound stuff
	public AudioClip SFXClick;
	public AudioClip SFXError;
	public UIPanelManager mPanel;
	private int totalObjectsToHide;

	private Camera cameraMapObj;
	private MapScript mpScript;
	private PlayerMain playerScript;
	private Transform cameraMapTransform;
	public float valueZoom = 20f;
	public float maxZoomIn = 30f;
	public float maxZoomOut = 400f;
	private Camera mainCamera;
	/// <summary>
	/// Zoom that Reset and effectMapIn restore; captured from the map camera in Awake and replaced
	/// by OnLevelWasLoaded.
	/// </summary>
	private float defaultOrthographicSize;
	
	void Awake () {
	
		cameraMapObj = cameraMap.GetComponent<Camera>();
		mpScript = GetComponent<MapScript>();
		cameraMapTransform = cameraMapObj.GetComponent<Transform>();
		
		defaultOrthographicSize = cameraMapObj.orthographicSize;	
	
	}
	
	void OnLevelWasLoaded(int level){
	
		// After a scene load the default size depends only on the level index: 1000 for index 7,
		// 130 for any other.
		if(level == 7)
			defaultOrthographicSize = 1000;
		else
			defaultOrthographicSize = 130;
	
	}
	
	void Reset () {
	
		cameraMapObj.orthographicSize = defaultOrthographicSize;
		centerMap();
	}
	
	void zoomIn () {
		
		// A step is taken only if the result stays at or above maxZoomIn: with valueZoom 20 and
		// maxZoomIn 30, size 50 goes to 30, but from 30 the error sound plays instead.
		float newZoom = cameraMapObj.orthographicSize - valueZoom;
		
		if(newZoom >= maxZoomIn){
		
			playClickSFX();
		
			cameraMapObj.orthographicSize -= valueZoom;
		
		}
		else {
			
			playErrorSFX();
		
		}
		
	}
	
	void zoomOut () {

		// With maxZoomOut 400, size 390 cannot grow to 410, so the size is kept and the error
		// sound plays.
		float newZoom = cameraMapObj.orthographicSize + valueZoom;
		
		if(newZoom <= maxZoomOut){
		
			playClickSFX();
			
			cameraMapObj.orthographicSize += valueZoom;
		
		}
		else {
			
			playErrorSFX();
		
		}
		
	}
	
	void playErrorSFX () {
		
		AudioSource.PlayClipAtPoint(SFXError, GameManager.playerTransform.position, 0.25f);
		
	}
	
	void playClickSFX () {
		
		AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.1f);
		
	}
	
	void centerMap () {
	
		playClickSFX();
		mpScript.centerMap();
	
	}
	
	void Start () {
		
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
		
		UICamera = GameObject.Find("UI Camera");
		overlayCamera = GameObject.Find("Overlay Camera").GetComponent<Camera>();
		mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		
		HUDMinimapCamera = GameObject.Find("new Minimap Camera").GetComponent<Camera>();

	}
	
	IEnumerator effectMapIn () {
		
		//We need to set map to default state
		cameraMapObj.orthographicSize = defaultOrthographicSize;
	
		playerScript.enabled = false;
		
		// The marker sits at the player's x and z, 3 units below the map camera's height, with its
		// rotation cleared.
		Vector3 newPos = new Vector3 (GameManager.playerTransform.position.x, 
								  cameraMapTransform.position.y - 3.0f,
								  GameManager.playerTransform.position.z);
		
								
		iconPlayerFace.position = newPos;
		iconPlayerFace.eulerAngles = new Vector3(0,0,0);
		
		cameraMapObj.camera.enabled = true;
		mpScript.enabled = true;
	
		mPanel.BringIn("Legend");
		
		yield return new WaitForSeconds(0.5f);
		mainCamera.enabled = false;
		HUDMinimapCamera.enabled = false;
		
		
	}
	
	public void bringMap () {
		
		if(GameManager.canOverlayWindow){
		
			UICamera.active = false;	
			overlayCamera.enabled = true;
			
			GameManager.canOverlayWindow = false;
			AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.1f);
		
			// Stopping a pending disableOverlayCamera from a recent closeMap keeps it from
			// switching off the overlay camera just enabled above.
			StopCoroutine("disableOverlayCamera");
			StartCoroutine("effectMapIn");
	
		}
		
	}
	
	IEnumerator disableUICamera () {
		
		yield return new WaitForSeconds(0.5f);
		UICamera.active = false;
		
	}
	
	IEnumerator disableOverlayCamera () {
		
		yield return new WaitForSeconds(0.5f);
		overlayCamera.enabled = false;
		
	}
	
	public void closeMap() {

		HUDMinimapCamera.enabled = true;
		mainCamera.enabled = true;
		UICamera.active = true;
		// A still pending effectMapIn is stopped so it cannot turn the main and minimap cameras
		// off again after they were re-enabled here.
		StopCoroutine("effectMapIn");
		StartCoroutine("disableOverlayCamera");
		
		GameManager.canOverlayWindow = true;
		playClickSFX();
		
		// PlayerMain stays disabled when imDead is set.
		if(!playerScript.imDead) playerScript.enabled = true;
		
		mPanel.Dismiss();
		
		cameraMapObj.camera.enabled = false;
		mpScript.enabled = false;
	}
	
}
