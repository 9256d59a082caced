/*
 * Renders a one-off orthographic capture of the level into a 2048×2048 render texture shown on the
 * "Minimap Plane" object. A camera found by name renders live into a 256×256 texture shown on the
 * "Minimap Render Texture" object. On start and on each level load it rebinds these textures, sets
 * clip and size values for the level and renders once from the "Minimap Screenshoot" marker.
 * newCamera and fullMapCamera are then moved to 5 units above that marker.
 */
using UnityEngine;

public class MinimapCamera : MonoBehaviour {
	private Transform thisTransform;
	private Camera cam;
	
	// Posicion a la que ira la camara para hacer la captura
	private Transform screenshootPosition;
	
	// Nueva camara y camara del mapa (para modificar posicion al mismo tiempo)
	public Camera newCamera;
	public Camera fullMapCamera;

	private GameObject gameControllerObj;
	private WhenLevelLoads gameController;

	private Camera newMinimapCamera;
	
	private RenderTexture renderTexture;
	private RenderTexture minimapRenderTexture;
	
	void Awake() {
		thisTransform = transform;
		cam = GetComponent<Camera>();
		
		GameObject screenshootObj = GameObject.Find("Minimap Screenshoot");
		
		if (screenshootObj != null) {
			screenshootPosition = screenshootObj.GetComponent<Transform>();
		}

		gameControllerObj = GameObject.FindGameObjectWithTag("GameController");

		if (gameControllerObj != null) {
			gameController = gameControllerObj.GetComponent<WhenLevelLoads>();
		}

		// True on a fresh instance, so the textures are built once here. Settings are applied
		// before Create, and depth 0 means no depth buffer.
		if(renderTexture == null) {
			renderTexture = new RenderTexture(2048, 2048, 0);
			
			renderTexture.isPowerOfTwo = true;
			
			renderTexture.Create();
			
			// This camera now draws only into renderTexture, and takeScreenshoot renders it
			// explicitly.
			cam.targetTexture = renderTexture;
			
			minimapRenderTexture = new RenderTexture(256, 256, 0);
			
			minimapRenderTexture.isPowerOfTwo = true;
			
			minimapRenderTexture.Create();
		}
		
	}
	
	private void fixRenderTexture() {
		GameObject minimapPlane = GameObject.Find("Minimap Plane");
		
		if(minimapPlane != null) {
			Material minimapPlaneMaterial = minimapPlane.renderer.material;	
			minimapPlaneMaterial.SetTexture("_MainTex", renderTexture);
		}
		
		// Nueva camara para el minimapa control total
		newMinimapCamera = GameObject.Find("new Minimap Camera").GetComponent<Camera>();
		newMinimapCamera.targetTexture = minimapRenderTexture;	
		
		// Actualizar la etiqueta con la textura nueva
		GameObject minimapRenderTextureLabel = GameObject.Find("Minimap Render Texture");
		if(minimapRenderTextureLabel != null) {
			Material labelMaterial = minimapRenderTextureLabel.renderer.material;
			labelMaterial.SetTexture("_MainTex", minimapRenderTexture);
		}
	}
	
	/// <summary>
	/// Level setup runs here only when fullMapCamera was not assigned in the Inspector; the capture
	/// is taken again after the textures are bound.
	/// </summary>
	void Start() {
		if(fullMapCamera == null) {
			fullMapCamera = GameObject.Find ("Camera Map").GetComponent<Camera>();
			reassignPositions(gameController.getLevelToLoad());
		}
		
		fixRenderTexture();
		takeScreenshoot();
	}
	
	void OnLevelWasLoaded(int level) {
		fixRenderTexture();
		
		reassignPositions(level);
	}
	
	/// <summary>
	/// A level of -1 becomes WhenLevelLoads.levelLoaded, and levels 2 and below are left untouched.
	/// Clip and size are set before takeScreenshoot so the capture uses them; a level above 2 that
	/// is not listed keeps the previous values. Every level above 2 ends with the live minimap
	/// camera at size 40.
	/// </summary>
	private void reassignPositions(int level) {
		if(level == -1) {
			level = WhenLevelLoads.levelLoaded;
		}  

		if(level > 2) {
			screenshootPosition = GameObject.Find ("Minimap Screenshoot").GetComponent<Transform> ();
			
			switch(level) {
			case 3:
				cam.nearClipPlane = 10;
				cam.orthographicSize = 90;
				break;
			case 4:
				cam.nearClipPlane = 200f;
				cam.orthographicSize = 300f;
				break;
			case 5:
				cam.nearClipPlane = 10f;
				cam.orthographicSize = 300f;
				break;
			case 6:
				cam.nearClipPlane = 10f;
				cam.orthographicSize = 300f;
				break;
			case 7:
				cam.nearClipPlane = 10f;
				cam.orthographicSize = 90f;
				break;
			case 8:
				cam.nearClipPlane = 250f;
				cam.orthographicSize = 140f;
				break;
			}

			takeScreenshoot();
			
			switch(level) {
			// Castillo
			case 7:
				if(newMinimapCamera != null) {
					newMinimapCamera.orthographicSize = 40f;
				}
				break;
			default:
				if(level > 2 && newMinimapCamera != null) {
					newMinimapCamera.orthographicSize = 40f;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Needs screenshootPosition set. A marker at y 100, for example, puts the other two cameras at
	/// y 105.
	/// </summary>
	private void takeScreenshoot() {
		thisTransform.position = screenshootPosition.position;
		cam.Render();
		
		Vector3 newPos = thisTransform.position;
		newPos.y = newPos.y + 5f;
		
		newCamera.transform.position = newPos;
		fullMapCamera.transform.position = newPos;
	}
}
