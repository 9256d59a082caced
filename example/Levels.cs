// The game levels: 3 "dungeon" (the first level's story) and one builder for 4-8 (the world).
// Scene content only: names, tags, layers, colliders, clips and inspector values the scripts use.
// Layers: 8 walls, 10 player, 12 wizard/neutral, 13 spells, 14 enemies, 22 ground. The player
// walks from "Spawn Point" (0,0,0) facing +z; every named thing is reachable with `goto NAME`.
using UnityEngine;

/// <summary>
/// Builds every level's scene in code, one builder per scene index. Register maps scene 3 to the
/// Dungeon builder and scenes 4 to 8 to World, which lays out one shared map with per-level names,
/// music, bells and endings. The small helpers make triggers, meshes, audio sources, enemies,
/// portals and dialogs, and the builders wire the resulting components to each other through
/// inspector fields. Both builders call Kept.BuildIfMissing first, because they then look up the
/// kept objects (the "Player" tag, "Main Camera", "UI Camera", "GPS Arrow", the HUD buttons) by
/// name or tag. A lookup that finds nothing leaves its field unset.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Indexed by level - 4, so level 4 is "GothicCastle" and level 8 is "MoltenChasm". The five
	/// entries cover exactly levels 4 to 8; a level past 8 would index beyond the array.
	/// </summary>
	static readonly string[] names = { "GothicCastle", "Samples", "new dungeon", "UndergroundPassage", "MoltenChasm" };

	public static void Register()
	{
		// Scene 3 is built by Dungeon; the name it registers is also the prefix of its music clip,
		// "dungeon music".
		EngineHost.RegisterScene(3, "dungeon", Dungeon);
		for (int i = 4; i <= 8; i++)
		{
			// A C# for loop shares one variable across all iterations. Without this copy every
			// lambda would see the final value 9 and call World(9), which would index names[5].
			int level = i;
			// For example, i = 6 registers "new dungeon" with a delegate that calls World(6).
			EngineHost.RegisterScene(level, names[level - 4], () => World(level));
		}
	}

	// ---------------------------------------------------------------- shared pieces

	static Camera Cam(string name) { GameObject g = GameObject.Find(name); return g != null ? g.GetComponent<Camera>() : null; }

	/// <summary>
	/// A volume that detects rather than blocks: the true flag is the one every detecting volume in
	/// this class passes, while ground and walls pass false. The layer defaults to 0 unless the
	/// caller names one.
	/// </summary>
	static GameObject Trigger(string name, Transform parent, Vector3 pos, Vector3 size, int layer = 0)
	{
		// No tag is given; the fourth argument of Make.Obj is the tag (the wood uses it), and the
		// fifth is the layer.
		GameObject g = Make.Obj(name, parent, pos, null, layer);
		Make.Box(g, size, true);
		return g;
	}

	/// <summary>
	/// The material is found by texture name. The renderer is returned so callers can switch it
	/// off, as the crystals do.
	/// </summary>
	static MeshRenderer Mesh(GameObject g, string texture)
	{
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		r.material = Make.Mat(texture);
		return r;
	}

	/// <summary>
	/// playOnAwake is false, so nothing sounds until a script plays the source; looping is set per
	/// clip by the caller.
	/// </summary>
	static AudioSource Source(string name, Transform parent, string clip, bool loop)
	{
		AudioSource a = Make.Obj(name, parent).AddComponent<AudioSource>();
		a.clip = Make.Clip(clip);
		a.loop = loop;
		a.playOnAwake = false;
		return a;
	}

	// Spawn points, ground, a wall, the minimap capture point and the level's music.
	static void Basics(string level, bool prologue, bool boss, bool extra)
	{
		// The origin spawn and a camera point 2.5 up and 6 behind. Checkpoint cameras use the same
		// (0, 2.5, -6) offset.
		Make.Obj("Spawn Point");
		Make.Obj("Spawn Camera Point", null, new Vector3(0, 2.5f, -6));
		// Centred at y -0.5 with height 1, so the top of the 400 by 400 ground is exactly y 0.
		// Layer 22 is the ground layer.
		GameObject ground = Make.Obj("Ground", null, new Vector3(0, -0.5f, 0), null, 22);
		Make.Box(ground, new Vector3(400, 1, 400), false);
		// At x -15 the wall runs z -30 to 30 and y -1 to 4, so its bottom is one unit below the
		// ground's top.
		GameObject wall = Make.Obj("Wall", null, new Vector3(-15, 1.5f, 0), null, 8);
		Make.Box(wall, new Vector3(1, 5, 60), false);	// from below the ground: a ray from the feet meets it
		Mesh(wall, "stone wall");
		// The minimap is captured from 150 up, 50 ahead of the spawn.
		Make.Obj("Minimap Screenshoot", null, new Vector3(0, 150, 50));

		GameObject music = Make.Obj("MusicManager");
		MusicManager m = music.AddComponent<MusicManager>();
		// Background music is always built. Its clip name comes from the level name, for example
		// "MoltenChasm music" on level 8.
		m.backgroundMusic = Source("Background Music", music.transform, level + " music", true);
		// The optional tracks are made only when their flag is set; otherwise those MusicManager
		// fields stay unassigned. The dungeon passes only prologue; World always passes boss and
		// passes extra only on level 8.
		if (boss) m.bossMusic = Source("Boss Music", music.transform, "boss music", true);
		if (prologue) m.prologueMusic = Source("Prologue Music", music.transform, "prologue music", true);
		if (extra) m.extraMusic = Source("Extra Music", music.transform, level + " ambience", true);
	}

	/// <summary>
	/// Checkpoint ids are 1-based and follow argument order, so the first position passed becomes
	/// checkpoint 1.
	/// </summary>
	static void Checkpoints(params Vector3[] positions)
	{
		Transform parent = Make.Obj("Checkpoints").transform;
		for (int i = 0; i < positions.Length; i++)
		{
			// Each checkpoint is a 4 by 3 by 4 trigger under one "Checkpoints" parent.
			GameObject c = Trigger("Checkpoint " + (i + 1), parent, positions[i], new Vector3(4, 3, 4));
			// Raising the centre by 1.5 makes a checkpoint at ground height span y 0 to 3 instead
			// of -1.5 to 1.5.
			c.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
			// The first child is the camera's place
			Make.Obj("Checkpoint " + (i + 1) + " Camera", c.transform, positions[i] + new Vector3(0, 2.5f, -6));
			// Added after the camera child, so that child is already the first child when
			// Checkpoint starts.
			c.AddComponent<Checkpoint>().checkpointId = i + 1;
		}
	}

	/// <summary>
	/// A 2 by 3 by 2 trigger with a portal mesh that loads levelToLoad. The component returned is
	/// the one just added, so callers can keep or target it.
	/// </summary>
	static portalTeleport Portal(string name, Vector3 pos, int levelToLoad)
	{
		GameObject p = Trigger(name, null, pos, new Vector3(2, 3, 2));
		Mesh(p, "portal");
		p.AddComponent<portalTeleport>().levelToLoad = levelToLoad;
		return p.GetComponent<portalTeleport>();
	}

	// The kept player's GPS arrow, pointed at this level's target.
	static GPSMinimap Gps(Transform target)
	{
		// Returns null when no kept "GPS Arrow" exists, so every caller must allow for a null
		// result.
		GameObject gps = GameObject.Find("GPS Arrow");
		if (gps == null) return null;
		GPSMinimap g = gps.GetComponent<GPSMinimap>();
		// Retargets the arrow and enables it; each call replaces the previous target.
		g.target = target;
		g.enabled = true;
		return g;
	}

	// A world object the player touches (an EZ GUI 3D button) to call method on script.
	static UIButton3D Touchable(GameObject go, MonoBehaviour script, string method)
	{
		// A 1.5 by 2 by 1.5 trigger is added only when the object has no collider. Objects that
		// already have one, such as the sphere shield, keep it.
		if (go.GetComponent<Collider>() == null) Make.Box(go, new Vector3(1.5f, 2, 1.5f), true);
		UIButton3D b = go.AddComponent<UIButton3D>();
		// The touch calls method by name on script, so renaming the method breaks the link
		// silently.
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method;
		return b;
	}

	// An enemy: body on layer 14 (a trigger for staff and spell hits), asleep NavMeshAgent, clips,
	// and a weapon whose EnemyWeaponHitPlayer hurts the player while an attack clip plays.
	static T Enemy<T>(string name, Transform parent, Vector3 pos, float life, int experience) where T : EnemyAI
	{
		// Layer 14 is the enemy layer. Callers pass world positions, and children are placed
		// relative to pos.
		GameObject e = Make.Obj(name, parent, pos, null, 14);
		BoxCollider body = Make.Box(e, new Vector3(1.2f, 2, 1.2f), true);
		// Centre 1 with height 2 puts the body from the feet at y 0 up to y 2.
		body.center = new Vector3(0, 1, 0);
		// The agent starts disabled.
		e.AddComponent<NavMeshAgent>().enabled = false;
		Make.Clips(e, "idle1", "run", "attack1", "attack2", "takingHit", "die1", "spellCast");
		// The texture is the lower-cased name, so "Dark Mage" looks for "dark mage".
		Mesh(e, name.ToLower());
		T ai = e.AddComponent<T>();
		ai.life = life;
		ai.experience = experience;
		// These names must match the "attack1" and "attack2" clips added above.
		ai.attackAnimations = new[] { "attack1", "attack2" };
		ai.SFXAttack = Make.Clip("enemy swing");
		ai.SFXHit = Make.Clip("enemy hit");
		ai.SFXDie = Make.Clip("enemy die");
		// The weapon sits 1.2 up and 1.4 ahead in +z of the enemy, as a 0.4 by 0.4 by 1.6 trigger.
		GameObject weapon = Make.Obj(name + " Weapon", e.transform, pos + new Vector3(0, 1.2f, 1.4f));
		Make.Box(weapon, new Vector3(0.4f, 0.4f, 1.6f), true);
		// In Unity, trigger contacts need a Rigidbody on one side. Making it kinematic without
		// gravity keeps the weapon carried by its enemy instead of falling.
		Rigidbody rb = weapon.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		rb.useGravity = false;
		weapon.AddComponent<EnemyWeaponHitPlayer>().enemyObject = e.transform;
		return ai;
	}

	// ---------------------------------------------------------------- level 3: the first level

	static void Dungeon()
	{
		// Must run first: the Player, camera and GPS lookups below find only what it has built.
		Kept.BuildIfMissing();
		Basics("dungeon", true, false, false);
		// Checkpoint 1 lies past the training door (z 25) and checkpoint 2 past the broken door (z
		// 40).
		Checkpoints(new Vector3(0, 0, 30), new Vector3(0, 0, 70));
		// The dungeon's exit at z 120 loads level 4, the first World level.
		Portal("Portal Next Level", new Vector3(0, 1.5f, 120), 4);

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// With no tagged player, playerMain and headCamera stay null and are handed on as null.
		PlayerMain playerMain = player != null ? player.GetComponent<PlayerMain>() : null;
		Camera mainCamera = Cam("Main Camera");
		Camera headCamera = playerMain != null ? playerMain.headCamera.GetComponent<Camera>() : null;
		GameObject uiCamera = GameObject.Find("UI Camera");

		// The intro: panels in the language, touched twice to advance
		GameObject intro = Make.Obj("Intro");
		IntroScript introScript = intro.AddComponent<IntroScript>();
		GameObject introPanels = Make.Obj("Intro Panels", intro.transform);
		introScript.objectIntro = introPanels;
		// The panel name given here is found again by name on the next line, so the two strings
		// must match.
		introScript.panelManager = Make.Panels("Intro Panel Manager", introPanels.transform, "Panel Intro");
		Transform panelIntro = introScript.panelManager.transform.Find("Panel Intro");
		introScript.spriteText = Make.Text("Intro Text", panelIntro);
		// The backdrop, whose collider IntroScript removes after 0.5 s; the touches that advance
		// (closeIntro) come to a full-screen control of their own
		introScript.background = Make.Button("Intro Background", panelIntro, null, null);
		// The touch control is widened to 20 by 12 so a touch anywhere on screen reaches
		// closeIntro.
		Make.Button("Intro Touch", panelIntro, introScript, "closeIntro").GetComponent<BoxCollider>().size = new Vector3(20, 12, 1);
		// Both languages have four panels. English and Spanish must stay the same length and
		// order, since a panel's index picks its line.
		introScript.englishText = new[] {
			"The kingdom was at peace for a hundred years, guarded by the order of the wizards.",
			"Then the mines of the north went silent, and those who went to look never came back.",
			"You are the last apprentice of the order. Your master waits for you in the dungeon.",
			"Find him, learn what he teaches you, and find out what lies under the mountain." };
		introScript.spanishText = new[] {
			"El reino vivió en paz cien años, protegido por la orden de los magos.",
			"Entonces las minas del norte callaron, y quienes fueron a mirar nunca volvieron.",
			"Eres el último aprendiz de la orden. Tu maestro te espera en la mazmorra.",
			"Encuéntralo, aprende lo que te enseñe y descubre qué hay bajo la montaña." };
		// A panel advances on its own after 8 (delayToNextPanel) unless touched first.
		introScript.delayToNextPanel = 8f;
		introScript.overlayCamera = Cam("Overlay Camera");
		introScript.mainCamera = mainCamera;
		introScript.UICamera = uiCamera;

		// A villager's line (TalkingScript): its own panel, closed by touching twice
		GameObject talking = Make.Obj("Talking Script");
		TalkingScript talk = talking.AddComponent<TalkingScript>();
		talk.panelManager = Make.Panels("Talking Panel Manager", talking.transform, "Panel Talking");
		Transform panelTalking = talk.panelManager.transform.Find("Panel Talking");
		talk.text = Make.Text("Talking Text", panelTalking);
		// The OK button calls TalkingScript's closePanel directly.
		Make.Button("Close Talking", panelTalking, talk, "closePanel", "OK");
		// The touch pads are optional; a missing pad leaves its joystick field unset.
		GameObject left = GameObject.Find("LeftTouchPad"), right = GameObject.Find("RightTouchPad");
		if (left != null) talk.leftJoystick = left.GetComponent<GUITexture>();
		if (right != null) talk.rightJoystick = right.GetComponent<GUITexture>();
		talk.conversationEng = new[] { "The wizard has been waiting for you. He is by the old door." };
		talk.conversationSpa = new[] { "El mago te estaba esperando. Está junto a la puerta vieja." };
		// The villager who says it: touching him starts IntroScript's showTalkingDialog
		GameObject villager = Make.Obj("Villager", null, new Vector3(-4, 0, 6));
		Mesh(villager, "villager");
		// The touch targets IntroScript's showTalkingDialog, not TalkingScript itself.
		Touchable(villager, introScript, "showTalkingDialog");

		// The broken door: hint after the intro, broken by the staff
		GameObject doorBroken = Trigger("Door Broken", null, new Vector3(0, 1.5f, 40), new Vector3(4, 3, 0.8f));
		// The staff at rest already reaches 0.9 past a player standing against the planks: the
		// trigger lies where its forward swing enters, so each swing enters it once
		doorBroken.GetComponent<BoxCollider>().center = new Vector3(0, 0, 1.9f);
		// The planks are solid and on the walls layer 8, so they block the way until BreakDoor
		// removes them.
		GameObject planks = Make.Obj("Broken Door Planks", doorBroken.transform, new Vector3(0, 1.5f, 40.5f), null, 8);
		Make.Box(planks, new Vector3(4, 3, 0.3f), false);
		Mesh(planks, "broken door");
		BreakDoor breakDoor = doorBroken.AddComponent<BreakDoor>();
		breakDoor.door = planks;
		breakDoor.SFXHit = Make.Clip("door hit");
		breakDoor.SFXBreak = Make.Clip("door break");

		// The training wizard, his talking camera and the door his training opens
		GameObject wizard = Make.Obj("Wizard", null, new Vector3(4, 0, 12), null, 12);
		BoxCollider wizardBody = Make.Box(wizard, new Vector3(1.2f, 2, 1.2f), true);
		wizardBody.center = new Vector3(0, 1, 0);
		wizard.AddComponent<NavMeshAgent>().enabled = false;
		Make.Clips(wizard, "idle", "thinking", "staffBlock", "staffHit", "combatModeA", "run", "die1");
		Mesh(wizard, "wizard");
		GameObject talkingCam = Make.Obj("Wizard Talking Camera", null, new Vector3(1, 2.2f, 7));
		// The talking camera starts disabled.
		talkingCam.AddComponent<Camera>().enabled = false;
		wizardCameraInitial wizardCam = talkingCam.AddComponent<wizardCameraInitial>();
		wizardCam.target = wizard.transform;
		// A solid 6 wide wall at z 25 on layer 8 that closes the path; it is handed to
		// phase1Wizard as door.
		GameObject trainingDoor = Make.Obj("Training Door", null, new Vector3(0, 1.5f, 25), null, 8);
		Make.Box(trainingDoor, new Vector3(6, 3, 0.5f), false);
		Mesh(trainingDoor, "training door");

		GameObject questObj = Make.Obj("Quest Manager");
		questManager quests = questObj.AddComponent<questManager>();
		Transform q = questObj.transform;
		// Four panels in a fixed order. The loop below pairs child i with lines[i] and next[i], so
		// it relies on the children keeping the order given here.
		UIPanelManager wizardDialog = Make.Panels("Wizard Dialog Manager", q, "Character 1", "Character 2", "Character 3", "End battle");
		string[] lines = {
			"Wizard: At last! Before you go under the mountain, show me what you have learned. Attack me!",
			"Hero: I am ready, master.",
			"Wizard: Hit me with your spells... if you can.",
			"Wizard: Well done. The door is open now. The blacksmith needs help: go and see him." };
		string[] next = { "Wizard Next 1", "Hero Next", "Wizard Next 2", "End Battle Next" };
		quests.talkNextButton = new UIButton[4];
		for (int i = 0; i < 4; i++)
		{
			Transform panel = wizardDialog.transform.GetChild(i);
			Make.Text(panel.name + " Text", panel, lines[i]);
			// The Next buttons name no target; questManager reaches them through talkNextButton.
			// They fire on PRESS.
			quests.talkNextButton[i] = Make.Button(next[i], panel, null, null, "Next");
			quests.talkNextButton[i].whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;
		}

		phase1Wizard w = wizard.AddComponent<phase1Wizard>();
		// The place the wizard moves to after training, at (12, 0, 12), 8 to the side of where he
		// starts.
		w.deadPosition = Make.Obj("Wizard Dead Position", null, new Vector3(12, 0, 12)).transform;
		w.closestDistance = 5f;
		w.dialogPanelManager = wizardDialog;
		w.mainCamera = mainCamera;
		w.headCamera = headCamera;
		w.talkingCamera = talkingCam.GetComponent<Camera>();
		// The same camera fills both talkingCamera and cameraWizard.
		w.cameraWizard = talkingCam.GetComponent<Camera>();
		w.teleportEffect = Make.Prefab("Wizard Teleport Effect", g => g.AddComponent<ParticleEmitter>());
		w.door = trainingDoor;
		w.SFXTeleport = Make.Clip("teleport");

		// The quests: the wizard's (index 0) and the blacksmith's wood (index 1)
		GameObject blacksmith = Make.Obj("Blacksmith", null, new Vector3(12, 0, 50));
		Mesh(blacksmith, "blacksmith");
		// Each quest icon floats 4 units toward -z from its giver: wizard (4, 0, 12) to (4, 0, 8)
		// and blacksmith (12, 0, 50) to (12, 0, 46).
		UIButton wizardQuest = Make.Button("Wizard Quest Button", null, null, null);
		wizardQuest.transform.position = new Vector3(4, 0, 8);
		wizardQuest.gameObject.AddComponent<rotateIconQuest>();
		UIButton woodQuest = Make.Button("Wood Quest Button", null, null, null);
		woodQuest.transform.position = new Vector3(12, 0, 46);
		woodQuest.gameObject.AddComponent<rotateIconQuest>();
		// The array order fixes the quest indices: 0 is the wizard's and 1 is the wood.
		quests.questButton = new[] { wizardQuest, woodQuest };
		foreach (UIButton b in quests.questButton) b.whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;

		// Five pieces at y 0.5, so each 1 high trigger box stands on the ground from y 0 to 1.
		Vector3[] woodPlaces = { new Vector3(20, 0.5f, 60), new Vector3(-10, 0.5f, 60), new Vector3(25, 0.5f, 85),
			new Vector3(-10, 0.5f, 85), new Vector3(6, 0.5f, 100) };
		for (int i = 0; i < woodPlaces.Length; i++)
		{
			// Each piece is tagged "wood" and has a press-fired UIButton3D with no target.
			GameObject wood = Make.Obj("Wood " + (i + 1), null, woodPlaces[i], "wood");
			Make.Box(wood, new Vector3(1.5f, 1, 1.5f), true);
			Mesh(wood, "wood");
			wood.AddComponent<UIButton3D>().whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;
		}

		quests.blacksmithTarget = blacksmith.transform;
		quests.mainCamera = mainCamera;
		quests.headCamera = headCamera;
		quests.UICamera = uiCamera != null ? uiCamera.GetComponent<Camera>() : null;
		quests.wizard = wizard.transform;
		quests.wizardTransform = wizard.transform;
		quests.talkingCamera = talkingCam.transform;
		quests.dialogPanelManager = wizardDialog;
		// The help hint tells the player to touch the icon over the wizard.
		quests.helpTouchManager = Make.Panels("Help Touch Manager", q, "Help Touch");
		Make.Text("Help Touch Text", quests.helpTouchManager.transform.Find("Help Touch"), "Touch the icon over the wizard to talk to him");
		quests.tutorialPanelManager = Make.Panels("Tutorial Manager", q, "Tutorial");
		quests.questPanelManager = Make.Panels("Quest Panel Manager", q, "Quest Panel", "Quest Book");
		Transform questPanel = quests.questPanelManager.transform.Find("Quest Panel");
		quests.UIQuestTitle = Make.Text("Quest Title", questPanel);
		quests.UIQuestText = Make.Text("Quest Text", questPanel);
		Make.Button("Accept Quest", questPanel, quests, "acceptQuest", "Accept");
		Make.Button("Cancel Quest", questPanel, quests, "cancelQuest", "Cancel");
		Transform questBook = quests.questPanelManager.transform.Find("Quest Book");
		quests.questScrollList = Make.Obj("Quest List", questBook).AddComponent<UIScrollList>();
		// The list item prefab is stored as its GameObject.
		quests.questItemList = Make.Prefab("Quest List Item", g => g.AddComponent<UIListItem>()).gameObject;
		Make.Button("Close Quest Book", questBook, quests, "closeQuestBook", "Close");
		UIButton questBookButton = Make.Button("Quest Book Button", q, quests, "openQuestBook", "Quests");
		quests.panelCurrentItems = Make.Panels("Items Panel Manager", q, "PanelText");
		quests.currentItemsText = Make.Text("Items Text", quests.panelCurrentItems.transform.Find("PanelText"));
		// Without a GPS arrow, GPSMinimapTransform stays unset.
		GPSMinimap gps = Gps(wizard.transform);
		if (gps != null) quests.GPSMinimapTransform = gps.transform;
		quests.SFXClickAccept = Make.Clip("click accept");
		quests.SFXClick = Make.Clip("click");
		quests.SFXPickWood = Make.Clip("pick wood");
		quests.SFXQuestCompleted = Make.Clip("quest completed");
		System.Collections.Generic.List<UIButton> hide = new System.Collections.Generic.List<UIButton>();
		// Kept HUD buttons are looked up by name and skipped when absent.
		foreach (string n in new[] { "Stats Button", "Map Button", "Book Button", "Pause Button" })
		{
			GameObject b = GameObject.Find(n);
			if (b != null) hide.Add(b.GetComponent<UIButton>());
		}
		// The level's own quest book button joins the kept buttons in objectsToHide.
		hide.Add(questBookButton);
		quests.objectsToHide = hide.ToArray();
	}

	// ---------------------------------------------------------------- levels 4-8: the world

	static void World(int level)
	{
		// Must come before the "Main Camera" lookup below.
		Kept.BuildIfMissing();
		string levelName = names[level - 4];
		// Boss music is always on. The extra track exists only on level 8, as "MoltenChasm
		// ambience".
		Basics(levelName, false, true, level == 8);
		// Two checkpoints along the path at z 30 and 60.
		Checkpoints(new Vector3(0, 0, 30), new Vector3(0, 0, 60));
		GameObject mainCameraObj = GameObject.Find("Main Camera");

		// Level name sign: touching it shows the name, fading in and out
		SpriteText nameText = Make.Text("Level Name", null, levelName);
		nameText.Hide(true);
		showLevelName showName = nameText.gameObject.AddComponent<showLevelName>();
		showName.gObject = nameText.gameObject;
		GameObject sign = Make.Obj("Level Sign", null, new Vector3(3, 1, 3));
		Mesh(sign, "sign");
		Touchable(sign, showName, "showText");

		// Pickups
		PotionAt(Make.Obj("Health Potion", null, new Vector3(-6, 1, 10)), Potion.typePotion.health, 30);
		PotionAt(Make.Obj("Mana Potion", null, new Vector3(6, 1, 10)), Potion.typePotion.mana, 30);
		GameObject well = Make.Obj("Mana Well", null, new Vector3(10, 1.5f, 20));
		Make.Box(well, new Vector3(2, 2, 2), true);
		Mesh(well, "mana well");
		// The well carries its own 2 by 2 by 2 trigger, so it does not rely on a Touchable box.
		ManaSource source = well.AddComponent<ManaSource>();
		source.myCamera = mainCameraObj != null ? mainCameraObj.transform : null;
		source.objectsToActivate = new[] {
			Make.Obj("Mana Well Sparks 1", well.transform, new Vector3(9, 1, 20)).AddComponent<ParticleEmitter>(),
			Make.Obj("Mana Well Sparks 2", well.transform, new Vector3(11, 1, 20)).AddComponent<ParticleEmitter>() };
		// Both sparks start with emit off, so the well shows no particles until ManaSource turns
		// them on.
		foreach (ParticleEmitter p in source.objectsToActivate) p.emit = false;
		// The charging sound loops; the full sound plays once.
		source.SFXMana = Source("Mana Well Charging", well.transform, "mana charging", true);
		source.SFXFull = Source("Mana Well Full", well.transform, "mana full", false);

		// A drop: the floor below the ledge is on layer 17, where PlayerMain's falls end
		GameObject pit = Make.Obj("Pit Floor", null, new Vector3(20, -0.1f, -20), null, 17);
		Make.Box(pit, new Vector3(8, 0.2f, 8), false);
		Make.Obj("Ledge", null, new Vector3(20, 12, -20));

		// Hazards, off to the right of the path
		GameObject spear = Trigger("Spear Trap", null, new Vector3(30, 1, 10), new Vector3(2, 2, 2));
		Mesh(spear, "spears");
		// The trap is a 2 by 2 by 2 trigger at (30, 1, 10).
		spear.AddComponent<SpearTrap>().SFXTrap = Make.Clip("spear trap");

		GameObject lava = Make.Obj("Lava", null, new Vector3(30, 0.5f, 25));
		MeshCollider lavaCollider = lava.AddComponent<MeshCollider>();
		lavaCollider.size = new Vector3(6, 1, 6);
		lavaCollider.isTrigger = true;
		Mesh(lava, "lava");
		MoveLava moveLava = lava.AddComponent<MoveLava>();
		// Lava deals 3 damage every 1.5 (timeInterval).
		moveLava.damage = 3f;
		moveLava.timeInterval = 1.5f;

		GameObject magma = Trigger("Magma Splash", null, new Vector3(30, 1.5f, 40), new Vector3(8, 3, 8));
		for (int i = 0; i < 3; i++)
			Make.Obj("Splash Point " + (i + 1), magma.transform, new Vector3(27 + 3 * i, 0, 43));
		MagmaSplash splash = magma.AddComponent<MagmaSplash>();
		// A splash every 2 (interval), each spawning the particle effect prefab.
		splash.interval = 2f;
		splash.SFX = Make.Clip("magma splash");
		splash.splashEffect = Make.Prefab("Magma Splash Effect", g => g.AddComponent<ParticleEmitter>());

		GameObject water = Make.Obj("Water", null, new Vector3(30, 0, 55));
		Mesh(water, "water");
		GameObject waterTrigger = Make.Obj("Water Trigger", water.transform, new Vector3(30, 1, 55));
		// A radius 3 trigger around the water with a looping sound that does not play on awake.
		Make.Sphere(waterTrigger, 3f, true);
		AudioSource waterSound = waterTrigger.AddComponent<AudioSource>();
		waterSound.clip = Make.Clip("water");
		waterSound.loop = true;
		waterSound.playOnAwake = false;
		// MoveWater starts disabled.
		waterTrigger.AddComponent<MoveWater>().enabled = false;

		// The field force and its enemies, to the left behind the wall
		// The shield takes the hits and the touch, and goes off with the force; its trigger reaches
		// FieldForce through the force's Rigidbody
		GameObject force = Make.Obj("Field Force", null, new Vector3(-30, 1.5f, 30), null, 14);
		Mesh(force, "field force");
		Rigidbody forceBody = force.AddComponent<Rigidbody>();
		forceBody.isKinematic = true;
		forceBody.useGravity = false;
		GameObject shield = Make.Obj("Field Force Shield", force.transform, new Vector3(-30, 1.5f, 30), null, 14);
		Make.Sphere(shield, 2f, true);
		Mesh(shield, "field force shield");
		Transform spawnPoints = Make.Obj("Field Force Spawn Points", null, new Vector3(-30, 0, 40)).transform;
		for (int i = 0; i < 3; i++)
			Make.Obj("Field Force Spawn " + (i + 1), spawnPoints, new Vector3(-36 + 6 * i, 0, 42));
		FieldForce field = force.AddComponent<FieldForce>();
		field.SFXHit = Make.Clip("field force hit");
		field.SFXDestroyed = Make.Clip("field force destroyed");
		field.spawnPointsParent = spawnPoints;
		// The shield is switched off when the force is destroyed.
		field.disableGameObjects = new[] { shield };
		Transform fieldEnemy = null;
		EngineHost.Build(() => {
			// The template enemy is built at the origin with 60 life and 20 experience, then
			// turned into a prefab for FieldForce to spawn.
			EnemyAI fe = Enemy<EnemyAI>("Field Skeleton", null, Vector3.zero, 60, 20);
			fieldEnemy = fe.transform;
			EngineHost.MakePrefab(fe.gameObject);
		});
		field.enemyPrefab = fieldEnemy;
		// Touching the shield starts the spawning; the sign 3 units off calls showMessage.
		Touchable(shield, field, "startSpawning");
		Touchable(Make.Obj("Field Force Sign", force.transform, new Vector3(-27, 1, 27)), field, "showMessage");	// its text panel

		// Enemy triggers, further left
		SkeletonAI skeleton = Enemy<SkeletonAI>("Skeleton", null, new Vector3(-60, 0, 25), 80, 30);
		GameObject illusion = Make.Obj("Skeleton Illusion", null, new Vector3(-60, 0, 22));
		illusion.AddComponent<SkinnedMeshRenderer>().material = Make.Mat("skeleton illusion");
		GameObject roomDoor = Make.Obj("Skeleton Room Door", null, new Vector3(-60, 1.5f, 5), null, 8);
		Make.Clips(roomDoor, "CloseSingleDoor");
		Mesh(roomDoor, "door");
		GameObject skTrigger = Trigger("Skeleton Trigger", null, new Vector3(-60, 1.5f, 12), new Vector3(6, 3, 3));
		triggerActivateEnemy te = skTrigger.AddComponent<triggerActivateEnemy>();
		te.enemyScript = skeleton;
		// The skeleton wakes 1 after the trigger; the door's close animation and sound come from
		// its "CloseSingleDoor" clip.
		te.delay = 1f;
		te.SFXVanish = Make.Clip("vanish");
		te.closeDoor = roomDoor.GetComponent<Animation>();
		te.SFXCloseDoor = Make.Clip("door closed");
		// The illusion is cleared three ways: the object, its SkinnedMeshRenderer and the
		// ActivateTrap added to it here.
		te.deactivateObjects = new[] { illusion };
		te.deactivateSkinnedMeshRenderer = new[] { illusion.GetComponent<SkinnedMeshRenderer>() };
		te.deactivateTrap = new[] { illusion.AddComponent<ActivateTrap>() };

		EnemyAI ghoul = Enemy<EnemyAI>("Ghoul", null, new Vector3(-60, 0, 50), 60, 20);
		// The ghoul starts disabled; its trigger, a child of the ghoul, lies 8 units toward -z at
		// z 42.
		ghoul.enabled = false;
		GameObject ghoulTrigger = Trigger("Ghoul Trigger", ghoul.transform, new Vector3(-60, 1.5f, 42), new Vector3(6, 3, 3));
		ghoulTrigger.AddComponent<triggerActivateEnemyGeneric>();

		// Story dialogs: the dialog camera, its places and the text panel
		GameObject dialogCam = Make.Obj("Camera dialog");
		// The dialog camera starts disabled. Its two places sit at x 55 and -55, beside the
		// knight's side and the mage's side.
		dialogCam.AddComponent<Camera>().enabled = false;
		Make.Obj("Camera dialog position 1", null, new Vector3(55, 3, 62));
		Make.Obj("Camera dialog position 2", null, new Vector3(-55, 3, 62));
		UIPanelManager storyPanels = Make.Panels("Story Dialog Manager", null, "Panel Text Dialog");
		SpriteText storyText = Make.Text("Story Dialog Text", storyPanels.transform.Find("Panel Text Dialog"));
		storyText.gameObject.AddComponent<EZScreenPlacement>();
		// One hero portrait is shared by both dialogs.
		GameObject heroPortrait = Portrait("Hero Portrait");

		// The dark mage: walking up to him fades the camera and starts his dialog; its end starts the battle
		EnemyAI mage = Enemy<EnemyAI>("Dark Mage", null, new Vector3(-60, 0, 75), 120, 60);
		mage.enabled = false;
		mage.spellPrefab = DarkBolt();
		GameObject magePortrait = Portrait("Dark Mage Portrait");
		// The mage passes position 2 and stands on the -x side, near the dialog place at x -55.
		// The characters array runs parallel to the lines: index i shows the portrait that speaks
		// line i.
		DialogManager mageDialog = Dialog("Dark Mage Dialog", 2, storyPanels, storyText,
			new[] { magePortrait, heroPortrait, magePortrait },
			new[] { "Dark mage: So the order sends a child. How sad.", "Hero: Where are the people of the mines?",
				"Dark mage: Come and find them... in the dark!" },
			new[] { "Mago oscuro: Así que la orden envía a un niño. Qué pena.", "Héroe: ¿Dónde está la gente de las minas?",
				"Mago oscuro: Ven a buscarlos... ¡en la oscuridad!" });
		// The activator is a child of the mage and holds him as darkMage; the dialog's end reaches
		// the battle through it.
		mageDialog.triggerActivateDarkMage = Make.Obj("Dark Mage Activator", mage.transform).AddComponent<activateDarkmage>();
		mageDialog.triggerActivateDarkMage.darkMage = mage;
		// A 6 by 2 by 2 trigger 10 units before the mage starts the dialog through showDialog.
		GameObject mageTrigger = Make.Obj("Dark Mage Trigger", null, new Vector3(-60, 1, 65));
		Make.Box(mageTrigger, new Vector3(6, 2, 2), true);
		mageTrigger.AddComponent<showDialog>().dialogManagerScript = mageDialog;

		// The dark knight: his trigger plays the cutscene, whose dialog's end starts the battle
		DarkKnightAI knight = Enemy<DarkKnightAI>("Dark Knight", null, new Vector3(60, 0, 75), 200, 100);
		knight.enabled = false;
		knight.isBoss = true;
		knight.bossMusic = 6;
		GameObject throneFire = Make.Obj("Dark Knight Throne Fire", null, new Vector3(60, 1, 80));
		throneFire.AddComponent<ParticleEmitter>();
		// The throne fire starts inactive; the trigger lists it in meshesToShow.
		throneFire.SetActive(false);
		// The trigger is the knight's child, 13 units toward -z at z 62.
		GameObject kTrigger = Trigger("Dark Knight Trigger", knight.transform, new Vector3(60, 1.5f, 62), new Vector3(8, 3, 3));
		triggerActivateDarkKnight tk = kTrigger.AddComponent<triggerActivateDarkKnight>();
		tk.enemyScript = knight;
		tk.meshesToShow = new[] { throneFire };
		GameObject knightPortrait = Portrait("Dark Knight Portrait");
		DialogManager knightDialog = Dialog("Dark Knight Dialog", 1, storyPanels, storyText,
			new[] { knightPortrait, heroPortrait, knightPortrait },
			new[] { "Dark knight: Nobody passes through my hall, wizard.", "Hero: Then I will break it down, stone by stone.",
				"Dark knight: Brave words... Let us see your staff!" },
			new[] { "Caballero oscuro: Nadie cruza mi salón, mago.", "Héroe: Entonces lo derribaré, piedra a piedra.",
				"Caballero oscuro: Valientes palabras... ¡Veamos tu bastón!" });
		knightDialog.triggerDarkKnight = tk;
		CutScene knightScene = Make.Obj("Dark Knight CutScene").AddComponent<CutScene>();
		knightScene.dialogManager = knightDialog;
		tk.cutSceneScript = knightScene;

		// The two bells wake the boss (the kimera, with its bat circling it)
		EnemyAI kimera = Enemy<EnemyAI>("Kimera", null, new Vector3(90, 0, 75), 250, 150);
		kimera.isBoss = true;
		kimera.bossMusic = 8;
		// The bat starts 4 to the side and 4 up and circles the kimera.
		GameObject bat = Make.Obj("Kimera Bat", null, new Vector3(94, 4, 75));
		Mesh(bat, "bat");
		bat.AddComponent<rotateAroundKimera>().target = kimera.transform;
		if (level == 4)	// the bells stand in one level
		{
			// The bells stand 20 before the kimera at z 55, at x 85 and 95. On levels 5 to 8 the
			// kimera has no bells.
			Bell("Bell Right", new Vector3(85, 1.5f, 55), TouchBell.typeBells.bellRightSide, kimera);
			Bell("Bell Left", new Vector3(95, 1.5f, 55), TouchBell.typeBells.bellLeftSide, kimera);
		}

		// NPCs and scenery, far right
		GameObject guard = Make.Obj("Guard", null, new Vector3(120, 0, 10));
		// A solid 0.5 sphere raised 1 to body height. The kinematic body without gravity lets the
		// path script move the guard without physics pulling it.
		Make.Sphere(guard, 0.5f, false).center = new Vector3(0, 1, 0);
		Rigidbody guardBody = guard.AddComponent<Rigidbody>();
		guardBody.useGravity = false;
		guardBody.isKinematic = true;
		Make.Clips(guard, "walk");
		Mesh(guard, "guard");
		PathManager path = Make.Obj("Guard Path", null, new Vector3(120, 0, 20)).AddComponent<PathManager>();
		path.waypoints = new Transform[4];
		// The four corners of a 10 by 10 square, walked in order (120, 20), (130, 20), (130, 30),
		// (120, 30).
		Vector3[] wp = { new Vector3(120, 0, 20), new Vector3(130, 0, 20), new Vector3(130, 0, 30), new Vector3(120, 0, 30) };
		for (int i = 0; i < 4; i++) path.waypoints[i] = Make.Obj("Guard Waypoint " + (i + 1), path.transform, wp[i]).transform;
		guard.AddComponent<GuardNPC>().pathContainer = path;

		GameObject crusader = Make.Obj("Crusader", null, new Vector3(110, 0, 40));
		crusader.AddComponent<NavMeshAgent>().enabled = false;
		Animation crusaderAnim = crusader.AddComponent<Animation>();
		// Both clips loop: the run toward the post and the combat-ready stance once he is there.
		EngineHost.AddClip(crusaderAnim, "GENRun", 1f, WrapMode.Loop);
		EngineHost.AddClip(crusaderAnim, "SwordCombatReady", 1f, WrapMode.Loop);	// his stance at the post
		Mesh(crusader, "crusader");
		MoveCrusader mc = crusader.AddComponent<MoveCrusader>();
		mc.finalPosition = Make.Obj("Crusader Post", null, new Vector3(110, 0, 50)).transform;
		// MoveCrusader stays disabled until touching the crusader calls startMoving; his post is
		// 10 units ahead at z 50.
		mc.enabled = false;
		Touchable(crusader, mc, "startMoving");

		GameObject woman = Make.Obj("Village Woman", null, new Vector3(115, 0, 60));
		Rigidbody womanBody = woman.AddComponent<Rigidbody>();
		womanBody.useGravity = false;
		womanBody.isKinematic = true;
		Animation womanAnim = Make.Clips(woman, "idle1");
		// Setting the default clip to idle1 makes it the clip the Animation plays by default.
		womanAnim.clip = womanAnim["idle1"].clip;
		woman.AddComponent<NPCFemale>();
		// The visible body is a child, so optimizeNPC works on the mesh while NPCFemale stays on
		// the root.
		GameObject womanMesh = Make.Obj("Village Woman Body", woman.transform, new Vector3(115, 0, 60));
		Mesh(womanMesh, "village woman");
		womanMesh.AddComponent<optimizeNPC>();

		GameObject torch = Make.Obj("Torch Fire", null, new Vector3(105, 2, 70));
		torch.AddComponent<ParticleEmitter>();
		torch.AddComponent<ParticleRenderer>();
		torch.AddComponent<particlesVisibility>();

		GameObject mill = Make.Obj("Mill", null, new Vector3(125, 0, 80));
		Mesh(mill, "mill");
		// The rotor sits 6 up and 1 toward -z from the mill, which passes it to rotateMill.
		GameObject rotor = Make.Obj("Mill Rotor", mill.transform, new Vector3(125, 6, 79));
		Mesh(rotor, "mill rotor");
		mill.AddComponent<rotateMill>().rotor = rotor.transform;

		// Floats 3 above the crusader at (110, 0, 40), marking him.
		GameObject icon = Make.Obj("Quest Icon", null, new Vector3(110, 3, 40));
		Mesh(icon, "quest icon");
		icon.AddComponent<rotateIconQuest>();

		// The way on: a portal to the next level, or on the last level the crystals and the exit
		if (level < 8)
		{
			Gps(Portal("Portal Next Level", new Vector3(5, 1.5f, 90), level + 1).transform);	// off x 0: GPSMinimap retargets only when x and z both differ
		}
		else
		{
			// The exit portal is handed to endGame.
			portalTeleport exit = Portal("Exit Portal", new Vector3(0, 1.5f, 100), 1);
			endGame end = Make.Obj("End Game").AddComponent<endGame>();
			end.exitPortal = exit;
			GameObject crystals = Make.Obj("Crystals", null, new Vector3(0, 1, 85));
			RotateCrystals rc = crystals.AddComponent<RotateCrystals>();
			rc.mesh = new MeshRenderer[2];
			rc.emiter = new ParticleSystem[2];
			// Two crystals at x -1 and 1 (i = 0 and 1), hidden with their glow off, until the
			// altar's touch calls activate.
			for (int i = 0; i < 2; i++)
			{
				GameObject c = Make.Obj("Crystal " + (i + 1), crystals.transform, new Vector3(-1 + 2 * i, 1, 85));
				rc.mesh[i] = Mesh(c, "crystal");
				rc.mesh[i].enabled = false;
				GameObject glow = Make.Obj("Crystal Glow " + (i + 1), c.transform, new Vector3(-1 + 2 * i, 1, 85));
				rc.emiter[i] = glow.AddComponent<ParticleSystem>();
				rc.emiter[i].enableEmission = false;
				glow.AddComponent<ParticleRenderer>().enabled = false;
			}
			rc.endGameScript = end;
			// The crystals' destination is 4 up at z 95, 5 short of the exit portal.
			rc.destinationPoint = Make.Obj("Crystals Destination", null, new Vector3(0, 4, 95)).transform;
			GameObject altar8 = Make.Obj("Crystal Altar", null, new Vector3(4, 1, 80));
			Mesh(altar8, "crystal altar");
			Touchable(altar8, rc, "activate");
			// On level 8 the GPS leads to the altar rather than the portal.
			Gps(altar8.transform);
		}
	}

	/// <summary>
	/// The texture name comes from the enum value: health gives "health potion".
	/// </summary>
	static void PotionAt(GameObject go, Potion.typePotion type, float value)
	{
		// A 0.8 trigger sphere the player walks into.
		Make.Sphere(go, 0.8f, true);
		Mesh(go, type + " potion");
		Potion p = go.AddComponent<Potion>();
		p.PotionType = type;
		p.valuePotion = value;
		p.SFXClip = Make.Clip("drink potion");
		// The glow is a separate root object at the potion's position, not a child of the potion.
		p.glowParticles = Make.Obj(go.name + " Glow", null, go.transform.position).AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// A 2 by 3 by 2 trigger whose touch rings and counts toward waking boss.
	/// </summary>
	static void Bell(string name, Vector3 pos, TouchBell.typeBells type, EnemyAI boss)
	{
		GameObject bell = Trigger(name, null, pos, new Vector3(2, 3, 2));
		Mesh(bell, "bell");
		TouchBell t = bell.AddComponent<TouchBell>();
		// The animation and the sound both use the "church bell" clip name.
		t.bellAnim = Make.Clips(bell, "church bell");
		t.SFXBells = Make.Clip("church bell");
		t.typeBell = type;
		t.activateBoss = boss;
	}

	// A dialog character: shown (with its animation) while its line is on screen.
	static GameObject Portrait(string name)
	{
		// Parked 40 up and inactive until its line is shown; the texture is the lower-cased name.
		GameObject p = Make.Obj(name, null, new Vector3(0, 40, 0));
		Make.Clips(p, "talk");
		Mesh(p, name.ToLower());
		p.SetActive(false);
		return p;
	}

	/// <summary>
	/// position becomes dialogNumber. eng, spa and characters are parallel arrays, one entry per
	/// line.
	/// </summary>
	static DialogManager Dialog(string name, int position, UIPanelManager panels, SpriteText text, GameObject[] characters, string[] eng, string[] spa)
	{
		DialogManager d = Make.Obj(name).AddComponent<DialogManager>();
		d.dialogNumber = position;
		// Typing speed 0.05 and timeout 20 are the same for every story dialog.
		d.typingSpeed = 0.05f;
		d.timeout = 20;
		d.dialogPanelManager = panels;
		d.dialogSpriteText = text;
		d.dialogCharacters = characters;
		d.dialogTextEng = eng;
		d.dialogTextSpa = spa;
		return d;
	}

	// The dark mage's bolt: a spell from the "Spells" pool that may hurt the player.
	static Transform DarkBolt()
	{
		return Make.Prefab("Dark Bolt", g => {
			// Tag "Fireball" and layer 13 (spells) mark the bolt as a spell.
			g.tag = "Fireball";
			g.layer = 13;
			Make.Sphere(g, 0.4f, false);
			// A solid 0.4 sphere with a gravity-free body, so the bolt flies straight.
			g.AddComponent<Rigidbody>().useGravity = false;
			MagicCollisions m = g.AddComponent<MagicCollisions>();
			m.explosionType = MagicCollisions.Explosions.Normal;
			m.duration = 3f;
			// Explodes with the Normal type after 3 (duration) and deals 15 to the player.
			m.damageToPlayer = 15f;
			// An empty array, not null, so there is no extra explosion list to pick from.
			m.prefabExplosion = new ParticleEmitter[0];
			m.normalExplosionEffect = Make.Prefab("Dark Bolt Explosion", x => x.AddComponent<ParticleEmitter>());
			m.SFXHit = Make.Clip("dark bolt hit");
		});
	}
}
