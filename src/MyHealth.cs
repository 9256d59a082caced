using UnityEngine;

/// <summary>
/// Health and mana of the player. The values live in GameManager (health, mana, maxHealth,
/// maxMana) so that loadLevel can save them; this script changes them and keeps the HUD bars at
/// value / maximum. It also holds the flags of the active buffs (shield, ancient power, divine
/// strength).
/// Health reaching 0 calls PlayerMain.GameOver once and disables this component; while disabled
/// no more damage is taken. PlayerMain.Reset enables it again.
/// </summary>
public class MyHealth : MonoBehaviour
{
	// Barras del HUD, las asigna PlayerMain en reAssignGameObjects
	public UIProgressBar healthBar;
	public UIProgressBar manaBar;
	
	private PlayerMain playerScript;
	
	private bool shield = false;
	private bool ancientPower = false;
	private bool divineStrength = false;
	
	void Awake ()
	{
		playerScript = GetComponent<PlayerMain>();
	}
	
	//Health
	
	/// <summary>
	/// Puts health at howMuch (0..maxHealth). Used when the player is set up and on Continue; it
	/// never kills, only damage does.
	/// </summary>
	public void setHealth (float howMuch)
	{
		GameManager.health = Mathf.Clamp (howMuch, 0f, GameManager.maxHealth);
		
		setHealthValue (GameManager.health);
	}
	
	/// <summary>
	/// Shows howMuch on the health bar as a fraction of the maximum. It changes the bar only.
	/// </summary>
	public void setHealthValue (float howMuch)
	{
		if(healthBar != null)
		{
			healthBar.Value = fraction (howMuch, GameManager.maxHealth);
		}
	}
	
	public float getHealth ()
	{
		return GameManager.health;
	}
	
	public float getMaxHealth ()
	{
		return GameManager.maxHealth;
	}
	
	/// <summary>
	/// Heals up to the maximum. A dead player is not healed (a heal still on its way when the
	/// player dies would leave health above 0 after death).
	/// </summary>
	public void addHealth (float howMuch)
	{
		if(!enabled)
			return;
		
		setHealth (GameManager.health + howMuch);
	}
	
	/// <summary>
	/// Damage. While the shield is up it is reduced by PlayerMain.getShieldDamageReduction
	/// (2 + holy protection); what is left at or below 0 does nothing.
	/// </summary>
	public void delHealth (float howMuch)
	{
		// Muerto: no se calcula mas danno
		if(!enabled)
			return;
		
		if(shield)
		{
			howMuch = howMuch - playerScript.getShieldDamageReduction ();
		}
		
		if(howMuch <= 0)
			return;
		
		GameManager.health = GameManager.health - howMuch;
		
		if(GameManager.health <= 0)
		{
			die ();
		}
		else
		{
			setHealthValue (GameManager.health);
		}
	}
	
	public void addMaxHealth (float howMuch)
	{
		GameManager.maxHealth = GameManager.maxHealth + howMuch;
		
		setHealthValue (GameManager.health);
	}
	
	/// <summary>
	/// Traps, deadly falls: health goes to 0 whatever the shield.
	/// </summary>
	public void instantKill ()
	{
		if(!enabled)
			return;
		
		die ();
	}
	
	private void die ()
	{
		GameManager.health = 0;
		setHealthValue (0);
		
		// Disabled first, so that GameOver is called only once
		enabled = false;
		
		playerScript.GameOver ();
	}
	
	//Mana
	
	public void setMana (float howMuch)
	{
		GameManager.mana = Mathf.Clamp (howMuch, 0f, GameManager.maxMana);
		
		setManaValue (GameManager.mana);
	}
	
	/// <summary>
	/// Shows howMuch on the mana bar as a fraction of the maximum. It changes the bar only.
	/// </summary>
	public void setManaValue (float howMuch)
	{
		if(manaBar != null)
		{
			manaBar.Value = fraction (howMuch, GameManager.maxMana);
		}
	}
	
	public void addMana (float howMuch)
	{
		setMana (GameManager.mana + howMuch);
	}
	
	public void delMana (float howMuch)
	{
		setMana (GameManager.mana - howMuch);
	}
	
	public void addMaxMana (float howMuch)
	{
		GameManager.maxMana = GameManager.maxMana + howMuch;
		
		setManaValue (GameManager.mana);
	}
	
	/// <summary>
	/// True when there is mana enough for a spell of that cost.
	/// </summary>
	public bool iveMana (float cost)
	{
		return GameManager.mana >= cost;
	}
	
	public bool iveMaxMana ()
	{
		return GameManager.mana >= GameManager.maxMana;
	}
	
	private float fraction (float howMuch, float maximum)
	{
		if(maximum <= 0)
			return 0f;
		
		return Mathf.Clamp01 (howMuch / maximum);
	}
	
	//Abilities
	
	public bool iveShield ()
	{
		return shield;
	}
	
	public void setShield (bool active)
	{
		shield = active;
	}
	
	public bool iveAncientPower ()
	{
		return ancientPower;
	}
	
	public void setAncientPower (bool active)
	{
		ancientPower = active;
	}
	
	public bool iveDivineStrength ()
	{
		return divineStrength;
	}
	
	public void setDivineStrength (bool active)
	{
		divineStrength = active;
	}
}
