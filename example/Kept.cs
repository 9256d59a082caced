// The objects of the downloaded bundles Player.obb, Camera.obb, GUI.obb and Managers.obb: the
// player, its cameras, the HUD and menus, the managers and the pools. They are kept across loads.
using System.Linq;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Builds everything in code, in the order player, cameras, managers, GUI. Gui looks up
/// "targetSpell" and "Camera Map" by name, so it must come after Player and Cameras.
/// </summary>
static class Kept
{
	// Called at the start of each level builder: creates the kept objects once the bundles are
	// loaded (WhenLevelLoads.PlayerAsset) and no player exists yet.
	public static void BuildIfMissing()
	{
		// Because a Player-tagged object already exists after the first build, calling this from
		// every level builder creates the kept objects only once.
		if (WhenLevelLoads.PlayerAsset == null || GameObject.FindGameObjectWithTag("Player") != null) return;
		GameObject player = Player();
		Cameras(player.transform);
		Managers(player.transform);
		Gui();
	}

	/// <summary>
	/// Numbers run from 1 with no added space: Clips("get hit ", 3) gives "get hit 1" to "get hit
	/// 3".
	/// </summary>
	static AudioClip[] Clips(string name, int n)
	{
		AudioClip[] a = new AudioClip[n];
		for (int i = 0; i < n; i++) a[i] = Make.Clip(name + (i + 1));
		return a;
	}

	static Transform Fx(string name) { return Make.Prefab(name, g => g.AddComponent<ParticleEmitter>()); }
	/// <summary>
	/// Emitter returns the ParticleEmitter that Fx's builder adds.
	/// </summary>
	static ParticleEmitter Emitter(string name) { return Fx(name).GetComponent<ParticleEmitter>(); }
	/// <summary>
	/// Emitter names get a space before the number: Emitters("Heal", 5) asks for "Heal 1" to "Heal
	/// 5".
	/// </summary>
	static ParticleEmitter[] Emitters(string name, int n)
	{
		ParticleEmitter[] a = new ParticleEmitter[n];
		for (int i = 0; i < n; i++) a[i] = Emitter(name + " " + (i + 1));
		return a;
	}

	// A spell effect: layer 13, tagged with the spell name SpellManager.getSpellDamage knows.
	static Transform Spell(string name, string tag, System.Action<GameObject> more = null)
	{
		// The more callback runs last, after the collider and renderer are added, so it can change
		// them; Projectile relies on that to find the SphereCollider.
		return Make.Prefab(name, g => {
			g.tag = tag;
			g.layer = 13;
			Make.Sphere(g, 1f, true);
			g.AddComponent<MeshRenderer>();
			if (more != null) more(g);
		});
	}

	/// <summary>
	/// Returns a callback for Spell's more argument. It turns the sphere from Spell into a solid
	/// collider of radius 0.4, with a rigidbody that ignores gravity. It also gives MagicCollisions
	/// the explosion type, the duration, every explosion effect and the hit sound.
	/// </summary>
	static System.Action<GameObject> Projectile(MagicCollisions.Explosions type, float duration)
	{
		return g => {
			g.GetComponent<SphereCollider>().isTrigger = false;
			g.GetComponent<SphereCollider>().radius = 0.4f;
			g.AddComponent<Rigidbody>().useGravity = false;
			MagicCollisions m = g.AddComponent<MagicCollisions>();
			m.explosionType = type;
			m.duration = duration;
			m.prefabExplosion = new ParticleEmitter[] { Emitter("Fire explosion") };	// the fire burst (Fire type); the other types have their own effect
			m.arcaneExplosionEffect = Fx("Arcane explosion");
			m.lightningExplosionEffect = Fx("Lightning explosion");
			m.normalExplosionEffect = Fx("Normal explosion");
			m.SFXHit = Make.Clip("spell hit");
		};
	}

	static GameObject Player()
	{
		// The player root sits at the origin with the Player tag, which BuildIfMissing checks, on
		// layer 10.
		GameObject p = Make.Obj("Player", null, Vector3.zero, "Player", 10);
		CharacterController cc = p.AddComponent<CharacterController>();
		// Centre y 1 with height 2 makes the capsule span y 0 to 2, so its bottom is at the root's
		// origin.
		cc.radius = 0.5f; cc.height = 2f; cc.center = new Vector3(0, 1, 0);
		Make.Clips(p, "idle1", "idle2", "run", "walkBack", "attack1", "attack2", "attack3", "runAttack1", "runAttack2",
			"runAttack3", "takingHit", "staffBlock", "magicLightSpell", "magicShootStright", "drinkingPotion", "spellCast1",
			"spellCast2", "spellCast3", "spellCast4", "fireballSpell", "staffEarthquakeSpell", "buffSpell1", "buffSpell2",
			"magicHelixSpell", "die1", "die2", "dodgeToLeft", "dodgeToRight", "duckBelowSwing", "falling", "combatMode1");
		// The attack clips and magicHelixSpell are the clips handed to Make.Swing for the object
		// named "Staff".
		Make.Swing(p.GetComponent<Animation>(), "Staff", 0.6f, 2f, "attack1", "attack2", "attack3",
			"runAttack1", "runAttack2", "runAttack3", "magicHelixSpell");
		p.AddComponent<MyHealth>();
		PlayerMain pm = p.AddComponent<PlayerMain>();

		// PlayerMain gets the Slash Point child just in front of the player at y 1.2.
		pm.slashTransform = Make.Obj("Slash Point", p.transform, new Vector3(0, 1.2f, 0.5f)).transform;
		GameObject staff = Make.Obj("Staff", p.transform, new Vector3(0.4f, 1.2f, 0.6f), null, 21);
		Make.Box(staff, new Vector3(0.2f, 0.2f, 1.6f), true);
		// The heavy box is a child of the staff with the same size, on layer 24 instead of the
		// staff's 21.
		Make.Box(Make.Obj("Staff Heavy", staff.transform, staff.transform.position, null, 24), new Vector3(0.2f, 0.2f, 1.6f), true);	// third-combo hits
		pm.weaponTrail = staff.AddComponent<MeleeWeaponTrail>();
		pm.divineStrengthEmitter = Make.Obj("Divine Strength Glow", staff.transform).AddComponent<ParticleEmitter>();

		GameObject head = Make.Obj("Head Camera", p.transform, new Vector3(0, 1.7f, 0.2f));
		// Both extra cameras and their scripts start disabled; PlayerMain gets only their
		// transforms.
		head.AddComponent<Camera>().enabled = false;
		head.AddComponent<CameraHead>().enabled = false;
		pm.headCamera = head.transform;
		GameObject ap = Make.Obj("Ancient Power Camera", p.transform, new Vector3(0, 4, -6));
		ap.AddComponent<Camera>().enabled = false;
		ap.AddComponent<CameraAncientPower>().enabled = false;
		pm.ancientPowerCamera = ap.transform;

		// 15 ahead of the player at y 0.1. The object itself stays active, so Gui's
		// GameObject.Find("targetSpell") finds it and Screen can report its renderer.
		GameObject target = Make.Obj("targetSpell", p.transform, new Vector3(0, 0.1f, 15));
		MeshRenderer marker = target.AddComponent<MeshRenderer>();
		marker.material = Make.Mat("target marker");
		marker.enabled = false;	// SpellManager shows it for target spells
		target.AddComponent<rotateTargetSpell>().enabled = false;
		target.AddComponent<teleportSpell>().enabled = false;
		pm.targetSpell = target.transform;
		GameObject icon = Make.Obj("Player icon", p.transform, new Vector3(0, 50, 0));
		icon.AddComponent<MeshRenderer>().material = Make.Mat("player icon");
		icon.AddComponent<MinimapIconRotate>();
		// The GPS arrow over the player's minimap icon (its mesh is the child that shows and hides);
		// each level gives it its target
		GameObject gps = Make.Obj("GPS Arrow", p.transform, new Vector3(0, 51, 0));
		Make.Obj("GPS Arrow Mesh", gps.transform).AddComponent<MeshRenderer>().material = Make.Mat("gps arrow");
		gps.AddComponent<GPSMinimap>();

		pm.prefabLevelUp = Fx("Level Up Effect");
		pm.levelUpSFX = Make.Clip("level up");
		// Nineteen values, each larger than the one before.
		pm.experienceLevels = new int[] { 100, 250, 450, 700, 1000, 1400, 1900, 2500, 3200, 4000,
			5000, 6200, 7600, 9200, 11000, 13000, 15500, 18500, 22000 };
		pm.ancientPowerGroundEffect = Fx("Ancient Power Ground");
		pm.prefabAncientPower = Emitters("Ancient Power", 7);
		pm.SFXGetHit = Clips("get hit ", 3);
		pm.SFXAttackSwing = Make.Clip("staff swing");
		pm.SFXAttackBlock = Make.Clip("staff block");
		pm.SFXAttackVoice = Clips("attack voice ", 10);
		pm.SFXDie = Make.Clip("player die");
		pm.SFXGameOver = Make.Clip("game over");
		pm.teleportEffect = Fx("Teleport Effect");
		pm.smokeEffect = Emitter("Smoke");
		// Twelve clips in one fixed order; PlayerMain gets them as a single array.
		pm.SFXMagicSpell = new AudioClip[] { Make.Clip("ritual"), Make.Clip("spell shot"), Make.Clip("holy strike"),
			Make.Clip("lightning"), Make.Clip("heal"), Make.Clip("shield"), Make.Clip("spell fail"), Make.Clip("tornado"),
			Make.Clip("magma"), Make.Clip("teleport"), Make.Clip("ice storm"), Make.Clip("pentagram") };
		pm.prefabRuneGlyph = Emitters("Rune Glyph", 6);
		pm.prefabBlessedGlyph = Emitters("Blessed Glyph", 6);
		pm.prefabHeal = Emitters("Heal", 5);
		pm.prefabArcaneCircle = Fx("Arcane Circle");
		// Six spell prefabs, each tagged with its spell name. Only Fireball has MagicCollisions
		// (Fire, 3), and Tornado gets just a gravity-free rigidbody.
		pm.prefabSpell = new Transform[] {
			Spell("Fireball", "Fireball", Projectile(MagicCollisions.Explosions.Fire, 3f)),
			Spell("Holy Strike", "Holystrike"),
			Spell("Lightning Strike", "Lightning"),
			Spell("Shield Ball", "Shield"),
			Spell("Tornado", "Tornado", g => g.AddComponent<Rigidbody>().useGravity = false),
			Spell("Magma Strike", "Magma") };
		return p;
	}

	/// <summary>
	/// Parent null makes a root object; the camera's enabled flag and the tag are set as given.
	/// </summary>
	static GameObject Camera(string name, Transform parent, bool enabled, string tag = null)
	{
		GameObject g = Make.Obj(name, parent, Vector3.zero, tag);
		g.AddComponent<Camera>().enabled = enabled;
		return g;
	}

	static void Cameras(Transform player)
	{
		// The MainCamera tag lets Unity's Camera.main find it. It has the only AudioListener built
		// here, and it follows the player through CameraCollisions.
		GameObject main = Camera("Main Camera", null, true, "MainCamera");
		main.transform.position = new Vector3(0, 2.5f, -6);
		main.AddComponent<AudioListener>();
		main.AddComponent<CameraCollisions>().target = player;
		// CameraDeath and cameraMana are added switched off.
		main.AddComponent<CameraDeath>().enabled = false;
		main.AddComponent<cameraMana>().enabled = false;
		main.AddComponent<DontDestroy>();

		GameObject map = Camera("Camera Map", null, false);
		map.GetComponent<Camera>().orthographic = true;
		// An orthographic size of 130 shows 130 world units above and below the centre, 260 in
		// all.
		map.GetComponent<Camera>().orthographicSize = 130;
		map.AddComponent<DontDestroy>();
		// "new Minimap Camera" and "Minimap Camera" are two objects. The second starts disabled
		// and holds references to the first and to the map camera.
		GameObject mini = Camera("new Minimap Camera", null, true);
		mini.GetComponent<Camera>().orthographic = true;
		mini.GetComponent<Camera>().farClipPlane = 160;	// 5 above the capture point (y 150): the ground within ~40 of the player
		mini.AddComponent<newMinimapCamera>();
		mini.AddComponent<DontDestroy>();
		GameObject shot = Camera("Minimap Camera", null, false);
		MinimapCamera mc = shot.AddComponent<MinimapCamera>();
		mc.newCamera = mini.GetComponent<Camera>();
		mc.fullMapCamera = map.GetComponent<Camera>();
		shot.AddComponent<DontDestroy>();
		GameObject plane = Make.Obj("Minimap Plane");	// the full map's picture, seen by the map camera
		plane.AddComponent<MeshRenderer>().material = Make.Mat("minimap plane");
		plane.AddComponent<DontDestroy>();
	}

	static void Managers(Transform player)
	{
		// Every manager and pool below is a child of this root, which carries the DontDestroy
		// component.
		GameObject root = Make.Obj("Managers");
		root.AddComponent<DontDestroy>();

		GameManager gm = Make.Obj("Game Manager", root.transform).AddComponent<GameManager>();
		gm.slashes = new Transform[] { Fx("Slash 1"), Fx("Slash 2") };
		gm.prefabHit = Emitters("Hit Star", 2);
		// The score prefab puts its text under a "Score Panel" child, with a UIPanelManager on the
		// prefab root.
		gm.prefabScore = Make.Prefab("Score", g => {
			Score s = g.AddComponent<Score>();
			Transform panel = Make.Obj("Score Panel", g.transform).transform;
			s.spriteObj = Make.Text("Score Text", panel);
			g.AddComponent<UIPanelManager>();
		});
		// The mana orb gets a trigger sphere of 0.5, its pickup sound and its glow effect.
		gm.prefabMana = Make.Prefab("Mana Orb", g => {
			Make.Sphere(g, 0.5f, true);
			ManaFollowPlayer m = g.AddComponent<ManaFollowPlayer>();
			m.SFXPickUp = Make.Clip("mana pickup");
			m.glowPrefab = Fx("Mana Glow");
		});
		gm.prefabExplosionDie = Fx("Enemy Death Explosion");
		gm.prefabShockWave = Fx("Shock Wave");
		gm.prefabIceStorm = Spell("Ice Storm", "IceStorm");
		gm.prefabFireStorm = Spell("Fire Storm", "FireStorm");
		gm.arcaneMissile = Spell("Arcane Missile", "ArcaneMissile", Projectile(MagicCollisions.Explosions.Arcane, 3f));
		gm.lightningBall = Spell("Lightning Ball", "LightningBall", Projectile(MagicCollisions.Explosions.Lightning, 3f));
		gm.sacredGround = Fx("Sacred Ground");
		gm.deathExplosion = Fx("Death Explosion");
		gm.prefabRedBlood = new Transform[] { Fx("Red Blood 1"), Fx("Red Blood 2"), Fx("Red Blood 3") };
		gm.prefabGreenBlood = Fx("Green Blood");
		gm.pentagramRitual = Fx("Pentagram Ritual");
		gm.manaRitual = Fx("Mana Ritual");
		gm.arcaneRitual = Fx("Arcane Ritual");
		gm.zombieArms = Spell("Zombie Arms", "ZombieArms");
		gm.shieldGreen = Spell("Green Shield", "ShieldGreen");
		// Made once outside the callback, so every axe built from it shares this one explosion
		// prefab.
		Transform axeExplosion = Fx("Axe Explosion");
		gm.rotatingAxes = Spell("Rotating Axes", "RotatingAxes", g => {
			g.AddComponent<Rigidbody>().useGravity = false;
			// One unit to the side of the spinning root, with the same tag and layer 13 that Spell
			// gives. RotatingAxeCollisions is pointed back at that root.
			GameObject axe = Make.Obj("Axe", g.transform, new Vector3(1, 0, 0), "RotatingAxes", 13);
			Make.Box(axe, new Vector3(0.5f, 0.5f, 0.5f), false);	// solid: walls collide, enemy and ground triggers touch
			RotatingAxeCollisions r = axe.AddComponent<RotatingAxeCollisions>();
			r.parentTransform = g.transform;
			r.prefabExplosion = axeExplosion;
			r.SFXHit = Make.Clip("axe hit");
		});
		gm.hitEffects = new Transform[] { Fx("Hit Effect 1"), Fx("Hit Effect 2"), Fx("Hit Effect 3") };

		GameObject music = Make.Obj("Music Manager", root.transform);
		// With playOnAwake off, the game over music starts only when something plays this source.
		AudioSource over = music.AddComponent<AudioSource>();
		over.clip = Make.Clip("game over music");
		over.playOnAwake = false;
		music.AddComponent<MusicController>().gameoverMusic = over;

		// Eight SpawnPool objects, each with its pool name equal to its object name.
		foreach (string pool in new[] { "Effects", "Spells", "Explosions", "AncientPower", "HealSpell", "Slashes", "Enemies", "Text" })
			Make.Obj(pool, root.transform).AddComponent<SpawnPool>().poolName = pool;
	}

	/// <summary>
	/// Sixteen names; Gui turns name i into spellIcon[i], so the count must stay at the 16 its loop
	/// reads.
	/// </summary>
	static readonly string[] iconNames = { "arcanemissile", "fireball deselected", "heal deselected", "healhigh",
		"holystrike deselected", "icestorm", "lightning deselected", "lightningball", "magma", "rotatingaxes",
		"shield deselected", "shield2", "teleport", "tornado", "zombiearms", "storm" };

	static void Gui()
	{
		Vector3 away = new Vector3(0, -10000, 0);	// the GUI's colliders are far from the world
		GameObject gui = Make.Obj("GUI", null, away);
		gui.AddComponent<DontDestroy>();
		Transform g = gui.transform;
		// The HUD hangs under the orthographic UI camera and the windows under the disabled
		// overlay camera; both sit at the same far point.
		GameObject uiCam = Camera("UI Camera", null, true);
		uiCam.transform.position = away;
		uiCam.GetComponent<Camera>().orthographic = true;
		uiCam.AddComponent<DontDestroy>();
		Transform hud = uiCam.transform;
		GameObject overlay = Camera("Overlay Camera", null, false);
		overlay.transform.position = away;
		overlay.AddComponent<DontDestroy>();
		Transform ov = overlay.transform;

		// Functions the buttons call
		pauseMenuFunctions pause = Make.Obj("PauseFunctions", g).AddComponent<pauseMenuFunctions>();
		showStats stats = Make.Obj("Stats", g).AddComponent<showStats>();
		showMap map = Make.Obj("Map", g).AddComponent<showMap>();
		// MapScript lives on the same object as showMap and starts disabled. It gets its camera in
		// the Map section below.
		MapScript mapScript = map.gameObject.AddComponent<MapScript>();
		mapScript.enabled = false;
		showBook book = Make.Obj("Book", g).AddComponent<showBook>();
		// The SpellManager tag is set on this object.
		SpellManager spells = Make.Obj("Spell Manager", g, Vector3.zero, "SpellManager").AddComponent<SpellManager>();

		// HUD
		Make.Button("Attack Button", hud, null, null, "").gameObject.tag = "GUIAttackButton";
		// Like the attack button, block and cast get an empty label and no target method, and are
		// told apart by their tags.
		Make.Button("Block Button", hud, null, null, "").gameObject.tag = "GUIBlockButton";
		Make.Button("Cast Button", hud, null, null, "").gameObject.tag = "GUICastButton";
		Make.Bar("Health Bar", hud).gameObject.tag = "GUIHealthBar";
		Make.Bar("Mana Bar", hud).gameObject.tag = "GUIManaBar";
		Make.Text("Player Level HUD", hud, "1");
		Make.Obj("Minimap Render Texture", hud).AddComponent<MeshRenderer>().material = Make.Mat("minimap");	// the HUD minimap
		Make.Button("Pause Button", hud, pause, "showPauseMenu");
		Make.Button("Stats Button", hud, stats, "showPanel");
		Make.Button("Map Button", hud, map, "bringMap");
		Make.Button("Book Button", hud, book, "bringBook");
		// Starts hidden; like the stats button, it calls showPanel, and stats keeps it as
		// arrowIcon.
		UIButton arrow = Make.Button("Arrow Icon", hud, stats, "showPanel");
		arrow.Hide(true);
		spells.slot = new UIButton[5];
		for (int i = 0; i < 5; i++)
		{
			spells.slot[i] = Make.Button("Slot " + (i + 1), hud, null, null);
			spells.slot[i].whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;	// a slot changes on touch-down
		}
		// Make.Panels puts the named panels under the manager, so the label is found by the path
		// "manager/panel".
		Make.Panels("Ancient Power Manager", hud, "Ancient Power");
		Make.Text("Ancient Power Label", hud.Find("Ancient Power Manager/Ancient Power"), "Ancient power");
		Make.Panels("Divine Strength Manager", hud, "Divine Strength");
		Make.Text("Divine Strength Label", hud.Find("Divine Strength Manager/Divine Strength"), "Divine strength");
		Make.Text("Field Force Text", Make.Panels("PText", hud, "Text Panel").transform.Find("Text Panel"),
			"Destroy the field force to stop the enemies");
		Make.Text("Level Up Label", Make.Panels("Level Up Text", hud, "Level Up Panel").transform.Find("Level Up Panel"), "Level up!");
		Make.Text("Level Number", hud.Find("Level Up Text/Level Up Panel"));
		Make.Text("Hit text", Make.Panels("Hit points", hud, "Panel Hit Points").transform.Find("Panel Hit Points"));
		// These names must stay "LeftTouchPad" and "RightTouchPad", because Host's stick commands
		// find the pads by them.
		GameObject left = Joystick("LeftTouchPad", new Vector3(0.12f, 0.2f, 0));
		GameObject right = Joystick("RightTouchPad", new Vector3(0.88f, 0.2f, 0));
		resizeGUI resize = gui.AddComponent<resizeGUI>();
		// Each name is looked up under the UI camera, so it must match a HUD object made above. An
		// unmatched name leaves a null entry.
		resize.objectToResize = new[] { "Attack Button", "Block Button", "Cast Button", "Health Bar", "Mana Bar", "Player Level HUD",
			"Pause Button", "Stats Button", "Map Button", "Book Button", "Slot 1", "Slot 2", "Slot 3", "Slot 4", "Slot 5" }
			.Select(n => hud.Find(n)).ToArray();
		resize.leftJoystick = left;
		resize.rightJoystick = right;

		// Modal window, stats sheet help and magic legend
		UIPanelManager background = Make.Panels("Panel Background", ov, "Black background");
		// One manager holds both windows. Close Help and Close Legend both call closeHelpPanel on
		// stats.
		UIPanelManager help = Make.Panels("Help Panel Manager", ov, "Help Panel", "Magic Legend");
		Transform helpPanel = help.transform.Find("Help Panel");
		stats.helpTitle = Make.Text("Title Modal", helpPanel);
		stats.helpDescription = Make.Text("Description Modal", helpPanel);
		stats.helpIcon = Make.Button("New Spell Icon", helpPanel, null, null);
		stats.helpIconText = Make.Text("New Spell Text", helpPanel);
		Make.Button("Close Help", helpPanel, stats, "closeHelpPanel", "OK");
		Transform legend = help.transform.Find("Magic Legend");
		// No ModalWindows: no control of the host calls it, since closeHelpPanel closes every panel of the help window
		Make.Button("Close Legend", legend, stats, "closeHelpPanel", "OK");
		stats.helpPanel = help;
		stats.blackBackgroundPanel = background;

		// Dialog, fade and death panels
		UIPanelManager dialog = Make.Panels("Dialog Manager", ov, "Panel Talking");
		Make.Text("Dialog Text", dialog.transform.Find("Panel Talking"));
		FadeScript fade = Make.Obj("Fade Script", g).AddComponent<FadeScript>();
		// Fade and death share one manager. The death panel's buttons call resetLevel and
		// quitMainMenu on the pause functions.
		fade.panelManager = Make.Panels("Fade Camera Panel Manager", ov, "Panel Fade", "Panel Death");
		Transform death = fade.panelManager.transform.Find("Panel Death");
		Make.Text("Death Title", death, "You are dead");
		fade.continueButton = Make.Button("Continue Button", death, pause, "resetLevel", "Continue");
		fade.exitButton = Make.Button("Exit Button", death, pause, "quitMainMenu", "Exit");

		// Pause menu and options
		GameObject pauseMenu = Make.Obj("Pause Menu", ov);
		// The whole Pause Menu object goes to panelToActivate, and its manager holds the pause and
		// options panels.
		pause.panelToActivate = pauseMenu;
		pause.myPanel = Make.Panels("Pause Panel Manager", pauseMenu.transform, "PauseInGame", "OptionsPanel");
		Transform pin = pause.myPanel.transform.Find("PauseInGame");
		Make.Text("Pause Title", pin, "Pause");
		Make.Button("Resume", pin, pause, "back", "Resume");
		Make.Button("Options", pin, pause, "showOptions", "Options");
		Make.Button("Quit Game", pin, pause, "quitMainMenu", "Quit to main menu");
		Transform opt = pause.myPanel.transform.Find("OptionsPanel");
		Make.Text("Blood Label", opt, "Blood");
		pause.checkBloodButton = Make.Button("Blood Check", opt, pause, "switchBlood");
		Make.Text("Sensitivity Label", opt, "Turning speed");
		// Host's slide command finds this slider by the name "Rotation Slider".
		pause.rotationSense = Make.Obj("Rotation Slider", opt).AddComponent<UISlider>();
		Make.Box(pause.rotationSense.gameObject, new Vector3(4f, 1f, 0.1f), true);
		Make.Button("Options Back", opt, pause, "back", "Back");
		pause.SFXClick = Make.Clip("click");
		pause.SFXSelect = Make.Clip("select");
		pause.checkTexture = Tex("check");
		pause.uncheckTexture = Tex("uncheck");

		// Stats sheet
		stats.mPanel = Make.Panels("Stats Panel Manager", ov, "Stats");
		Transform st = stats.mPanel.transform.Find("Stats");
		// The first four names are physic stats and the last four magic stats. The second loop
		// writes the magic arrays at i - 4, so Faith sits at 3 and Piromancy at 0 of its own
		// array.
		string[] statNames = { "Strength", "Defense", "Dexterity", "Faith", "Piromancy", "Necromancy", "Holy", "Lightning" };
		stats.statButton = new UIButton[8];
		stats.physicPointsButtons = new UIButton[4];
		stats.physicPointsValue = new SpriteText[4];
		stats.magicPointsButtons = new UIButton[4];
		stats.magicPointsValue = new SpriteText[4];
		Make.Text("Physic Points Label", st, "Skill points");
		stats.physicPoints = Make.Text("Physic Points", st);
		for (int i = 0; i < 4; i++)
		{
			stats.statButton[i] = Make.Button(statNames[i], st, null, null, statNames[i]);
			stats.physicPointsValue[i] = Make.Text(statNames[i] + " Value", st);
			stats.physicPointsButtons[i] = Make.Button(statNames[i] + " +", st, stats, null, "+");
		}
		Make.Text("Magic Points Label", st, "Magic points");
		stats.magicPoints = Make.Text("Magic Points", st);
		for (int i = 4; i < 8; i++)
		{
			stats.statButton[i] = Make.Button(statNames[i], st, null, null, statNames[i]);
			stats.magicPointsValue[i - 4] = Make.Text(statNames[i] + " Value", st);
			stats.magicPointsButtons[i - 4] = Make.Button(statNames[i] + " +", st, stats, null, "+");
		}
		stats.experienceProgressbar = Make.Bar("Experience Bar", st);
		Make.Text("Experience Label", stats.experienceProgressbar.transform, "Experience");
		Make.Button("Close Stats", st, stats, "hidePanel", "Close");
		stats.SFXClick = Make.Clip("click");
		stats.SFXAttributeUp = Make.Clip("attribute up");
		stats.normalButton = Make.Mat("stat button");
		stats.normalButtonPressed = Make.Mat("stat button pressed");
		// Empty arrays rather than null, so showStats gets nothing to move or scale.
		stats.reposition = new EZScreenPlacement[0];
		stats.toScale = new Transform[0];
		stats.justMove = new EZScreenPlacement[0];
		// The same eight buttons in statNames order, matched by index with buttonsTranslation.
		stats.buttonsTranslate = new UIButton[] { stats.statButton[0], stats.statButton[1], stats.statButton[2], stats.statButton[3],
			stats.statButton[4], stats.statButton[5], stats.statButton[6], stats.statButton[7] };
		stats.buttonsTranslation = new[] { "Fuerza", "Defensa", "Destreza", "Fe", "Piromancia", "Nigromancia", "Sagrada", "Rayo" };
		// Both labels were made active just above, so GameObject.Find can see them.
		stats.spriteTranslate = new[] { GameObject.Find("Physic Points Label").GetComponent<SpriteText>(),
			GameObject.Find("Magic Points Label").GetComponent<SpriteText>() };
		stats.spriteTranslation = new[] { "Puntos de habilidad", "Puntos de magia" };
		stats.helpTitleEng = new[] { "Strength", "Defense", "Dexterity", "Faith" };
		stats.helpTitleSpa = new[] { "Fuerza", "Defensa", "Destreza", "Fe" };
		stats.helpDescriptionEng = new[] { "Raises the damage of your staff.", "Reduces the damage you take.",
			"Raises the chance of a critical hit.", "Raises the chance of ancient power and divine strength." };
		stats.helpDescriptionSpa = new[] { "Aumenta el daño de tu bastón.", "Reduce el daño que recibes.",
			"Aumenta la probabilidad de golpe crítico.", "Aumenta la probabilidad de poder ancestral y fuerza divina." };
		stats.legendTexture = new Texture[8];
		// Two textures per magic stat, English at even i and Spanish at odd: i 3 gives
		// statNames[5], so "legend Necromancy es".
		for (int i = 0; i < 8; i++) stats.legendTexture[i] = Tex("legend " + statNames[4 + i / 2] + (i % 2 == 0 ? " en" : " es"));
		stats.legendMaterial = Make.Mat("legend");
		stats.arrowIcon = arrow;
		resize.statPanel = st.gameObject;

		// Map
		map.mPanel = Make.Panels("Map Panel Manager", ov, "Legend");
		Transform lg = map.mPanel.transform.Find("Legend");
		Make.Button("Zoom In", lg, map, "zoomIn", "+");
		Make.Button("Zoom Out", lg, map, "zoomOut", "-");
		Make.Button("Center Map", lg, map, "centerMap", "Center");
		Make.Button("Close Map", lg, map, "closeMap", "Close");
		// Found by name, so Cameras must already have made "Camera Map".
		map.cameraMap = GameObject.Find("Camera Map").transform;
		mapScript.cameraMap = map.cameraMap;
		map.iconPlayerFace = Make.Obj("Player Face Icon", g).transform;
		map.SFXClick = Make.Clip("click");
		map.SFXError = Make.Clip("error");

		// Spell book
		book.mPanel = Make.Panels("Book Panel Manager", ov, "Book");
		Transform bk = book.mPanel.transform.Find("Book");
		book.spellIcons = Make.Obj("Spell Icons", bk).transform;
		// Sixteen hidden, draggable icons, one per iconNames entry. Host's drop command can move
		// one onto a quick slot, as in "Spell slot 1 onto Slot 2".
		for (int i = 0; i < 16; i++)
		{
			UIButton icon = Make.Button("Spell slot " + (i + 1), book.spellIcons, null, null);
			icon.isDraggable = true;	// dragged onto a quick slot
			icon.Hide(true);
		}
		book.spellDescriptionPanel = Make.Panels("Spell Description Manager", bk, "Dialog description");
		Transform desc = book.spellDescriptionPanel.transform.Find("Dialog description");
		book.spellDescriptionTitle = Make.Text("Spell Title", desc);
		book.spellDescriptionBody = Make.Text("Spell Description", desc);
		// Title and body exist but do not draw until something turns their renderers back on.
		book.spellDescriptionTitle.GetComponent<Renderer>().enabled = false;
		book.spellDescriptionBody.GetComponent<Renderer>().enabled = false;
		Make.Button("Close Book", bk, book, "closeBook", "Close");
		book.SFXClick = Make.Clip("click");
		book.SFXSelect = Make.Clip("select");
		// Seventeen entries: the sixteen spells, then the book's own entry last. The four title
		// and description arrays are paired by index.
		book.spellTitleEng = new[] { "Fireball", "Holy strike", "Lightning", "Heal", "Shield", "Tornado", "Magma", "Teleport",
			"Ice storm", "Arcane missile", "Lightning ball", "Zombie arms", "Green shield", "Rotating axes", "Greater heal", "Fire storm", "Spell book" };
		book.spellTitleSpa = new[] { "Bola de fuego", "Golpe sagrado", "Rayo", "Curar", "Escudo", "Tornado", "Magma", "Teletransporte",
			"Tormenta de hielo", "Misil arcano", "Bola de rayos", "Brazos zombi", "Escudo verde", "Hachas giratorias", "Gran curación",
			"Tormenta de fuego", "Libro de hechizos" };
		book.spellDescEng = new[] { "Throws a ball of fire.", "Strikes the target with holy light.", "Calls a lightning bolt on the target.",
			"Restores some health.", "Surrounds you with a shield that absorbs damage.", "Sends a tornado forward.", "Raises magma under the target.",
			"Teleports you to the marker.", "Freezes the ground at the target.", "Shoots an arcane missile.", "Shoots a ball of lightning.",
			"Zombie arms grab the enemies at the target.", "A stronger shield.", "Axes spin around you.", "Restores much health.",
			"Fire rains on the target.", "Touch a spell to read about it." };
		book.spellDescSpa = new[] { "Lanza una bola de fuego.", "Golpea al objetivo con luz sagrada.", "Invoca un rayo sobre el objetivo.",
			"Recupera algo de salud.", "Te rodea con un escudo que absorbe daño.", "Lanza un tornado hacia delante.", "Hace surgir magma bajo el objetivo.",
			"Te teletransporta al marcador.", "Congela el suelo en el objetivo.", "Dispara un misil arcano.", "Dispara una bola de rayos.",
			"Brazos zombis atrapan a los enemigos del objetivo.", "Un escudo más fuerte.", "Hachas giran a tu alrededor.", "Recupera mucha salud.",
			"Llueve fuego sobre el objetivo.", "Toca un hechizo para leer sobre él." };

		// Spells
		spells.spellIcon = new Material[16];
		for (int i = 0; i < 16; i++) spells.spellIcon[i] = Make.Mat(iconNames[i]);
		spells.SFXClick = Make.Clip("click");
		spells.SFXDroppedSpell = Make.Clip("spell dropped");
		spells.SFXCannotDropSpell = Make.Clip("cannot drop");
		// Reuses the marker built in Player, the same transform PlayerMain holds.
		spells.targetSpell = GameObject.Find("targetSpell").transform;

		// Spanish texts of the HUD and menus
		languageButtons lang = Make.Obj("Spanish Translations", g).AddComponent<languageButtons>();
		// Pairs of object name and Spanish text: buttons[2] "Options" becomes buttonSpanish[1]
		// "Opciones". Each name must match an active object made above, or GetComponent runs on
		// null.
		string[] buttons = { "Resume", "Continuar", "Options", "Opciones", "Quit Game", "Salir al menú principal",
			"Options Back", "Volver", "Close Help", "Aceptar", "Close Legend", "Aceptar", "Close Stats", "Cerrar",
			"Center Map", "Centrar", "Close Map", "Cerrar", "Close Book", "Cerrar" };
		string[] labels = { "Pause Title", "Pausa", "Blood Label", "Sangre", "Sensitivity Label", "Velocidad de giro",
			"Death Title", "Has muerto", "Ancient Power Label", "Poder ancestral", "Divine Strength Label", "Fuerza divina",
			"Field Force Text", "Destruye el campo de fuerza para detener a los enemigos", "Level Up Label", "¡Subes de nivel!" };
		lang.buttonEnglish = new UIButton[buttons.Length / 2];
		lang.buttonSpanish = new string[buttons.Length / 2];
		for (int i = 0; i < buttons.Length / 2; i++)
		{
			lang.buttonEnglish[i] = GameObject.Find(buttons[2 * i]).GetComponent<UIButton>();
			lang.buttonSpanish[i] = buttons[2 * i + 1];
		}
		lang.labelEnglish = new SpriteText[labels.Length / 2];
		lang.labelSpanish = new string[labels.Length / 2];
		for (int i = 0; i < labels.Length / 2; i++)
		{
			lang.labelEnglish[i] = GameObject.Find(labels[2 * i]).GetComponent<SpriteText>();
			lang.labelSpanish[i] = labels[2 * i + 1];
		}
	}

	static Texture2D Tex(string name)
	{
		// A 1×1 texture carrying only its name.
		Texture2D t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	// A joystick's position is its place on the screen (0..1), so it is a root object.
	static GameObject Joystick(string name, Vector3 viewportPos)
	{
		GameObject j = Make.Obj(name, null, viewportPos, "joystick");
		j.AddComponent<DontDestroy>();
		j.transform.localScale = new Vector3(0, 0, 1);	// sized by its pixel inset alone
		GUITexture gt = j.AddComponent<GUITexture>();
		gt.texture = Tex(name);
		// A 128-pixel square centred on the viewport point; Host's Hold reads this rect through
		// GetScreenRect.
		gt.pixelInset = new Rect(-64, -64, 128, 128);
		j.AddComponent<Joystick>();
		return j;
	}
}
