/*
 * Keeps the game's sixteen spells, their spell book and the quick slots the player casts from.
 * Start finds the slot and book buttons, builds the roster in mySpells, puts the five level-0
 * spells into the book and into slots 0 to 4, and unlocks further book spells from each school's
 * level in GameManager. Dragging a book icon onto a slot replaces that slot's Spell, found by the
 * icon's material name. Pressing a slot makes it current, and the target marker is shown only for
 * spells that need a target. Start must run before any other call, because it creates every array
 * the other methods read.
 */
using UnityEngine;

public class SpellManager : MonoBehaviour { 

/// <summary>
/// Quick-slot buttons. Null entries are found by name in Start, and the array's length sets
/// totalSlots and the size of spellArray.
/// </summary>
public UIButton[] slot;
public AudioClip SFXClick, SFXDroppedSpell, SFXCannotDropSpell;

/// <summary>
/// Marker shown only while the current slot holds a spell that needs a target. Start replaces it
/// with the object named "targetSpell" when that object exists.
/// </summary>
public Transform targetSpell;
/// <summary>
/// Components on the marker. At most one is left enabled: the teleport one for Teleport, the rotate
/// one for every other target spell.
/// </summary>
private rotateTargetSpell rotateTargetIcon;
private teleportSpell teleportIcon;

public enum Spells { Fireball, HolyStrike, Lightning, Heal, Shield, Tornado, Magma, Teleport , 
						IceStorm, ArcaneMissile, LightningBall, ZombieArms, ShieldGreen, RotatingAxes, HealHigh, FireStorm };

/// <summary>
/// Book data for one spell: the school and level that unlock it, which is the key every per-level
/// lookup matches on, and the icon material whose name identifies the spell when it is dropped.
/// spellActive is set true only for the five starting spells.
/// </summary>
private class SpellAttributes {
	private Spells spellName;
	private GameManager.magicSchool magicSchool;
	private int spellLevel;
	private bool spellActive;
	private Material icon;

	 public SpellAttributes (Spells newName, GameManager.magicSchool mSchool, int newLevel, Material newIcon){
		spellActive = false;
		spellName = newName;
		spellLevel = newLevel;
		magicSchool = mSchool;
		icon = newIcon;
	}

	public void setName(Spells newName){ spellName = newName;}
	public Spells getName(){ return spellName; }

	public void setMagicSchool (GameManager.magicSchool newSchool){ magicSchool = newSchool;}
	public GameManager.magicSchool getMagicSchool(){ return magicSchool;}

	public void setSpellLevel(int newLevel){ spellLevel = newLevel;}
	public int getSpellLevel(){ return spellLevel;}

	public void setSpellActive(bool activateOrNot) { spellActive = activateOrNot; }
	public bool isActive(){ return spellActive; }

	public void setIcon(Material newIcon){ icon = newIcon; }
	public Material getIcon() { return icon; }
}

/// <summary>
/// Non-current slots are drawn at 35% opacity, and the current slot at full opacity.
/// </summary>
private Color   alphaColor = new Color(1.0f, 1.0f, 1.0f, 0.35f);
private Color   normalColor = new Color(1.0f, 1.0f, 1.0f, 1f);

/// <summary>
/// A spell placed in a slot. Its constructor derives the mana cost and the needs-a-target flag from
/// the type. Every Spells value has a case, and seven of them need a target: HolyStrike, Lightning,
/// Magma, Teleport, IceStorm, ZombieArms and FireStorm.
/// </summary>
private class Spell  {
	private Spells type;
	private float manaCost;
	private bool isTargetSpell;
	
	public Spell(Spells typeSpell) {
		type = typeSpell;
		setMana();
	}

	private void setMana(){
		switch (type) {
			case Spells.Fireball:
				manaCost = 6;
				isTargetSpell = false;
				break;
			case Spells.HolyStrike:
				manaCost = 3;
				isTargetSpell = true;
				break;
			case Spells.Lightning:
				manaCost = 12;
				isTargetSpell = true;
				break;
			case Spells.Heal:
				manaCost = 8;
				isTargetSpell = false;
				break;
			case Spells.Shield:
				manaCost = 6;
				isTargetSpell = false;
				break;
			case Spells.Tornado:
				manaCost = 13;
				isTargetSpell = false;
				break;
			case Spells.Magma:
				manaCost = 5;
				isTargetSpell = true;
				break;
			case Spells.Teleport:
				manaCost = 5;
				isTargetSpell = true;
				break;
			case Spells.IceStorm:
				manaCost = 8;
				isTargetSpell = true;
				break;
			case Spells.ArcaneMissile:
				manaCost = 6;
				isTargetSpell = false;
				break;
			case Spells.LightningBall:
				manaCost = 6;
				isTargetSpell = false;
				break;
			case Spells.ZombieArms:
				manaCost = 7;
				isTargetSpell = true;
				break;
			case Spells.ShieldGreen:
				manaCost = 8;
				isTargetSpell = false;
				break;
			case Spells.RotatingAxes:
				manaCost = 9;
				isTargetSpell = false;
				break;
			case Spells.HealHigh:
				manaCost = 12;
				isTargetSpell = false;
				break;
			case Spells.FireStorm:
				manaCost = 15;
				isTargetSpell = true;
				break;
		}
	}

	public float getManaCost(){ return manaCost; }
	public bool targetSpell() { return isTargetSpell; }
	public Spells getTypeSpell() { return type; }
}

/// <summary>
/// The roster is in the order Start builds it, not in enum order, so every lookup scans it from the
/// start. Because Start writes indices 0 to 15 and reads spellIcon[15], spellIcon needs at least
/// sixteen entries.
/// </summary>
SpellAttributes[] mySpells;
/// <summary>
/// currentSlot starts at 0, so the first slot is the current one until the player presses another.
/// </summary>
int totalSpells, totalSlots, currentSlot;
Spell[]      spellArray;
public Material[] spellIcon;
/// <summary>
/// Number of book buttons shown so far, which is also the index of the next free one. Each unlock
/// takes the next button, so the order of unlock calls decides positions in the book.
/// </summary>
int spellsUnlocked = 0;
UIButton[] bookSlot;

	void addOnBook(SpellAttributes spell){
		bookSlot[spellsUnlocked].SetMaterial(spell.getIcon());
		bookSlot[spellsUnlocked].Hide(false);
		spellsUnlocked++;
	}

	/// <summary>
	/// Fills a slot without the drop sound or the marker update that changeSpellSlot does. The slot
	/// is tinted by whether it is the current one.
	/// </summary>
	void addOnSlot(SpellAttributes spell, int slotNumber){
		spellArray[slotNumber] = new Spell(spell.getName());
		slot[slotNumber].SetMaterial(spell.getIcon());
		if (currentSlot == slotNumber)
			slot[slotNumber].SetColor(normalColor);
		else
			slot[slotNumber].SetColor(alphaColor);
	}

	/// <summary>
	/// Returns the icon of the first roster entry with this school and level, or null if there is
	/// none. For example, (Holy, 3) finds IceStorm and returns spellIcon[5], and (Holy, 0) stops at
	/// HolyStrike, ahead of Teleport, Heal and Shield.
	/// </summary>
	public Material getIconForLevel(GameManager.magicSchool magicSchool, int level){
		Material iconSpell = null;		
		for (int n = 0; n < totalSpells; n++) {
			if (mySpells[n].getMagicSchool() == magicSchool && mySpells[n].getSpellLevel() == level){
				iconSpell = mySpells[n].getIcon();
				break;	
			}
		}
		return iconSpell;
	}

	/// <summary>
	/// Uses the same first-match search as getIconForLevel, but returns the spell's display name in
	/// Spanish or English depending on GameManager.SPANISH. It returns null when no entry matches.
	/// </summary>
	public string getTextForLevel(GameManager.magicSchool magicSchool, int level){
		string textSpell = null;		
		for (int n = 0; n < totalSpells; n++) {
			if (mySpells[n].getMagicSchool() == magicSchool && mySpells[n].getSpellLevel() == level){
				Spells spellName = mySpells[n].getName();
				switch (spellName){
				case Spells.ArcaneMissile:
					if (GameManager.SPANISH)
						textSpell = "Misil arcano";
					else
						textSpell = "Arcane missile";
					break;
				case Spells.Fireball:
					if (GameManager.SPANISH)
						textSpell = "Bola de fuego";
					else
						textSpell = "Fireball";
					break;
				case Spells.Heal:
					if (GameManager.SPANISH)
						textSpell = "Cura";
					else
						textSpell = "Heal";
					break;
				case Spells.HealHigh:
					if (GameManager.SPANISH)
						textSpell = "Curacion mayor";
					else
						textSpell = "High healing";
					break;
				case Spells.HolyStrike:
					if (GameManager.SPANISH)
						textSpell = "Golpe divino";
					else
						textSpell = "Holy strike";
					break;
				case Spells.IceStorm:
					if (GameManager.SPANISH)
						textSpell = "Tormenta de hielo";
					else
						textSpell = "Ice storm";
					break;
				case Spells.Lightning:
					if (GameManager.SPANISH)
						textSpell = "Relampago";
					else
						textSpell = "Lightning";
					break;
				case Spells.LightningBall:
					if (GameManager.SPANISH)
						textSpell = "Bola relampago";
					else
						textSpell = "Lightning ball";
					break;
				case Spells.Magma:
					if (GameManager.SPANISH)
						textSpell = "Invocar magma";
					else
						textSpell = "Magma strike";
					break;
				case Spells.RotatingAxes:
					if (GameManager.SPANISH)
						textSpell = "Hachas magicas";
					else
						textSpell = "Magic axes";
					break;
				case Spells.Shield:
					if (GameManager.SPANISH)
						textSpell = "Escudo";
					else
						textSpell = "Shield";
					break;
				case Spells.ShieldGreen:
					if (GameManager.SPANISH)
						textSpell = "Escudo mejorado";
					else
						textSpell = "Improved shield";
					break;
				case Spells.Teleport:
					if (GameManager.SPANISH)
						textSpell = "Teleportacion";
					else
						textSpell = "Teleportation";
					break;
				case Spells.Tornado:
					if (GameManager.SPANISH)
						textSpell = "Tornado";
					else
						textSpell = "Tornado";
					break;
				case Spells.ZombieArms:
					if (GameManager.SPANISH)
						textSpell = "Ataque zombie";
					else
						textSpell = "Zombie attack";
					break;
				case Spells.FireStorm:
					if (GameManager.SPANISH)
						textSpell = "Tormenta de fuego";
					else
						textSpell = "Fire storm";
					break;
				}
				// Leaves the roster scan after the first match, so later entries with the same
				// school and level are never named.
				break;	
		}
	}	
		return textSpell;
	}

	/// <summary>
	/// Adds only the first matching roster entry to the book. Levels that no spell uses, such as
	/// Piromancy 2, add nothing.
	/// </summary>
	public void unlockSpellForLevel(GameManager.magicSchool magicSchool, int level){
		for (int n = 0; n < totalSpells; n++) {
			if (mySpells[n].getMagicSchool() == magicSchool && mySpells[n].getSpellLevel() == level){
				addOnBook(mySpells[n]);
				break;	
			}
		}
	}

	/// <summary>
	/// Looks up by string name, matched case-sensitively; "Holystrike" is spelled the same way as
	/// in fromStringToEnum. The result is a base value plus the school's bonus, so Fireball with a
	/// piromancyDamage of 10 gives 60. Heal, Teleport, HealHigh and unknown names fall to the
	/// default of 0.
	/// </summary>
	public float getSpellDamage(string typeSpell){
		float amountDamage = 0;
		switch (typeSpell) {
			case "Fireball":
				amountDamage = (50 + GameManager.piromancyDamage);
				break;
			case "Holystrike":
				amountDamage = (35 + GameManager.holyDamage);
				break;
			case "Lightning":
				amountDamage = (62 + GameManager.lightningDamage);
				break;
			case "Shield":
				amountDamage = (2 + GameManager.holyProtection);
				break;
			case "Tornado":
				amountDamage = 0;
				break;
			case "Magma":
				amountDamage = (40 + GameManager.piromancyDamage);
				break;
			case "IceStorm":
				amountDamage = (45 + GameManager.holyDamage);
				break;
			case "ArcaneMissile":
				amountDamage = (52 + GameManager.necromancyDamage);
				break;
			case "LightningBall":
				amountDamage = (53 + GameManager.lightningDamage);
				break;
			case "ZombieArms":
				amountDamage = (5 + GameManager.necromancyDamage);
				break;
			case "ShieldGreen":
				amountDamage = (4 + GameManager.holyProtection);
				break;
			case "RotatingAxes":
				amountDamage = (55 + GameManager.necromancyDamage);
				break;
			case "FireStorm":
				amountDamage = (65 + GameManager.piromancyDamage);
				break;
			default:
				amountDamage = 0;
				break;
				}
		return amountDamage;
	}

	/// <summary>
	/// Matches the material name exactly against each roster icon. If nothing matches, the result
	/// is Fireball, the same as a real Fireball match.
	/// </summary>
	public Spells searchIconSpell(string searchMaterial){
		Spells iconSpell = Spells.Fireball;
		for (int n = 0; n < totalSpells; n++) {
			string spellMaterial = mySpells[n].getIcon().name;
			if (spellMaterial == searchMaterial) {
				iconSpell = mySpells[n].getName();
				break;
			}
		}
		return iconSpell;
	}
	
	/// <summary>
	/// Converts the name to an enum value, then returns the school of the first roster entry of
	/// that type. If no entry is found, the result is Piromancy.
	/// </summary>
	public GameManager.magicSchool getSpellSchool(string value){
		Spells typeSpell = fromStringToEnum(value);
		GameManager.magicSchool spellSchool = GameManager.magicSchool.Piromancy;
		
		for (int n = 0; n < totalSpells; n++) {
			if (mySpells[n].getName() == typeSpell){
				spellSchool = mySpells[n].getMagicSchool();
				break;
			}
		}
		return spellSchool;
	}

	/// <summary>
	/// Unrecognised strings give Fireball, just as "Fireball" does.
	/// </summary>
	public Spells fromStringToEnum(string value){
		Spells typeSpell = Spells.Fireball;
		switch(value){
		case "Fireball":
			typeSpell = Spells.Fireball;
			break;
		case "Holystrike":
			typeSpell = Spells.HolyStrike;
			break;
		case "Lightning":
			typeSpell = Spells.Lightning;
			break;
		case "Heal":
			typeSpell = Spells.Heal;
			break;
		case "Shield":
			typeSpell = Spells.Shield;
			break;
		case "Tornado":
			typeSpell = Spells.Tornado;
			break;
		case "Magma":
			typeSpell = Spells.Magma;
			break;
		case "Teleport":
			typeSpell = Spells.Teleport;
			break;
		case "IceStorm":
			typeSpell = Spells.IceStorm;
			break;
		case "ArcaneMissile":
			typeSpell = Spells.ArcaneMissile;
			break;
		case "LightningBall":
			typeSpell = Spells.LightningBall;
			break;
		case "ZombieArms":
			typeSpell = Spells.ZombieArms;
			break;
		case "ShieldGreen":
			typeSpell = Spells.ShieldGreen;
			break;
		case "RotatingAxes":
			typeSpell = Spells.RotatingAxes;
			break;
		case "HealHigh":
			typeSpell = Spells.HealHigh;
			break;
		case "FireStorm":
			typeSpell = Spells.FireStorm;
			break;
		}
		return typeSpell;
	}

	/// <summary>
	/// The index is not checked, so it must be between 0 and totalSlots - 1. The parameter hides
	/// the slot field inside this method.
	/// </summary>
	public Spells getTypeSpellOnSlot(int slot){
		return spellArray[slot].getTypeSpell();
	}

	public void cannotDropSpellHere(){
		AudioSource.PlayClipAtPoint(SFXCannotDropSpell, GameManager.playerTransform.position, 0.4f);
	}

	/// <summary>
	/// A book icon dropped on a quick slot puts its spell there, found by the icon's material;
	/// dropped anywhere else it plays the cannot-drop sound.
	/// </summary>
	void dropSpell(EZDragDropParams parms){
		// Every drag event except the final drop is ignored.
		if (parms.evt != EZDragDropEvent.Dropped)
			return;
		for (int n = 0; n < totalSlots; n++) {
			if (parms.dragObj.DropTarget == slot[n].gameObject) {
				Material icon = parms.dragObj.gameObject.renderer.material;
				slot[n].SetMaterial(icon);
				// The slot's spell is chosen from the dropped icon's material name.
				changeSpellSlot(n, searchIconSpell(icon.name));
				return;
			}
		}
		// Reached only when the drop target is none of the quick slots.
		cannotDropSpellHere();
	}

	/// <summary>
	/// Plays the drop sound and replaces the slot's spell. The marker is updated only when this
	/// slot is the current one; for any other slot, activateSlot updates it when the player
	/// switches to it.
	/// </summary>
	public void changeSpellSlot(int slot, Spells type){
		AudioSource.PlayClipAtPoint(SFXDroppedSpell, GameManager.playerTransform.position, 0.4f);
		spellArray[slot] = new Spell(type);
		if (currentSlot == slot)
		{
			if (spellArray[slot].targetSpell()){
				if (spellArray[slot].getTypeSpell() == Spells.Teleport){
					rotateTargetIcon.enabled = false;
					teleportIcon.enabled = true;
				} else {
					teleportIcon.enabled = false;
					rotateTargetIcon.enabled = true;
				}
				targetSpell.renderer.enabled = true;
			} else {
				teleportIcon.enabled = false;
				rotateTargetIcon.enabled = false;
				targetSpell.renderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// The order of steps matters. The marker is resolved before its components are read, the slot
	/// arrays are filled before addOnSlot runs, and the book buttons exist before addOnBook runs.
	/// </summary>
	void Start () {
		GameObject target = GameObject.Find("targetSpell");
		if (target != null)
			targetSpell = target.transform;
		rotateTargetIcon = targetSpell.GetComponent<rotateTargetSpell>();
		teleportIcon = targetSpell.GetComponent<teleportSpell>();
		totalSlots = slot.Length;
		spellArray = new Spell[totalSlots];
		for (int n = 0; n < totalSlots; n++) {
			if (slot[n] == null)
				slot[n] = GameObject.Find("Slot " + (n+1)).GetComponent("UIButton") as UIButton;
			slot[n].AddInputDelegate( parseInput );
			slot[n].AddValueChangedDelegate( delegateAction );
		}

		/* ATTENTION: WE REPLACE THE LIGHTNING OF LEVEL 0 IS THE TELEPORT so the spell on the book will
		 * have the TELEPORTATION instead of LIGHTNING! Just in case we change the plans or our minds */

		totalSpells = spellIcon.Length;
		bookSlot = new UIButton[totalSpells];
		for (int n = 0; n < totalSpells; n++) {
			// Book buttons are named "Spell slot 1" up to one per icon. Dragging any of them calls
			// dropSpell.
			bookSlot[n] = GameObject.Find("Spell slot " + (n+1)).GetComponent("UIButton") as UIButton;
			bookSlot[n].SetDragDropDelegate( dropSpell );
		}

		// Roster index and icon index differ. For example, entry 2, Teleport, uses spellIcon[12].
		mySpells = new SpellAttributes[totalSpells];
		mySpells[0] = new SpellAttributes(Spells.Fireball, GameManager.magicSchool.Piromancy, 0, spellIcon[1]);
		mySpells[1] = new SpellAttributes(Spells.HolyStrike, GameManager.magicSchool.Holy, 0, spellIcon[4]);
		mySpells[2] = new SpellAttributes(Spells.Teleport, GameManager.magicSchool.Holy, 0, spellIcon[12]);  // LEVEL 0
		mySpells[3] = new SpellAttributes(Spells.Heal, GameManager.magicSchool.Holy, 0, spellIcon[2]);
		mySpells[4] = new SpellAttributes(Spells.Shield, GameManager.magicSchool.Holy, 0, spellIcon[10]);
		// The five level-0 spells go into the book and into slots 0 to 4, so at least five slot
		// buttons are needed.
		for (int n = 0; n < 5; n++){
			mySpells[n].setSpellActive(true);
			addOnBook(mySpells[n]);
			addOnSlot(mySpells[n],n);
		}
		// The entries from here on stay out of the book until their school reaches their level.
		mySpells[5] = new SpellAttributes(Spells.Tornado, GameManager.magicSchool.Holy, 1, spellIcon[13]);
		mySpells[6] = new SpellAttributes(Spells.Magma, GameManager.magicSchool.Piromancy, 1, spellIcon[8]);
		mySpells[7] = new SpellAttributes(Spells.Lightning, GameManager.magicSchool.Lightning, 5, spellIcon[6]);
		mySpells[8] = new SpellAttributes(Spells.IceStorm, GameManager.magicSchool.Holy, 3, spellIcon[5]);
		mySpells[9] = new SpellAttributes(Spells.ArcaneMissile, GameManager.magicSchool.Necromancy, 1, spellIcon[0]);
		mySpells[10] = new SpellAttributes(Spells.LightningBall, GameManager.magicSchool.Lightning, 1, spellIcon[7]);
		mySpells[11] = new SpellAttributes(Spells.ZombieArms, GameManager.magicSchool.Necromancy, 3, spellIcon[14]);
		mySpells[12] = new SpellAttributes(Spells.ShieldGreen, GameManager.magicSchool.Holy, 4, spellIcon[11]);
		mySpells[13] = new SpellAttributes(Spells.RotatingAxes, GameManager.magicSchool.Necromancy, 5, spellIcon[9]);
		mySpells[14] = new SpellAttributes(Spells.HealHigh, GameManager.magicSchool.Holy, 5, spellIcon[3]);
		mySpells[15] = new SpellAttributes(Spells.FireStorm, GameManager.magicSchool.Piromancy, 5, spellIcon[15]);

		// Each school unlocks levels 1 up to its current level. A piromancyLevel of 5 unlocks
		// Magma at level 1 and FireStorm at level 5, while levels 2 to 4 add nothing. Books fill
		// in the order Piromancy, Necromancy, Holy, Lightning.
		if (GameManager.piromancyLevel > 0) {
			for (int n = 0; n < GameManager.piromancyLevel; n++)
				unlockSpellForLevel(GameManager.magicSchool.Piromancy , n+1);
		}
		if (GameManager.necromancyLevel > 0) {
			for (int n = 0; n < GameManager.necromancyLevel; n++)
				unlockSpellForLevel(GameManager.magicSchool.Necromancy , n+1);
		}
		if (GameManager.holyLevel > 0) {
			for (int n = 0; n < GameManager.holyLevel; n++)
				unlockSpellForLevel(GameManager.magicSchool.Holy , n+1);
		} 
		if (GameManager.lightningLevel > 0) {
			for (int n = 0; n < GameManager.lightningLevel; n++)
				unlockSpellForLevel(GameManager.magicSchool.Lightning , n+1);
		}
	}

	/// <summary>
	/// Plays the click sound, makes this slot current, tints every slot, and sets the marker and
	/// its components from the newly current spell.
	/// </summary>
	void activateSlot(int numSlot){
		AudioSource.PlayClipAtPoint(SFXClick, GameManager.playerTransform.position, 0.4f);
		currentSlot = numSlot;
		for (int n = 0; n < totalSlots; n++) {
			if (n != numSlot){
				slot[n].SetColor(alphaColor);
			} else {
				slot[n].SetColor(normalColor);
			}
		}
		if (spellArray[currentSlot].targetSpell()) {
			if (spellArray[currentSlot].getTypeSpell() == Spells.Teleport){
				rotateTargetIcon.enabled = false;
				teleportIcon.enabled = true;
				targetSpell.renderer.enabled = true;
			} else {
				teleportIcon.enabled = false;
				rotateTargetIcon.enabled = true;
				targetSpell.renderer.enabled = true;
			}
		} else {
			teleportIcon.enabled = false;
			rotateTargetIcon.enabled = false;
			targetSpell.renderer.enabled = false;
		}
	}

	/// <summary>
	/// The next three queries all read the spell in the current slot.
	/// </summary>
	public bool isCurrentSpellTarget (){
		return spellArray[currentSlot].targetSpell();
	}

	public Spells getCurrentSpell (){
		return spellArray[currentSlot].getTypeSpell();
	}

	public float getManaCost (){
		return spellArray[currentSlot].getManaCost();
	}

	/// <summary>
	/// Turns every pointer event except a press into NO_CHANGE, so slot buttons respond only when
	/// pressed.
	/// </summary>
	void parseInput( ref POINTER_INFO ptr )
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.PRESS)
			ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}
	
	/// <summary>
	/// Runs when a slot button's value changes. It finds which slot fired, and pressing the slot
	/// that is already current does nothing, not even the click sound.
	/// </summary>
	void delegateAction( IUIObject obj )
	{
		for (int n = 0; n < totalSlots; n++) {
			if (obj == slot[n] && currentSlot != n) {
				activateSlot(n);
				break;
			}
		}
	}
}
