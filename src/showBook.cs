using UnityEngine;

/// <summary>
/// Spell book panel: clicking a spell icon shows a title and description chosen by the icon's
/// texture name.
/// </summary>
public class showBook : MonoBehaviour {

    //sonido de apertura
    public AudioClip SFXClick;
    public AudioClip SFXSelect;

    //iconos de items seleccionables
    public Transform spellIcons;

    //manager panel para el libro
    public UIPanelManager mPanel;

    //panel de textos description
    public UIPanelManager spellDescriptionPanel;
    public SpriteText spellDescriptionTitle;
    public SpriteText spellDescriptionBody;


    //inglish
    public string[] spellTitleEng;
    public string[] spellDescEng;

    //spanish
    public string[] spellTitleSpa;
    public string[] spellDescSpa;

    //ultima textura seleccionada
    private string lastTexture;

	// Use this for initialization
	void Awake () 
    {
        //cargar el script de cada button
        foreach (Transform child in spellIcons)
        {
            UIButton spellButton = child.GetComponent<UIButton>();

            spellButton.AddInputDelegate(parseSelect);
        }
	}

    public void addNewDelegate(UIButton thisButton)
    {
        if (thisButton != null)
        {
            thisButton.AddInputDelegate(parseSelect);
        }
    }

    //checar cuando un jugador hizo click a un icono
    private void parseSelect(ref POINTER_INFO ptr)
    {
        //filtrar los inputs a solo input normal
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && ptr.targetObj.gameObject.renderer.enabled )
        {
            AudioSource.PlayClipAtPoint(SFXSelect, GameManager.playerTransform.position, 0.4f);

            //chequear si la textura de el objeto es diferente de la ultima, si es asi, mostrar descripcion
            string textureName = ptr.targetObj.gameObject.renderer.material.mainTexture.name;
            // Clicking the same icon again does not reload or re-animate the description.
            if (lastTexture == null || lastTexture != textureName)
            {
                showTextFor(textureName);
                lastTexture = textureName;
            }
        }
    }

    //mostrar el dialogo dependiendo de la textura
    private void showTextFor(string spell)
    {
        //esconder la descripcion anterior si esta activa
        spellDescriptionPanel.Dismiss();

        // Texture names map to indexes into the four string arrays; all four need at least 17
        // entries, including index 16 for the default.
        switch (spell)
        {
            //arcanus arrow
            case "fireball deselected":
                fillSpellDescription(0);
                break;

            //holy strike
            case "holystrike deselected":
                fillSpellDescription(1);
                break;

            //thunderstrike
            case "lightning deselected":
                fillSpellDescription(2);
                break;

            //heal
            case "heal deselected":
                fillSpellDescription(3);
                break;

            case "shield deselected":
                fillSpellDescription(4);
                break;

            //tornado jump
            case "tornado":
                fillSpellDescription(5);
                break;

            //lava jump
            case "magma":
                fillSpellDescription(6);
                break;

            //Blink
            case "teleport":
                fillSpellDescription(7);
                break;

            //Ice Storm
            case "icestorm":
                fillSpellDescription(8);
                break;

            //Arcane Missiles
            case "arcanemissile":
                fillSpellDescription(9);
                break;

            //Lightning Ball
            case "lightningball":
                fillSpellDescription(10);
                break;

            //Zombie Arms
            case "zombiearms":
                fillSpellDescription(11);
                break;

            //movimiento de escudo 2
            case "shield2":
                fillSpellDescription(12);
                break;

            //rotatingAxes
            case "rotatingaxes":
                fillSpellDescription(13);
                break;

            //healHigh
            case "healhigh":
                fillSpellDescription(14);
                break;

            //Dark Storm
            case "storm":
                fillSpellDescription(15);
                break;

            // Any unknown texture name, and the null passed by bringBook, shows entry 16.
            default:
                fillSpellDescription(16);
                break;
        }

        //mostrar la nueva descripcion
        spellDescriptionPanel.BringIn( "Dialog description" );
    }

    //rellenar la descripcion de los spells
    private void fillSpellDescription(int idx)
    {
        //desmarcar textos
        spellDescriptionTitle.Text = null;
        spellDescriptionBody.Text = null;

        //dependiendo del idioma rellenar
        if (GameManager.SPANISH)
        {
            spellDescriptionTitle.Text = spellTitleSpa[idx];
            spellDescriptionBody.Text = spellDescSpa[idx];
        }
        else
        {
            spellDescriptionTitle.Text = spellTitleEng[idx];
            spellDescriptionBody.Text = spellDescEng[idx];
        }
    }

	private void bringBook()
    {
        // The flag stops the book opening over another overlay such as the dialogue.
        if (GameManager.canOverlayWindow)
        {
            GameManager.canOverlayWindow = false;

            AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.1f);

            //traer libro
            mPanel.BringIn( "Book" );

            //mostrar la descripcion y seleccionable si estan apagadas
            if(!spellDescriptionTitle.renderer.enabled)
            {
                spellDescriptionTitle.renderer.enabled = true;
                spellDescriptionBody.renderer.enabled = true;

                //mostrar descripcion default
                showTextFor(null);
            }

            //dentener gameplay y mostrar cursor
            GameManager.pauseGame(false);
        }
    }

    //Reproducir sonido de Click
    private void playClickSFX()
    {
        if (SFXClick != null)
        {
            AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.1f);
        }
    }

    private void closeBook()
    {
        // Releases the overlay lock taken in bringBook so other windows can open again.
        GameManager.canOverlayWindow = true;
        playClickSFX();
        GameManager.unPauseGame(true);
        mPanel.Dismiss();
    }
}
