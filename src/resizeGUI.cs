using UnityEngine;

/// <summary>
/// Scales HUD elements down when the screen is smaller than the 1280x768 reference layout; larger
/// screens keep authored sizes.
/// </summary>
public class resizeGUI : MonoBehaviour {

	//los objetos que se reescalaran
	public Transform[] objectToResize;
    private int totalObjects;

    //botones para redimensioanr
    public GameObject leftJoystick;
    public GameObject rightJoystick;
    public GameObject statPanel;

    //tamanio original de layar
    private int originalWidth;
    private int originalHeight;

    //resolucion de pantalla
    private int screenWidth;
    private int screenHeight;

    //verificar en windows phone que no se reescale
    public bool enableResize = true;
	
    //cargar todo
	private void Start ()
    {
        // When disabled, nothing is scaled and the layout stays at its authored size.
        if (!enableResize)
        {
            return;
        }

        //obtener el total de elementos a reescalar
        totalObjects = objectToResize.Length;

        //cargar el tamano original de pantalla
        originalWidth = 1280;
        originalHeight = 768;

        //cargar la resolucion actual
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        //chequear si el tamano de pantalla es menor que el original
        if (screenWidth < originalWidth || screenHeight < originalHeight)
        {
            //reescalar:

            //recorrer cada elemento y ejecutar los calculos
            for (int i = 0; i < totalObjects; i++)
            {
                // Scale is multiplied by the screen ratio per axis, e.g. width 960 gives 960/1280
                // = 0.75 times the original x scale.
                float newWidth = screenWidth * objectToResize[i].localScale.x / originalWidth;
                float newHeight = screenHeight * objectToResize[i].localScale.y / originalHeight;

                //generar el tamano y asignarlo a escala actual
                Vector3 newScale = new Vector3(newWidth, newHeight, objectToResize[i].localScale.z);
                objectToResize[i].localScale = newScale;

                //si el objeto contiene la vaariable EZScreenPlacement
                EZScreenPlacement script = objectToResize[i].GetComponent<EZScreenPlacement>();
                if (script != null)
                {
                    //recalcular localizacion
                    script.screenPos.x = script.screenPos.x * screenWidth / originalWidth;
                    script.screenPos.y = script.screenPos.y * screenHeight / originalHeight;
                    script.PositionOnScreen();
                }
            }

            //si el objeto es el JoyStick 1
            if (leftJoystick != null)
            {
                //obtener el GUItexture
                GUITexture leftJoy = leftJoystick.GetComponent<GUITexture>();

                //calcular offset y tamanio
                float offsetX = 70;
                float offsetY = 60;
                float sizeX = 100;
                float sizeY = 100;

                // Joystick inset is authored in 1280x768 pixels; at 640x384 the 70,60 offset
                // becomes 35,30 and the size 50x50.
                float offsetXNew = screenWidth * offsetX / originalWidth;
                float offsetYNew = screenHeight * offsetY / originalHeight;
                float sizeXNew = screenWidth * sizeX / originalWidth;
                float sizeYNew = screenHeight * sizeY / originalHeight;

                leftJoy.pixelInset = new Rect(offsetXNew, offsetYNew, sizeXNew, sizeYNew);

                //recalcular el radio del joystick1
                Joystick scriptLeft = leftJoystick.GetComponent<Joystick>();
                // The joystick must re-read its pixelInset after the change or its touch area
                // keeps the old size.
                scriptLeft.reAssignPixelInset();
            }

            //si el objeto es el JoyStick 2
            if (rightJoystick != null)
            {
                //obtener el GUItexture
                GUITexture rightJoy = rightJoystick.GetComponent<GUITexture>();

                //calcular offset y tamanio
                float offsetX = -145;
                float offsetY = 45;
                float sizeX = 100;
                float sizeY = 100;

                // The x offset is negative from the right edge, so adding screenWidth anchors the
                // right stick to the right side.
                float offsetXNew = screenWidth * offsetX / originalWidth + screenWidth;
                float offsetYNew = screenHeight * offsetY / originalHeight;
                float sizeXNew = screenWidth * sizeX / originalWidth;
                float sizeYNew = screenHeight * sizeY / originalHeight;

                rightJoy.pixelInset = new Rect(offsetXNew, offsetYNew, sizeXNew, sizeYNew);

                //recalcular el radio del joystick2
                Joystick scriptRight = rightJoystick.GetComponent<Joystick>();
                scriptRight.reAssignPixelInset();
            }


            //si statPanel es diferente de nulo
            if (statPanel != null)
            {
                Traverse(statPanel);
            }
        }
	}

    /// <summary>
    /// Scales obj, or the children of an object named "Stats" (skipped itself), by the screen
    /// ratio; deeper objects follow their parent's scale, and every placement below is moved.
    /// </summary>
    void Traverse(GameObject obj)
    {
        //prevenir para que el panel de stats no se active
        if(obj.name != "Stats")
        {
            Transform ObjTransform = obj.GetComponent<Transform>();
            if (ObjTransform != null)
            {
                //un hijo ya hereda la escala de su padre reescalado
                if (obj == statPanel || ObjTransform.parent.name == "Stats")
                {
                    float newWidth = screenWidth * ObjTransform.localScale.x / originalWidth;
                    float newHeight = screenHeight * ObjTransform.localScale.y / originalHeight;

                    Vector3 newScale = new Vector3(newWidth, newHeight, ObjTransform.localScale.z);
                    ObjTransform.localScale = newScale;
                }

                //si el objeto contiene la vaariable EZScreenPlacement
                EZScreenPlacement script = ObjTransform.GetComponent<EZScreenPlacement>();
                if (script != null)
                {
                    //recalcular localizacion
                    script.screenPos.x = script.screenPos.x * screenWidth / originalWidth;
                    script.screenPos.y = script.screenPos.y * screenHeight / originalHeight;
                    script.PositionOnScreenRecursively();
                }
            }
        }
        
        // Recurses into children regardless of the name check, so nested objects under "Stats" are
        // still visited.
        foreach (Transform child in obj.transform)
        {
            Traverse(child.gameObject);
        }
    }
}
