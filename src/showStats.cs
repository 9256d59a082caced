/*
 * Runs the character stats window: spending physic and magic points, showing help and magic-legend
 * panels, and adapting the layout to screen size and language. Start hooks the buttons to four
 * input handlers; the plus-button handlers find the pressed button's index and call
 * selectPhysicButton or selectMagicButton, which write GameManager's static stats, refresh the
 * labels and re-run checkPhysicPoints or checkMagicPoints to decide which plus buttons stay
 * visible. showPanel and hidePanel share GameManager.canOverlayWindow with the map window and
 * switch cameras through delayed coroutines, each cancelling the other's pending one.
 * applyDirtyHack translates and rescales once, two seconds after Start or on first opening.
 */
using UnityEngine;
using System.Collections;

public class showStats : MonoBehaviour {

	/// <summary>
	/// True while the stats window is open; closeHelpPanel uses it to decide whether closing a help
	/// panel also releases the overlay flag and unpauses.
	/// </summary>
	private bool openedDialog;
	public UIProgressBar experienceProgressbar;
	public UIPanelManager mPanel, blackBackgroundPanel, helpPanel;
	public SpriteText helpTitle, helpDescription;
	public UIButton helpIcon;
	public SpriteText helpIconText;
	public string[] helpTitleEng, helpTitleSpa;
	public string[] helpDescriptionEng, helpDescriptionSpa;
	
	public AudioClip SFXClick, SFXAttributeUp;
	public UIButton[] statButton;
	private int totalButtons;
	public Material normalButton, normalButtonPressed;
	private GameObject mainCameraObj;
	private Camera mainCamera;
	private GameObject UICamera;
	private Camera overlayCamera;	
	public EZScreenPlacement[] reposition;
	private int totalReposition;
	public SpriteText physicPoints, magicPoints;
	private UIButton clickedButton;
	private UIButton levelUpButton;
	/// <summary>
	/// Set by applyDirtyHack so translation and rescaling run only once.
	/// </summary>
	private bool dirtyHack;
	public UIButton[] physicPointsButtons;
	private int totalPhysicPointsButtons;
	public SpriteText[] physicPointsValue;
	public UIButton[] magicPointsButtons;
	private int totalMagicPointsButtons;
	public SpriteText[] magicPointsValue;
	
	private PlayerMain playerScript;
	private int originalWidth,
				originalHeight,
				screenWidth,
				screenHeight;
	public Transform[] toScale;
	public EZScreenPlacement[] justMove;
	private int totalJustMove,
				totalToScale;
				
	public UIButton[] buttonsTranslate;
	public string[] buttonsTranslation;
	private int totalButtonsTranslate;
	public SpriteText[] spriteTranslate;
	public string[] spriteTranslation;
	private int totalSpriteTranslate;
	
	private SpellManager spellManagerScript;
	public Texture[] legendTexture;
	public Material legendMaterial;
	public UIButton arrowIcon;

	
	void Awake () {
	
		// Lengths are cached here, so the arrays must be assigned before Awake and not resized
		// later; Start's loops and the show and hide loops depend on these counts.
		totalButtons = statButton.Length;
		totalReposition = reposition.Length;
		totalPhysicPointsButtons = physicPointsButtons.Length;
		totalMagicPointsButtons = magicPointsButtons.Length;
		totalButtonsTranslate = buttonsTranslate.Length;
		totalSpriteTranslate = spriteTranslate.Length;
		
	}
	
	void Start () {
	
		mainCameraObj = GameObject.Find("Main Camera");
		
		UICamera = GameObject.Find("UI Camera");
		overlayCamera = GameObject.Find("Overlay Camera").GetComponent<Camera>();
		
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
		spellManagerScript = GameObject.Find("Spell Manager").GetComponent<SpellManager>();
		
		//Input delegate events
		for(int i=0; i<4; i++)
			statButton[i].AddInputDelegate(parseInput);
			
		// statButton is split by position: the first four, which must exist, open text help
		// through parseInput, and every later one opens a magic legend through parseInputMagic.
		for(int i=4; i<totalButtons; i++)
			statButton[i].AddInputDelegate(parseInputMagic);
			
		for(int i=0; i<totalPhysicPointsButtons; i++)
			physicPointsButtons[i].AddInputDelegate(parseInputPhysicsButtons);
	
		for(int i=0; i<totalMagicPointsButtons; i++)
			magicPointsButtons[i].AddInputDelegate(parseInputMagicButtons);	
			
		// Reference resolution the layout was built for; applyDirtyHack scales against it using
		// the screen size read once here, not on later resizes.
		originalWidth = 1196;
		originalHeight = 720;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		totalJustMove = justMove.Length;
		totalToScale = toScale.Length;
		
		// Started by name after a 2 s wait, so the labels are filled and the layout fixed even if
		// the window is never opened.
		StartCoroutine("anotherHack");
		
	}
	
	IEnumerator anotherHack () {
		
		yield return new WaitForSeconds(2.0f);
		
		loadSkillPoints();
		
		if(!dirtyHack)
			applyDirtyHack();
		
	}
	
	/// <summary>
	/// Passing true hides every physic plus button, false shows them all.
	/// </summary>
	void showPhysicPointsButtons (bool hide) {
		
		for(int i=0; i<totalPhysicPointsButtons; i++)
			physicPointsButtons[i].Hide(hide);
		
	}
	
	void showMagicPointsButtons (bool hide) {
	
		for(int i=0; i<totalMagicPointsButtons; i++)
			magicPointsButtons[i].Hide(hide);
			
		// Showing is capped per school: once a school's level reaches 5 its button stays hidden
		// even with points left. Indices 0 to 3 are piromancy, necromancy, holy and lightning.
		if(!hide){
		
			if(GameManager.piromancyLevel >= 5){
							
				magicPointsButtons[0].Hide(true);
			}
			
			if(GameManager.necromancyLevel >= 5){
							
				magicPointsButtons[1].Hide(true);
			}
			
			if(GameManager.holyLevel >= 5){
							
				magicPointsButtons[2].Hide(true);
			}
			
			if(GameManager.lightningLevel >= 5){
							
				magicPointsButtons[3].Hide(true);
			}
			
		}
		
	}
	
	/// <summary>
	/// Fills the shared help panel with an unlock notice: a localized title, the school's new total
	/// damage, and the icon and text SpellManager returns for this level, or no icon when it
	/// returns null. It brings in the panels without touching canOverlayWindow or openedDialog.
	/// </summary>
	public void showUpgradeMagicDialog (GameManager.magicSchool mSchool, int level) {
	
		
		//Show black background too
		
		if(GameManager.SPANISH){
			
			helpTitle.Text = "Desbloqueado";
		
		}
		else {
			
			helpTitle.Text = "Unlocked";
			
		}
		
		
		switch(mSchool) {
			
			case GameManager.magicSchool.Piromancy:
				if(GameManager.SPANISH)
					helpDescription.Text = "Magia de fuego +" + GameManager.piromancyDamage;
				else
					helpDescription.Text = "Magic fire damage +" + GameManager.piromancyDamage;
			break;
			
			case GameManager.magicSchool.Necromancy:
				if(GameManager.SPANISH)
					helpDescription.Text = "Poder arcano +" + GameManager.necromancyDamage;
				else
					helpDescription.Text = "Arcane power +" + GameManager.necromancyDamage;
			break;
			
			case GameManager.magicSchool.Holy:	
				if(GameManager.SPANISH)
					helpDescription.Text = "Magia sagrada +" + GameManager.holyDamage;
				else
					helpDescription.Text = "Holy damage +" + GameManager.holyDamage;
			break;
			
			case GameManager.magicSchool.Lightning:	
				if(GameManager.SPANISH)
					helpDescription.Text = "Relampago +" + GameManager.lightningDamage;
				else
					helpDescription.Text = "Lightning damage +" + GameManager.lightningDamage;
			break;
			
		}
		
		Material newSpellIcon = spellManagerScript.getIconForLevel(mSchool, level);
		
		if(newSpellIcon != null){
		
			helpIcon.SetMaterial(newSpellIcon);
			helpIcon.Hide(false);
			
			helpIconText.Text = spellManagerScript.getTextForLevel(mSchool, level);
			helpIconText.Hide(false);
		
		}
		else {
		
			helpIcon.Hide(true);
			helpIconText.Hide(true);
		
		}
		
		blackBackgroundPanel.BringIn("Black background");
		helpPanel.BringIn("Help Panel");
	
	}
	
	void selectMagicButton (int idx) {
		
		// The point is spent first; the chosen school then gains one level and 2 damage (holy also
		// 0.5 protection), so piromancy level 2 becomes level 3 with damage raised by 2. The
		// label, spell unlock and dialog all use the already raised level.
		GameManager.magicPoints--;
	
		switch(idx){
		
			case 0:
				GameManager.piromancyLevel++;
				GameManager.piromancyDamage+=2;
				magicPointsValue[0].Text = "" + GameManager.piromancyLevel + "";
				
				spellManagerScript.unlockSpellForLevel(GameManager.magicSchool.Piromancy, GameManager.piromancyLevel);
				//Show dialog on screen for this spell
				showUpgradeMagicDialog(GameManager.magicSchool.Piromancy, GameManager.piromancyLevel);
				
			break;
			
			case 1:
				GameManager.necromancyLevel++;
				GameManager.necromancyDamage+=2;
				magicPointsValue[1].Text = "" + GameManager.necromancyLevel + "";
				
				spellManagerScript.unlockSpellForLevel(GameManager.magicSchool.Necromancy, GameManager.necromancyLevel);
				showUpgradeMagicDialog(GameManager.magicSchool.Necromancy, GameManager.necromancyLevel);

			break;
			
			case 2:
				GameManager.holyLevel++;
				GameManager.holyDamage+=2;
				GameManager.holyProtection+= 0.5f;
				magicPointsValue[2].Text = "" + GameManager.holyLevel + "";
				
				spellManagerScript.unlockSpellForLevel(GameManager.magicSchool.Holy, GameManager.holyLevel);
				showUpgradeMagicDialog(GameManager.magicSchool.Holy, GameManager.holyLevel);

			break;
			
			
			case 3:
				GameManager.lightningLevel++;
				GameManager.lightningDamage+=2;
				magicPointsValue[3].Text = "" + GameManager.lightningLevel + "";
				
				spellManagerScript.unlockSpellForLevel(GameManager.magicSchool.Lightning, GameManager.lightningLevel);
				showUpgradeMagicDialog(GameManager.magicSchool.Lightning, GameManager.lightningLevel);
				
			break;
			
			
			
		}
		
		// checkMagicPoints then hides the plus buttons when the pool is empty, or re-applies the
		// level-5 caps.
		magicPoints.Text = "" + GameManager.magicPoints + "";
		
		checkMagicPoints();
		
	}
	
	void selectPhysicButton (int idx) {
		
		// Each point raises one attribute by 1; index 0 to 3 is strength, defense, dexterity,
		// faith.
		GameManager.physicPoints--;
		
		switch(idx){
			
			case 0:
				GameManager.playerStrength++;
				physicPointsValue[0].Text = "" + GameManager.playerStrength + "";
			break;
			
			case 1:
				GameManager.playerDefense++;
				// Defense feeds a value PlayerMain derives, so it is recalculated at once.
				playerScript.calculatePlayerDefenseReduction();
				physicPointsValue[1].Text = "" + GameManager.playerDefense + "";
			break;
			
			case 2:
				GameManager.playerDexterity++;
				physicPointsValue[2].Text = "" + GameManager.playerDexterity + "";
			break;
			
			case 3:
				GameManager.playerFaith++;
				physicPointsValue[3].Text = "" + GameManager.playerFaith + "";
			break;
			
		}
		
		physicPoints.Text = "" + GameManager.physicPoints + "";
		checkPhysicPoints();
			
	}
	void parseInputPhysicsButtons(ref POINTER_INFO ptr) {

		// The pressed button is matched by reference against physicPointsButtons and its index
		// picks the attribute. Only PRESS events count, so one click spends one point.
		levelUpButton = (UIButton)ptr.targetObj;
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && (levelUpButton != null)){
			
			for(int i=0; i<totalPhysicPointsButtons; i++){
					
				if(levelUpButton == physicPointsButtons[i]) {
				
					playAttributeUpSound();
					selectPhysicButton(i);
					break;
				}
					
			}

		}
		
	}
	void parseInputMagicButtons(ref POINTER_INFO ptr) {

		// Same matching as parseInputPhysicsButtons, against magicPointsButtons, whose index picks
		// the magic school.
		levelUpButton = (UIButton)ptr.targetObj;
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && (levelUpButton != null)){
			
			for(int i=0; i<totalMagicPointsButtons; i++){
				
				if(levelUpButton == magicPointsButtons[i]) {
					
					playAttributeUpSound();
					selectMagicButton(i);
					break;
				}
					
			}

		}
		
	}
	
	IEnumerator disableNewSpellIconAndText () {
		
		// Hiding waits 0.5 s so the icon stays up while the help panel is being dismissed.
		yield return new WaitForSeconds(0.5f);
		helpIcon.Hide(true);
		helpIconText.Hide(true);
		
	}
	
	void closeHelpPanel () {
	
		helpPanel.Dismiss();
		
		if(!helpIcon.IsHidden())
			StartCoroutine("disableNewSpellIconAndText");
		
		blackBackgroundPanel.Dismiss();
			
		// While the stats window is open it still holds the overlay, so only a help panel shown
		// outside it frees canOverlayWindow and unpauses.
		if(!openedDialog){
			GameManager.canOverlayWindow = true;
			GameManager.unPauseGame(true);
		}
			
	}
	
	void determineHelpButton (int idx) {
		
		// Clears any spell icon left by showUpgradeMagicDialog, since both dialogs use the same
		// help panel widgets.
		if(!helpIcon.IsHidden()){
			helpIcon.Hide(true);
			helpIconText.Hide(true);
		}
		
		// idx is the statButton index, 0 to 3 here, so the four help arrays need at least four
		// entries.
		if(GameManager.SPANISH){
			helpTitle.Text = helpTitleSpa[idx];
			helpDescription.Text = helpDescriptionSpa[idx];
		}
		else {
			helpTitle.Text = helpTitleEng[idx];
			helpDescription.Text = helpDescriptionEng[idx];
		}
	}
	
	void determineMagicButton (int idx) {
		
		// Legend textures alternate by language, English at even slots and Spanish at odd, so a
		// slot is (idx - 4) * 2, plus 1 for Spanish; idx 5 in Spanish gives slot 3. Any other idx
		// leaves the texture unchanged.
		if(GameManager.SPANISH){
			switch(idx){
				case 4:
					legendMaterial.mainTexture = legendTexture[1];
				break;
				case 5:
					legendMaterial.mainTexture = legendTexture[3];
				break;
				case 6:
					legendMaterial.mainTexture = legendTexture[5];
				break;
				case 7:
					legendMaterial.mainTexture = legendTexture[7];
				break;
			}
		} else {
			switch(idx){
				case 4:
					legendMaterial.mainTexture = legendTexture[0];
				break;
				case 5:
					legendMaterial.mainTexture = legendTexture[2];
				break;
				case 6:
					legendMaterial.mainTexture = legendTexture[4];
				break;
				case 7:
					legendMaterial.mainTexture = legendTexture[6];
				break;
			}
		}
		
	}
	
	void parseInput(ref POINTER_INFO ptr) {
		
		clickedButton = (UIButton)ptr.targetObj;
		
		// A press darkens the button and opens its help text; any other event restores the normal
		// material.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			
			if(clickedButton != null){
				
				for(int i=0; i<totalButtons; i++){
					
					if(clickedButton == statButton[i]) {
					
					
						playClickSound();
						statButton[i].SetMaterial(normalButtonPressed);
						determineHelpButton(i);
						
						blackBackgroundPanel.BringIn("Black background");
						helpPanel.BringIn("Help Panel");
						break;
					}
					
				}
				
			}
			
		
		}
		else {
			
			if(clickedButton != null){
				
				for(int i=0; i<totalButtons; i++){
				
					if(clickedButton == statButton[i]) {
					
						statButton[i].SetMaterial(normalButton);
						break;
					}
					
				}
			}
			
			// ptr is passed by ref, so the caller sees the event as NO_CHANGE after this returns.
			ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
		
		}
		
	}
	
	void parseInputMagic (ref POINTER_INFO ptr) {
		
		clickedButton = (UIButton)ptr.targetObj;
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			
			if(clickedButton != null){
				
				// The loop checks every statButton, but only indices 4 and up have this handler,
				// so determineMagicButton receives 4 or more.
				for(int i=0; i<totalButtons; i++){
					
					if(clickedButton == statButton[i]) {
					
						playClickSound();
						statButton[i].SetMaterial(normalButtonPressed);
						determineMagicButton(i);
						
						blackBackgroundPanel.BringIn("Black background");
						helpPanel.BringIn("Magic Legend");
						break;
					}
					
				}
				
			}
			
		
		}
		else {
			
			if(clickedButton != null){
				
				for(int i=0; i<totalButtons; i++){
				
					if(clickedButton == statButton[i]) {
					
						statButton[i].SetMaterial(normalButton);
						break;
					}
					
				}
			}
			
			ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
		
		}
		
	}
	
	void playAttributeUpSound () {
		
		AudioSource.PlayClipAtPoint(SFXAttributeUp, GameManager.playerTransform.position, 
									0.4f);
		
	}
	
	void playClickSound () {
		
		AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 
									0.1f);
	}
	
	/// <summary>
	/// After 0.5 s, deactivates the UI and main camera objects and pauses the game, leaving the
	/// overlay camera; hidePanel stops this if the window closes first.
	/// </summary>
	IEnumerator disableUICamera () {
		
		yield return new WaitForSeconds(0.5f);
		UICamera.active = false;
		mainCameraObj.active = false;
		GameManager.pauseGame(false);
		
	}
	
	IEnumerator disableOverlayCamera () {
		
		yield return new WaitForSeconds(0.5f);
		overlayCamera.enabled = false;
		
	}
	
	/// <summary>
	/// Copies every point pool and stat from GameManager into the labels, then re-applies
	/// plus-button visibility.
	/// </summary>
	void loadSkillPoints () {
	
		physicPoints.Text = "" + GameManager.physicPoints;
		magicPoints.Text = "" + GameManager.magicPoints;
		
		physicPointsValue[0].Text = "" + GameManager.playerStrength;
		physicPointsValue[1].Text = "" + GameManager.playerDefense;
		physicPointsValue[2].Text = "" + GameManager.playerDexterity;
		physicPointsValue[3].Text = "" + GameManager.playerFaith;
		
		magicPointsValue[0].Text = "" + GameManager.piromancyLevel;
		magicPointsValue[1].Text = "" + GameManager.necromancyLevel;
		magicPointsValue[2].Text = "" + GameManager.holyLevel;
		magicPointsValue[3].Text = "" + GameManager.lightningLevel;
		
		checkPhysicPoints();
		checkMagicPoints();
		
	}
	
	void checkPhysicPoints () {
	 	 
		if(GameManager.physicPoints >0){
			showPhysicPointsButtons(false);
		}
		else {
			// A negative pool is clamped to 0 before the buttons are hidden.
			GameManager.physicPoints = 0;
			showPhysicPointsButtons(true);
		}
		
	}
	
	void checkMagicPoints () {
		 	 
		if(GameManager.magicPoints >0){
			showMagicPointsButtons(false);
		}
		else {
			GameManager.magicPoints = 0;
			showMagicPointsButtons(true);
		}
		
	}
	
	void applyDirtyHack () {
	
		// Set first so later calls from anotherHack or showPanel skip the whole method.
		dirtyHack = true;
		
		if(GameManager.SPANISH) {
		
			// Translations are applied by index, so each translation array needs at least as many
			// entries as the widgets it feeds.
			for(int i=0; i<totalButtonsTranslate; i++){
				
				buttonsTranslate[i].Text = buttonsTranslation[i];
				
			}
			
			for(int i=0; i<totalSpriteTranslate; i++){
				
				spriteTranslate[i].Text = spriteTranslation[i];
				
			}
			
		}
		
		for(int i=0; i<totalReposition; i++){
			reposition[i].PositionOnScreenRecursively();
		}	
		
		// Shrinking runs only when both dimensions are below 1196x720; larger screens, or screens
		// smaller in one dimension only, keep the authored layout.
		if(screenWidth < originalWidth && screenHeight < originalHeight){
		
			//We have to recalculate objects
			
			for(int i=0; i<totalJustMove; i++){
				// The float position is multiplied by the screen size before dividing by the
				// original size, so the ratio is not truncated to 0.
				justMove[i].screenPos.x = justMove[i].screenPos.x * screenWidth/originalWidth;
				justMove[i].screenPos.y = justMove[i].screenPos.y * screenHeight/originalHeight;
				justMove[i].PositionOnScreen();
			}
			
			for(int i=0; i<totalToScale; i++){
				
				// Scale shrinks by the same ratios: on an 800x600 screen a scale x of 1 becomes
				// 800/1196, about 0.67, and y becomes 600/720, about 0.83, while z is kept.
				float originalWidthScale = screenWidth * toScale[i].localScale.x/originalWidth;
				float originalHeightScale = screenHeight * toScale[i].localScale.y/originalHeight;
				Vector3 newScaleFactor = new Vector3(originalWidthScale, originalHeightScale, toScale[i].localScale.z);
				toScale[i].localScale = newScaleFactor;
				
			}

		}
		
	}
	
	void updateExperienceBar () {
		
		// Both operands are cast to float so the bar gets a fraction: 150 of 600 gives 0.25.
		experienceProgressbar.Value = (float)GameManager.experience / 
							 (float)playerScript.getPlayerExperienceNextLevel();
	
	}
	
	void showPanel () {
	
		// canOverlayWindow is shared with the map window, so the stats window cannot open while
		// another overlay holds it.
		if(GameManager.canOverlayWindow){
			
			arrowIcon.Hide(true);
			
			// Cancelling a pending disableOverlayCamera from a recent hidePanel keeps the overlay
			// camera, enabled below, from being switched off; disableUICamera hides the game view
			// and pauses 0.5 s later.
			StopCoroutine("disableOverlayCamera");
			StartCoroutine("disableUICamera");
			openedDialog = true;

			GameManager.canOverlayWindow = false;		
			
			overlayCamera.enabled = true;
			playClickSound();
			
			mPanel.BringIn("Stats");
			loadSkillPoints();
			
			if(!dirtyHack)
				applyDirtyHack();
			
			updateExperienceBar();
				
		}
	
	}
	
	void hidePanel () {
	
		openedDialog = false;
		
		// Cameras come back at once and the overlay camera goes off 0.5 s later; a pending
		// disableUICamera is stopped so it cannot switch the cameras off again or re-pause.
		GameManager.unPauseGame(true);
		
		mainCameraObj.active = true;
		UICamera.active = true;
		
		StopCoroutine("disableUICamera");
		StartCoroutine("disableOverlayCamera");
		
		GameManager.canOverlayWindow = true;
		playClickSound();
		
		mPanel.Dismiss();
		
	}

}
