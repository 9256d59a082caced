using UnityEngine;
using System.Collections;
 
/// <summary>
/// Drives the intro wizard dialogue and the wood quest; questButton index 0 is the intro, index 1
/// the wood quest, and quest ids index the localisation tables.
/// </summary>
public class questManager : MonoBehaviour {

	//cut scene para el arresto
	public escenaArresto cutSceneArresto;

    //el target al que el heroe se dirige cuando comienza la misio 2.
    public Transform blacksmithTarget;
    //quest de ayuda
    public GameObject triggerInitialHelp;

    //camaras a usar durante los eventos
    public Camera mainCamera;
    public Camera headCamera;
    public Camera UICamera;

    //camarass
    private CameraCollisions cameraScript;

    //personajes involucrados
    public Transform wizard;

    //boton para pasar al siguiente dialogo
    public UIButton[] talkNextButton;

    //usuado para el mago
    public Transform talkingCamera;
    private wizardCameraInitial talkingCameraScript;

    //panel del dialogo
    public UIPanelManager dialogPanelManager;

    //paneles para el manejo del tutorial e informacion extra
    public UIPanelManager helpTouchManager;

    //el panel manager para la la interfaz del quest
    public UIPanelManager questPanelManager;
    public UIPanelManager tutorialPanelManager;

    //cuanto del quest es info carge
    public UIScrollList questScrollList;
    public GameObject questItemList;

    //minimap
    public Transform GPSMinimapTransform;

    //el texto para el titulo de la mision y descripcion
    public SpriteText UIQuestTitle;
    public SpriteText UIQuestText;

    //objetos para interactuar y activar la quest
    public UIButton[] questButton;

    //sonidos varios
    public AudioClip SFXClickAccept;
    public AudioClip SFXClick;
    public AudioClip SFXPickWood;
    public AudioClip SFXQuestCompleted;

    //el target que simboliza el wizard para GPS
    public Transform wizardTransform;
    private phase1Wizard wizardScript;

    //los objetos que se usaran en la quest2
    private GameObject[] quest2Data;
    private UIButton3D[] quest2Button;

    //el mini mapa para gps y el offsep de la posicion
    private GPSMinimap GPSMinimapScript;

    //el idioma a usar en en las misiones
    private int language;

    //el identificador de la quest a utilizar
    private int quest;

    //variables para el panel
    private bool showingQuest;
    private IUIObject currentObj;

    //los quest y el uitlizado para mostrar los datos
    private int questButtonLength;
    private Quests[] questArray;

    //panel para mostrar los items actuales con su label
    public UIPanelManager panelCurrentItems;
    public SpriteText currentItemsText;

    //objetos a ser escondidos cuando el post luz esta activado:
    // 0: Objective Panel, 1: StatPanel, 2: Objective Panel, 3: Book, 4: chat
    public UIButton[] objectsToHide;
    private int totalObjectsToHide;

    //locaclizacion
    private string[,] questTitle = new string[2, 2];
    private string[,] questMision = new string[2, 2];

    //cargar nombres y descripcion de misiones
    private void loadQuests()
    {
        //quests title
        questTitle[0, 0] = "Investigar las minas";
        questTitle[1, 0] = "Investigate the mines";

        //quest misision
        questMision[0, 0] = "Hace tres semanas que mi hermana ha desaparecido.\n\nSalieron en su busqueda algunos hombres y guardias de la ciudad pero no ha regresado ninguno...\n\nLa ultima vez que fueron vistos fue en las minas del norte.\n\nPor favor, ayudame...!";
        questMision[1, 0] = "Three weeks ago my sister has disappeared.\n\nThey went in search some men and guards of the city but has not returned any ...\n\nThe last time they were seen was in the northern mines.\nPlease, help me ...!";

        //quest title
        questTitle[0, 1] = "Madera para el herrero";
        questTitle[1, 1] = "Wood for the blacksmith";

        //quest misision
        questMision[0, 1] = "Mi aprendiz se ha puesto enfermo hoy, otra vez..!\n\nNo puedo abandonar el yunque y necesito alguien que me traiga mas madera para el fuego.\n\nPodrias conseguirme 5 pilas de madera?";
        questMision[1, 1] = "My apprentice has been sick today, again..!\n\nI can't leave the anvil and need someone to bring me more wood for the fire.\n\nCould you bring me 5 stacks of wood please?";
    }

    //
    // Parte para la Quest 2
    //
    
    private void playClickSFX()
    {
        // Low volume so UI clicks stay under gameplay audio; plays at the player so it is always
        // heard at full pan.
        AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.1f);
    }

    private void Awake()
    {
        // Cached in Awake so hideSpellBar works even if called before Start runs.
        totalObjectsToHide = objectsToHide.Length;
    }

    //el sonido de la base inicializa aqui
    private void Start()
    {
        //cargar nombres de misiones
        loadQuests();

        //saber en que idioma se juega
        if(GameManager.SPANISH)
        {
            language = 0;
        }
        else
        {
            language = 1;
        }

        //vereificar botones
        for (int i = 0, len = talkNextButton.Length; i < len; i++)
        {
            if (talkNextButton[i] != null)
            {
                // parseInput downgrades every non-PRESS event to NO_CHANGE, so the value-changed
                // delegate fires only on a press.
                talkNextButton[i].AddInputDelegate(parseInput);
                talkNextButton[i].AddValueChangedDelegate(delegateTalkNextButton);
            }
        }

        //cargar objetos para asignar los botones
        quest2Data = GameObject.FindGameObjectsWithTag("wood");

        //inicializar arrays
        int lenWood = 0;
        if (quest2Data != null)
        {
            lenWood = quest2Data.Length;
            quest2Button = new UIButton3D[lenWood];
        }

        //cargar los botones, esto por speed :(
        for (int i = 0; i < lenWood; i++)
        {
            // Each wood object needs a UIButton3D or touching it later fails when delegates are
            // added in acceptQuest.
            quest2Button[i] = quest2Data[i].GetComponent<UIButton3D>();
        }

        //cargar camaras para el intro
        cameraScript = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraCollisions>();

        //chequear si GPS es null, y asignar el script
        if (GPSMinimapTransform != null)
        {
            GPSMinimapScript = GPSMinimapTransform.GetComponent<GPSMinimap>();
        }

        //cargar talkingCamera
        if (talkingCamera != null)
        {
            talkingCameraScript = talkingCamera.GetComponent<wizardCameraInitial>();
        }

        //cargar las padrino
        if (wizardTransform != null)
        {
            wizardScript = wizardTransform.GetComponent<phase1Wizard>();
        }

        //obtener el tamano de quests
        questButtonLength = questButton.Length;

        //asignar tamano de array de misiones
        questArray = new Quests[questButtonLength];

        //asignar delegates a botones y inicializar Quests
        for (int i = 0; i < questButtonLength; i++)
        {
            // Every slot gets a Quests entry, since openQuestBook reads every slot; only non-null
            // buttons get the delegates.
            questArray[i] = new Quests();
            if (questButton[i] != null)
            {
                questButton[i].AddInputDelegate(parseInput);
                questButton[i].AddValueChangedDelegate(delegateAction);
            }
        }

        // The quest panel manager is enabled one second later rather than here.
        StartCoroutine("activatePanelDelay");
    }

    private IEnumerator activatePanelDelay()
    {
        yield return new WaitForSeconds(1f);

        if (questPanelManager != null)
        {
            questPanelManager.enabled = true;
        }
    }

    //filtrar los inputs
    private void parseInput(ref POINTER_INFO ptr)
    {
        //checar si el input fue un click
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.PRESS)
        {
            ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
        }
    }

    public void acceptQuest()
    {
        playClickSFX();
        hideSpellBar(false);
        // quest holds the id set by the last delegateAction, so this accepts whichever quest panel
        // was opened.
        questArray[quest].setState(Quests.State.Accepted);
        // Destroying the button that opened the quest stops it from being offered again.
        Destroy(currentObj.gameObject);
        questPanelManager.Dismiss();
        showingQuest = false;
        GameManager.showSpellsBar = true;

        switch (quest)
        {
            //quest dos
            case 1:
                //obtener cuantos objetos existen
                int totalQuestItems = quest2Data.Length;

                //asignar el total de objetos a recolectar
                questArray[quest].setTotalItemsToCollect(totalQuestItems);

                //asignar los botones a los objetos
                for (int i = 0; i < totalQuestItems; i++)
                {
                    questArray[quest].setItem(i, quest2Data[i], quest2Data[i].transform);
					quest2Button[i].AddInputDelegate(parseInput);
					quest2Button[i].AddValueChangedDelegate(touchQuestWood);
                }

                //mostrar la mision en el GPS:
                GPSMinimapScript.disableTarget();
                GPSMinimapScript.enabled = true;
                GPSMinimapScript.setTarget(questArray[quest].getClosestItem(GameManager.playerTransform.position));

            break;

        }
    }

    public void cancelQuest()
    {
        playClickSFX();
        hideSpellBar(false);
        questPanelManager.Dismiss();
        showingQuest = false;
        GameManager.showSpellsBar = true;
    }

    //#######################
    //DELEGATES de los botones
    //#######################

    //dialogo de la intro hacia personajes
    private void delegateTalkNextButton(IUIObject obj)
    {
        AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.1f);
        //mago 
        if (obj == talkNextButton[0])
        {
            dialogPanelManager.Dismiss();

            talkingCameraScript.setTarget(GameManager.playerTransform);
            dialogPanelManager.BringIn("Character 2");
        }
        //heroe
        else if (obj == talkNextButton[1])
        {
            dialogPanelManager.Dismiss();

            talkingCameraScript.setTarget(wizard);
            dialogPanelManager.BringIn("Character 3");
        }
        //mago
        else if (obj == talkNextButton[2])
        {
            dialogPanelManager.Dismiss();

            //activar los overlay para el usuario
            GameManager.canOverlayWindow = true;

            //comenzar la batalla
            wizardScript.startBattle();

            //volver a las camaras originales
            talkingCameraScript.enableCamera(false);
            mainCamera.enabled = true;
            headCamera.enabled = false;
        }
        else if (obj == talkNextButton[3])
        {
            dialogPanelManager.Dismiss();

            //activar los overlay para el usuario
            GameManager.canOverlayWindow = true;

            //volver a las camaras originales
            talkingCameraScript.enableCamera(false);
            mainCamera.enabled = true;
            headCamera.enabled = false;

            //mostrar la mision en el GPS:
            GPSMinimapScript.enabled = true;
            GPSMinimapScript.setTarget(blacksmithTarget);

            wizardScript.enablePlayerScript(true);
        }
    }

    private void delegateAction(IUIObject obj)
    {
        //vereificar si los botones tienen un overlay ya
        if (obj != questButton[0])
        {
            if(showingQuest)
            {
                return;
            }
            else
            {
                showingQuest = true;
            }
        }

        //asignar el botton que activo el evento
        currentObj = obj;

        //reproar sonido de click acceptar
        AudioSource.PlayClipAtPoint(SFXClickAccept, GameManager.playerTransform.position, 0.4f);

        //mision de intro para interaccion con heroe y mago
        if (obj == questButton[0])
        {
            //inicio de la quest
            quest = 0;

            //apagar el trigger de ayuda
            if (triggerInitialHelp != null)
            {
                triggerInitialHelp.active = false;
            }

            //descativar el overlay para que el usuario no pueda utilizarlo
            GameManager.canOverlayWindow = false;

            //activar el script de todos modos
            wizardScript.enabled = true;

            //iniciar la mision y dialogos
            wizardScript.startInitialQuest();

            //esconder manager pan del tutorial e instrucciones
            helpTouchManager.Dismiss();
            tutorialPanelManager.Dismiss();

            // The intro trigger is consumed at once; it never reaches the shared quest panel code
            // below.
            Destroy(currentObj.gameObject);

            //######################################
            //activar dialogo y camara de simbolica
            //######################################
            //cambio camara del heroe a una cinematica
            cameraScript.target = GameManager.playerTransform;
            // Moves the follow camera onto the player for the dialogue cutscene.
            cameraScript.height = 3.0f;
            
            //traer el panel de dialogos
            dialogPanelManager.BringIn("Character 1");

            return;
        }
        //mision 2 de items parecido al 1
        else if (obj == questButton[1])
        {
            quest = 1;
        }

        // Hide the HUD buttons while the quest panel covers the screen; acceptQuest and
        // cancelQuest restore them.
        hideSpellBar(true);
        GameManager.showSpellsBar = false;

        //mostrar la info de la quest
        UIQuestTitle.Text = questTitle[language, quest];
        UIQuestText.Text = questMision[language, quest];

        //traer panel de la quest
        questPanelManager.BringIn( "Quest Panel" );
    }

    //esconder spell bar, mas que nada notification bar
    public void hideSpellBar(bool hide)
    {
        for (int i = 0; i < totalObjectsToHide; i++)
        {
            objectsToHide[i].Hide(hide);
        }
    }

    //cerrar librito
    public void closeQuestBook()
    {
        hideSpellBar(false);
        questPanelManager.Dismiss();
    }

    //para mostrar mensaje de item recogido
    private IEnumerator dismissCurrentItemsTextDelay()
    {
        yield return new WaitForSeconds(3f);

        panelCurrentItems.Dismiss();
    }

    //cuando el heroe pasa por la tarjeta de madera
    void touchQuestWood(IUIObject obj)
    {
        //checar si el objeto es nulo
        if(obj == null)
        {
            return;
        }

        // Register the pickup before Destroy, while the object reference is still valid.
        questArray[1].addItemCollected(obj.gameObject);

        //detruir el objeto tocado
        Destroy(obj.gameObject);

        AudioSource.PlayClipAtPoint(SFXPickWood, GameManager.playerTransform.position);

        //texto para mostrar el numero de items
        currentItemsText.Text = questArray[1].getCurrentItemsCollected() + " / " + questArray[1].getTotalItemsToCollect();

        //mostrarlo
        panelCurrentItems.BringIn("PanelText");

        // The count label dismisses itself 3 seconds after the last pickup; a quick second pickup
        // restarts the timer.
        StopCoroutine("dismissCurrentItemsTextDelay");
        StartCoroutine("dismissCurrentItemsTextDelay");

        //apagar el target actual
        GPSMinimapScript.disableTarget();

        // Once all items are collected, the quest finishes and the GPS switches to the wizard;
        // otherwise it retargets the nearest remaining wood.
        if (questArray[1].allItemsCollected())
        {
            questArray[1].setState(Quests.State.Finished);

            //reproducir sonido de mision terminada
            StartCoroutine("QuestCompletedDelay");

            //reactivar el script
            wizardScript.enabled = true;

            //destruir al wizard -->para demo
            wizardScript.dieNow();

            //configurar el GPS para que apunte hacia el wizard para mostrar la nueva mision
            GPSMinimapScript.enabled = true;
            GPSMinimapScript.setTarget(wizardTransform);
        }
        else
        {
            //configurar el GPS para que apunte hacia el nuevo item mas cercano al player
            GPSMinimapScript.enabled = true;
            GPSMinimapScript.setTarget(questArray[1].getClosestItem(GameManager.playerTransform.position));
        }
    }

    IEnumerator QuestCompletedDelay()
    {
        // Delay so the completion sound does not overlap the pickup sound.
        yield return new WaitForSeconds(0.5f);

        AudioSource.PlayClipAtPoint(SFXQuestCompleted, GameManager.playerTransform.position);
    }


    //abrir el libro de misiones
    public void openQuestBook()
    {
        AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.1f);
        // Rebuild the list each time so it reflects only quests currently in the Accepted state.
        questScrollList.ClearList(true);

        //cargar items
        for (int i = 0; i < questButtonLength; i++)
        {
            if (questArray[i].getState() == Quests.State.Accepted)
            {
                questScrollList.CreateItem(questItemList, questTitle[language, i]);
            }
        }

        hideSpellBar(true);
        questPanelManager.BringIn("Quest Book");
    }
}
