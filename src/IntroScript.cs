/*
 * Plays a paged text intro at the start of the first level and then hands control to the player,
 * or goes straight to play when a saved game resumes past that point. Start chooses between
 * showIntro and startGameNow. showIntro disables the player and main camera, shows the intro panel
 * and fades in the first text. From there, a timer and touch counting through closeIntro step
 * nextPanel through the texts. At the last text, startGame re-enables play once, and
 * delayStartGame then dismisses the panel and, half a second later, the overlay camera.
 */
using UnityEngine;

public class IntroScript : MonoBehaviour
{
    //you can change this values on the inspector
    public UIPanelManager panelManager;
    public SpriteText spriteText;
    public string[] spanishText;
    public string[] englishText;
    public UIButton background;
    public float delayToNextPanel = 30.0f;
    public GameObject objectIntro;
    public MusicController musicControllerScript;
    public Camera overlayCamera;
    public Camera mainCamera;
    public GameObject UICamera;
    public PlayerMain playerScript;

    //text position
    int totalText;
    /// <summary>
    /// Index into the text arrays. totalText holds the last valid index, so with 4 entries
    /// currentPosition runs from 0 to 3.
    /// </summary>
    int currentPosition;

    /// <summary>
    /// Starts at 1. The first closeIntro call only raises it to 2, and the second call advances, so
    /// each page needs two calls.
    /// </summary>
    int touches = 1;
    bool imOnFirstLevel = true;
    /// <summary>
    /// Guard so startGame enables play and picks music only once, even if it is called again.
    /// </summary>
    bool startingGame;
    
    //Colors
    Color transparentColor = new Color(1, 1, 1, 0);
    Color fullColor = new Color(1, 1, 1, 1);

    //used to check if is loaded a saved game
    GameObject gameControllerObj;
    WhenLevelLoads gameController;
    BreakDoor breakDoorScript;
    TalkingScript talkingScript;

    void Awake()
    {
        totalText = spanishText.Length;
        // Last index of spanishText. englishText is read with the same position, so it needs at
        // least as many entries.
        totalText--;

        gameControllerObj = GameObject.FindGameObjectWithTag("GameController");

        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<WhenLevelLoads>();
        }
    }

    void Start()
    {
        musicControllerScript = GameObject.Find("Music Manager").GetComponent<MusicController>();
        playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
        talkingScript = GameObject.Find("Talking Script").GetComponent<TalkingScript>();

        // The saved-game flag is cleared so it applies to this one load only. Example: checkpoint
        // 0 and level 3 play the intro, while checkpoint 2 or level 4 skip it.
        if (gameController != null && gameController.getSavedGame())
        {
            gameController.setSavedGame(false);

            if (GameManager.checkpointToLoad > 0 || gameController.getLevelToLoad() > 3)
            {
                startGameNow();
            }
            else
            {
                showIntro();
            }
        }
        else if(imOnFirstLevel)
        {
            showIntro();
        }
    }

    public void showIntro()
    {
        GameManager.canOverlayWindow = false;

        musicControllerScript.playMusic(10);

        GameObject doorObj = GameObject.Find("Door Broken");
         
        if(doorObj != null)
        {
            breakDoorScript = doorObj.GetComponent<BreakDoor>();
        }

        playerScript.enabled = false;
        mainCamera.enabled = false;

        panelManager.BringInImmediate("Panel Intro");
        // Both coroutines are started by name, so nextPanel can stop and restart the auto-advance
        // timer under the same name.
        StartCoroutine("delayDeactivateUICamera");
        StartCoroutine("delayNextPanel");

        showText();
    }

    System.Collections.IEnumerator dissmisOverlayCamera()
    {
        yield return new WaitForSeconds(0.5f);
        overlayCamera.enabled = false;
    }

    void showText()
    {
        FadeTextAlpha.Do(spriteText, EZAnimation.ANIM_MODE.By, //Alpha
                                transparentColor,fullColor,
                                EZAnimation.sinusInOut, 0.5f, 0, null, null);

        if (GameManager.SPANISH)
        {
            spriteText.Text = spanishText[currentPosition];       
        }
        else
        {
            spriteText.Text = englishText[currentPosition];    
        }
    }

    System.Collections.IEnumerator delayDeactivateUICamera()
    {
        yield return new WaitForSeconds(0.5f);
        UICamera.active = false;

        Destroy(background.GetComponent<BoxCollider>());
    }

    System.Collections.IEnumerator delayNextPanel()
    {
        yield return new WaitForSeconds(delayToNextPanel);
        nextPanel();
    }

    //normal start
    void startGame()
    {
        if (!startingGame)
        {
            startingGame = true;

            playerScript.enabled = true;
            mainCamera.enabled = true;

            UICamera.active = true;

            if (gameController != null)
            {
                // Level 3, or no game controller at all, plays track 7; any other level plays
                // track 9.
                if (gameController.getLevelToLoad() == 3)
                {
                    musicControllerScript.playMusic(7);
                }
                else
                {
                    musicControllerScript.playMusic(9);
                }
            }
            else
            {
           
                musicControllerScript.playMusic(7);
               
            }

            StartCoroutine("delayStartGame");
        }
    }

    //start the game with a saved game
    void startGameNow()
    {
        // Skips the panel and every delay. The intro object is deactivated and destroyed, the
        // overlay camera is shut off at once, and background music plays instead of a numbered
        // track.
        objectIntro.active = false;
        Destroy(objectIntro);
        overlayCamera.enabled = false;
        GameManager.canOverlayWindow = true;
        playerScript.enabled = true;
        mainCamera.enabled = true;

        UICamera.active = true;
        musicControllerScript.playBackgroundMusic();
    }

    System.Collections.IEnumerator delayStartGame()
    {
        yield return new WaitForSeconds(0.5f);
        panelManager.Dismiss();
        StartCoroutine("dissmisOverlayCamera");

        GameManager.canOverlayWindow = true;

        if(breakDoorScript != null)
        breakDoorScript.showDoorHint();
    }

    System.Collections.IEnumerator showTalkingDialog()
    {
        yield return new WaitForSeconds(1);
        talkingScript.showPanel(0);
    }

    void nextPanel()
    {
        //Stop the interval
        StopCoroutine("delayNextPanel");

        // Both branches at the last text call startGame. Otherwise the timer restarts, touches
        // goes back to 1 and the next text is shown, so an idle player still advances every
        // delayToNextPanel seconds.
        if (touches == 2 && currentPosition == totalText)
        {
            startGame();
        }
        else
            if (currentPosition == totalText)
            {
                startGame();
            }
            else
            {
                StartCoroutine("delayNextPanel");

                touches = 1;
                currentPosition++;
                showText();
            }

    }

    void closeIntro()
    {
        if (touches == 2)
        {
            nextPanel();
        }
        else
        {
            touches++;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // A level of -1 is replaced by WhenLevelLoads.levelLoaded before comparing. Only level 3
        // counts as the first level. Any other level dismisses the intro panel at once, and Start
        // then shows the intro only through the saved-game branch.
        if (level == -1)
        {
            level = WhenLevelLoads.levelLoaded;
        }

        if (level == 3)
        {
            imOnFirstLevel = true;
        }
        else
        {
            imOnFirstLevel = false; 
            panelManager.DismissImmediate();
        }

    }

}
