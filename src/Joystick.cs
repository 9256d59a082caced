/*
 * Turns touches on a GUITexture into a two-axis value in position. It works either as a thumb
 * dragged within a box around its starting rectangle, or as a touch pad that measures drag from
 * where the finger went down. Awake folds the transform's x and y screen fractions into a pixel
 * rectangle and collects every object tagged joystick into a static list shared by all instances.
 * Each Update latches a finger, makes the other joysticks drop that finger, counts taps within a
 * 0.3 second window, and then applies the dead zone and optional normalisation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Boundary
{
    public Vector2 min = Vector2.zero;
    public Vector2 max = Vector2.zero;
}

[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour
{
    public UIButton borderCircle;

    Color alphaColor = new Color(1f, 1f, 1f, .25f);
    Color normalColor = new Color(1f, 1f, 1f, 1f);

    public Vector2 deadZone = Vector2.zero;
    public bool touchPad;
    public bool fadeGUI;
    public bool normalize;

    Rect touchZone;

    float tapTimeWindow;
    Vector2 fingerDownPos;
    float firstDeltaTime;

    GUITexture gui;
    Rect defaultRect;
    Boundary guiBoundary = new Boundary();
    Vector2 guiTouchOffset;
    Vector2 guiCenter;

    /// <summary>
    /// Taps seen in the current window; set to 0 once the window runs out. It is raised to the
    /// touch's own tap count when that is higher.
    /// </summary>
    public int tapCount = -1;

    int lastFingerId = -1;
    static string joysticksTag = "joystick";
    static float tapTimeDelta = 0.3f;

	static List<Joystick> joysticks;
		static bool enumeratedJoysticks = false;

    public bool isFingerDown
    {
        get
        {
            return !(lastFingerId == -1);
        }
    }

    /// <summary>
    /// Write-only. Setting it to the finger this joystick holds drops that finger through Restart,
    /// so one finger drives only one joystick.
    /// </summary>
    public int latchedFinger
    {
        set
        {
            if (lastFingerId == value)
            {
                Restart();
            }
        }
    }

    public Vector2 position
    {
        get;
        private set;
    }

    void Reset()
    {
        try
        {
            // On failure the error is logged and the exception rethrown.
            gameObject.tag = joysticksTag;
        }
        catch (Exception)
        {
            Debug.LogError("The \"" + joysticksTag + "\" tag has not yet been defined in the Tag Manager.");
            throw;
        }
        
    }


    void Awake()
    {

        useGUILayout = false;
        gui = GetComponent<GUITexture>();
        if (gui.texture == null)
        {
            Debug.LogError("Joystick object requires a valid texture!");
            gameObject.active = false;
            return;
        }
        
       
			// The list and flag are static, so only the first Awake scans. A tagged object without
			// a Joystick aborts the scan and rethrows.
			if (!enumeratedJoysticks)
			{
				try
				{
					var sticks = GameObject.FindGameObjectsWithTag(joysticksTag);
					joysticks = new List<Joystick>(sticks.Length);
					foreach (var go in sticks)
					{
						var joystick = go.GetComponent<Joystick>();
						if (joystick == null)
						{
                            throw new NullReferenceException("Joystick gameObject found without a suitable Joystick component.");
						}
						joysticks.Add(joystick);
					}
					enumeratedJoysticks = true;
				}
				catch (Exception e)
				{
					Debug.LogError("Error collecting Joystick objects: " + e.Message);
					throw;
				}
			}
        //Set Pixel Inset Base on Screen Size
        defaultRect = gui.pixelInset;
        // The transform's x and y are read as screen fractions: x 0.1 on an 800 pixel wide screen
        // shifts the inset 80 pixels right. The transform is then zeroed so the offset is not
        // applied a second time.
        defaultRect.x += transform.position.x * Screen.width;
        defaultRect.y += transform.position.y * Screen.height;

        transform.position = new Vector3(0f, 0f, transform.position.z);
       

        if (touchPad)
        {
            
            touchZone = defaultRect;
            
        }
        else
        {
            // Example: a 100 by 100 inset at x 50 gives offset 50, centre 100 and an x range of 0
            // to 100 for the inset corner.
            guiTouchOffset.x = defaultRect.width * 0.5f;
            guiTouchOffset.y = defaultRect.height * 0.5f;

            guiCenter.x = defaultRect.x + guiTouchOffset.x;
            guiCenter.y = defaultRect.y + guiTouchOffset.y;

            guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
            guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
            guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
            guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
        }
    }

    public void reAssignPixelInset()
    {

        // Repeats Awake's computation. Because Awake zeroed the transform's x and y, the added
        // offset is zero unless the transform has moved since.
        defaultRect = gui.pixelInset;
        defaultRect.x += transform.position.x * Screen.width;
        defaultRect.y += transform.position.y * Screen.height;

        transform.position = new Vector3(0f, 0f, transform.position.z);


        if (touchPad)
        {

            touchZone = defaultRect;

        }
        else
        {
            guiTouchOffset.x = defaultRect.width * 0.5f;
            guiTouchOffset.y = defaultRect.height * 0.5f;

            guiCenter.x = defaultRect.x + guiTouchOffset.x;
            guiCenter.y = defaultRect.y + guiTouchOffset.y;

            guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
            guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
            guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
            guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
        }
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    public void Restart()
    {
        gui.pixelInset = defaultRect;

        // Also returns the texture to its rest rectangle at reduced alpha. Update calls this every
        // frame in which there are no touches.
        lastFingerId = -1;
        position = Vector2.zero;
        fingerDownPos = Vector2.zero;

        gui.color = alphaColor;
    }


    void Update()
    {
        int count = Input.touchCount;

        // The window counts down by frame time. While it is open, a new latch adds a tap; once it
        // closes, the next latch starts a new count of 1 and reopens the window for 0.3 seconds.
        if (tapTimeWindow > 0)
        {
            tapTimeWindow -= Time.deltaTime;
        }
        else
        {
            tapCount = 0;
        }

        if (count == 0)
        {
            Restart();
        }
        else
        {
            for (int i = 0; i < count; i++)
            {

                Touch touch = Input.GetTouch(i);

                Vector2 guiTouchPos = touch.position - guiTouchOffset;

                bool shouldLatchFinger = false;
                if (touchPad && touchZone.Contains(touch.position))
                {
                    shouldLatchFinger = true;
                }
                else if (gui.HitTest(touch.position))
                {
                    shouldLatchFinger = true;
                }

                if (shouldLatchFinger)
                {
                    // A different finger entering the zone replaces the latched one. The same
                    // finger staying down skips this block, so tap counting and releasing the
                    // other joysticks happen once per new finger.
                    if (lastFingerId == -1 || lastFingerId != touch.fingerId)
                    {

                        lastFingerId = touch.fingerId;
                        fingerDownPos = touch.position;

                        if (tapTimeWindow > 0)
                        {
                            tapCount++;
                        }
                        else
                        {
                            tapCount = 1;
                            tapTimeWindow = tapTimeDelta;
                        }

                        foreach (Joystick j in joysticks)
                        {
							//latch the finger for other joysticks
							if (j == this) continue;
							j.latchedFinger = touch.fingerId;
                        }

                    }

                }

                if (lastFingerId == touch.fingerId)
                {

                    if (touch.tapCount > tapCount)
                    {
                        tapCount = touch.tapCount;
                    }

                    if (touchPad)
                    {
                        // Drag from the down point is scaled by half the zone: moving 50 pixels in
                        // a zone 200 wide gives 0.5, clamped to -1 to 1.
                        position = new Vector2(Mathf.Clamp((touch.position.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1), Mathf.Clamp((touch.position.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1));
                    }

                    else
                    {
                        
                        if (borderCircle != null)
                        {
                            if (borderCircle.IsHidden()) borderCircle.Hide(false);
                        }
                        
                        gui.color = normalColor;
                        // The inset corner follows the touch minus half the texture size, so the
                        // texture centres on the finger, clamped to the boundary.
                        gui.pixelInset = new Rect(Mathf.Clamp(guiTouchPos.x, guiBoundary.min.x, guiBoundary.max.x),
                        Mathf.Clamp(guiTouchPos.y, guiBoundary.min.y, guiBoundary.max.y),
                         gui.pixelInset.width,
                         gui.pixelInset.height);
                    }

                    if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
                    {
                        if (borderCircle != null)
                        {
                            if (!borderCircle.IsHidden()) borderCircle.Hide(true);
                        }
                        Restart();
                    }
                }

            }
        }

        if (!touchPad)
        {
            // Using the earlier example, an inset x of 80 gives (80 + 50 - 100) / 50 = 0.6; the
            // boundary keeps the result between -1 and 1.
            position = new Vector2((gui.pixelInset.x + guiTouchOffset.x - guiCenter.x) / guiTouchOffset.x,
            (gui.pixelInset.y + guiTouchOffset.y - guiCenter.y) / guiTouchOffset.y);

        }

        float absoluteX = Mathf.Abs(position.x);
        float absoluteY = Mathf.Abs(position.y);

        // Example with dead zone 0.2 and normalize on: 0.1 becomes 0, and 0.6 becomes (0.6 - 0.2)
        // / 0.8 = 0.5, so output outside the zone still spans the full range. The absolute values
        // are taken before any change, so each axis is judged on its raw value.
        if (absoluteX < deadZone.x)
        {

            position = new Vector2(0, position.y);

        }
        else if (normalize)
        {

            position = new Vector2(Mathf.Sign(position.x) * (absoluteX - deadZone.x) / (1 - deadZone.x),
            position.y);

        }

        if (absoluteY < deadZone.y)
        {

            position = new Vector2(position.x, 0);

        }
        else if (normalize)
        {

            position = new Vector2(position.x,
            Mathf.Sign(position.y) * (absoluteY - deadZone.y) / (1 - deadZone.y));

        }
    }

}
