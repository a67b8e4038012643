// Stands in for the Unity scene: it makes the scene's objects (the Main Camera and the GameManager)
// and fills every inspector field the game's code reads, as the Unity editor would have.
// The art and sounds are blank placeholders that carry only the names the code looks up (and, for
// the few sprites whose size the code reads, that size). Prefabs are kept out of the scene
// (isPrefab), so only their clones take part in the game.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static class Scene
{
	// Sprite size when the code does not read it.
	const int PLAIN_SIZE = 64;

	// Sprite names in the order Platform_Load_Textures looks them up (GameManager_Sprites.cs).
	// The loops there add more names; see SpriteNames().
	static readonly string[] fixedSpriteNames =
	{
		"UI_Objectives_Bar",
		"Frame_Back", "Frame_Back2",
		"Frame_Corner_TL", "Frame_Corner_TR", "Frame_Corner_BL", "Frame_Corner_BR",
		"Frame_Border_V", "Frame_Border_H",
		"pointer_0", "pointer_1",
		"Gear_Golden",
		"UI_MainMenu_Window",
		"UI_Sound_On_Outline", "UI_Sound_Off_Outline", "UI_Music_On_Outline", "UI_Music_Off_Outline", "UI_Exit_Outline",
		"MessageBox_Username",
		"Map_Star_Outline",
		// Looked up by name, then replaced by the controller button images (GameManager_Sprites.cs).
		"UI_Button_Controller_X_Ouya", "UI_Button_Controller_O_Ouya", "UI_Button_Controller_Square_Ouya",
		"UI_Button_Controller_Triangle_Ouya", "UI_Button_Controller_System_Ouya",
		"Button_Frame_MainMenu",
		"Text_Toylicious", "Text_Points_70", "Text_Points_140", "Text_Points_280", "Text_Points_560", "Text_Points_1200",
		"UnlockEffect",
		"board_frame",
		"Main_Screen_H", "Main_Screen_V",
		"UI_Layout_H", "UI_Layout_V",
		"UI_HelpBox",
		"UI_Tray_H", "UI_Tray_V", "UI_Music_On", "UI_Music_Off", "UI_Sound_On", "UI_Sound_Off",
		"UI_Help",
		"UI_Exit",
		"Slider_Bar", "Slider_Button",
		"UI_Conveyor_V", "UI_Paint_Bar",
		"PU_Lvl_5",
		"Map_BackToMenu",
		"Arrow_Left",
		"BoardSpace_Barricade0", "BoardSpace_Barricade1",
		"BoardSpace_Tape0", "BoardSpace_Tape1",
		"Convery_Belt_Top",
		"Box_Template_TL", "Box_Template_Spacer_L", "Box_Template_BL", "Box_Template_Spacer_B",
		"Box_Template_Spacer_T", "Box_Template_TR", "Box_Template_Spacer_R", "Box_Template_BR",
		"Box_Template_Back", "Box_Template_Button_X",
		// Named by the level files' Board, BackgroundH and BackgroundV lines (GameManager_Platform.cs).
		"BoardSpace", "Background_H", "Background_V",
	};

	// Languages: textLineSpacing and textLineStartY have two entries (GameManager_Globals.cs),
	// and two UI_Options_Language_ sprites are loaded (GameManager_Sprites.cs).
	const int NUM_LANGUAGES = 2;

	// animations[i].numFrames for i = 0..4 (GameManager_Start.cs, "init animation lookups").
	static readonly int[] animationFrames = { 7, 6, 8, 8, 7 };

	// toys[i].numPieces for i = 0..24 (GameManager_Start.cs, the toy table).
	static readonly int[] toyPieces = { 3, 4, 3, 2, 3, 2, 3, 2, 3, 2, 2, 3, 3, 4, 2, 2, 4, 3, 2, 3, 3, 3, 3, 2, 4 };

	// Sizes the code reads from the art; every other sprite is PLAIN_SIZE square.
	// Tape: half its width places the tape within its board square (GameManager_Sprites.cs,
	// GameManager_Render.cs), so it is one square, ITEM_SPACING = 118.
	// Conveyor belt top: its width is the belt's wrap length, 552 before loading (GameManager_Globals.cs).
	static readonly Dictionary<string, int[]> spriteSizes = new Dictionary<string, int[]>
	{
		{ "BoardSpace_Tape0", new[] { 118, 118 } },
		{ "BoardSpace_Tape1", new[] { 118, 118 } },
		{ "Convery_Belt_Top", new[] { 552, PLAIN_SIZE } },
	};

	// Every name passed to Get_Sound_Index, in the order of the sounds[] table in Start
	// (GameManager_Start.cs: sounds[0] to sounds[20]).
	static readonly string[] soundNames =
	{
		"CrateBreak",
		"BoxStop1", "BoxStop2", "BoxStop3", "BoxStop4", "BoxStop5",
		"PowerUp1V1", "PowerUp1V2",
		"PowerUp2V1", "PowerUp2V2",
		"ButtonPress",
		"Swipe",
		"PaintBrush",
		"Toy_RaceCar", "Toy_TeddyBear", "Toy_Airplane", "Toy_Boat", "Toy_Caboose", "Toy_Dinosaur", "Toy_Doll",
		"Toy_Drum", "Toy_DumpTruck", "Toy_Kite", "Toy_FireTruck", "Toy_Helicopter", "Toy_JackInTheBox",
		"Toy_Locomotive", "Toy_PirateShip", "Toy_RingToss", "Toy_Robot", "Toy_RocketShip", "Toy_SpaceShip",
		"Toy_Tank", "Toy_Top", "Toy_TrainCar", "Toy_Tricycle", "Toy_Wrecker", "Toy_Xylophone",
		"Options_SlideOut",
		"Tool_Crane",
		"Toy_Dropped",
		"Particle1", "Particle2", "Particle3", "ParticleFire", "ParticleIce",
		"Toylicious",
		"Blazing2", "Booyah2", "Cosmic2", "Dynamite", "Electric2", "Impressive2", "Supernova",
		"BoardShake",
		"Toy_Boxed",
		"Conveyor",
		"LineBreak", "TapeBreak", "BarricadeBreak", "PalletBreak",
		"Message_Box_Close", "PowerUp", "MenuClick", "PlayerSelect",
		"Error",
		"MapNav1", "MapNav2",
	};

	// gameMusic[curMusicTrack]: tracks 0-3 are chosen by gameLevel % 4 (GameManager_Platform.cs),
	// track 4 by the main menu (GameManager.12.cs:99).
	static readonly string[] musicNames = { "Music_Level_0", "Music_Level_1", "Music_Level_2", "Music_Level_3", "Music_Main_Menu" };

	// gameParticles[id], named after the PARTICLE_ constants (GameManager.cs:91-104).
	static readonly string[] particleNames =
	{
		"Particle_Smoke",                  // 0: made active by the main menu, runs until Platform_Clear_Particles
		"Particle_Explosion_Box",          // 1
		"Particle_Line_Break",             // 2: Platform_Play_Line_Particle
		"Particle_Attack_Red_Fireball",    // 3: Platform_Play_Player_Attack_Particle
		"Particle_Frozen",                 // 4: switched off by the game (Platform_Clear_Frozen_Particle)
		"Particle_Frozen_Break",           // 5
		"Particle_Attack_Blue_Fireball",   // 6
		"Particle_Attack_Frost_Meteor",    // 7
		"Particle_Attack_Green_Fireball",  // 8
		"Particle_Explosion_Pallet",       // 9
		"Particle_Attack_Purple_Fireball", // 10
		"Particle_Explosion_Tape",         // 11
		"Particle_Explosion_Barricade",    // 12
		"Particle_Explosion_Tool",         // 13
	};

	// Particles whose root carries an EffectSettings: the line particle (GameManager_Platform.cs)
	// and the attack particles (GameManager_Shared.cs:24,69-104).
	static readonly byte[] effectParticles = { 2, 3, 6, 7, 8, 10 };

	// Particles that must switch themselves off when done: the game activates them
	// (Platform_Play_Explosion_Particle, _Line_Particle, _Player_Attack_Particle) and never
	// deactivates them until a screen change. Smoke (0) keeps running and the frozen
	// particle (4) is switched off by the game, so they have none.
	static readonly byte[] selfDeactivatingParticles = { 1, 2, 3, 5, 6, 7, 8, 9, 10, 11, 12, 13 };

	// Attack particles must stay active until their attackTimer runs out (Platform_Process_Particles
	// only acts on active ones): at most about 0.8 s (distance / (974 * 4 * boardScale)).
	static readonly byte[] attackParticles = { 3, 6, 7, 8, 10 };
	const float ATTACK_PARTICLE_DURATION = 2f;
	const float PARTICLE_DURATION = 1f;

	public static GameManager Build()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>();

		GameObject managerObject = new GameObject("GameManager");
		GameManager game = managerObject.AddComponent<GameManager>();

		List<Sprite> sprites = new List<Sprite>();
		foreach (string name in SpriteNames())
		{
			int[] size;
			if (!spriteSizes.TryGetValue(name, out size))
			{
				size = new[] { PLAIN_SIZE, PLAIN_SIZE };
			}
			sprites.Add(PlaceholderSprite(name, size[0], size[1]));
		}
		game._GameObjects = sprites.ToArray();

		// Large enough for the 136x136 crop at (24,24) (GameManager_Sprites.cs).
		game._mRazerBackButton = new Texture2D(184, 184);
		game._mRazerBackButton.name = "Razer_Back_Button";

		// Cloned into the sprite pool; the game hides each clone itself (GameManager_Sprites.cs).
		GameObject spritePrefab = Prefab("Sprite");
		spritePrefab.AddComponent<SpriteRenderer>();
		game._PrefabSprite = spritePrefab;

		// Indexed by currentLanguage (GameManager_OUYA_Graphics.cs:616).
		game.textMeshPrefab = new GameObject[NUM_LANGUAGES];
		for (int i = 0; i < NUM_LANGUAGES; i++)
		{
			game.textMeshPrefab[i] = Prefab("TextMesh_Language_" + i);
			game.textMeshPrefab[i].AddComponent<TextMeshPro>();
		}

		// Kept active: Platform_Create_Particle reads the ParticleSystem of the fresh clone
		// (GameManager_Platform.cs), which Unity finds only on active objects, and then hides it itself.
		game.gameParticles = new GameObject[particleNames.Length];
		for (byte id = 0; id < particleNames.Length; id++)
		{
			GameObject particle = Prefab(particleNames[id]);
			if (Contains(effectParticles, id))
			{
				particle.AddComponent<EffectSettings>();
			}
			if (Contains(selfDeactivatingParticles, id))
			{
				particle.AddComponent<DeactivateScript>();
			}
			GameObject system = new GameObject("Particles");
			system.transform.SetParent(particle.transform);
			ParticleSystem ps = system.AddComponent<ParticleSystem>();
			ps.duration = Contains(attackParticles, id) ? ATTACK_PARTICLE_DURATION : PARTICLE_DURATION;
			game.gameParticles[id] = particle;
		}

		// Cloned MAX_NUM_ENERGY_BARS times each (GameManager_Sprites.cs).
		game.energyBarAnchor = Prefab("EnergyBarAnchor");
		game.energyBarPrefab = Prefab("EnergyBar");
		game.energyBarPrefab.AddComponent<EnergyBar>();

		game.gameSounds = Clips(soundNames);
		game.gameMusic = Clips(musicNames);

		game._AudioSource = Source(managerObject, "Sounds", false);
		game.musicAudioSource = Source(managerObject, "Music", false);
		// Sized by their field initialisers: NUM_CONTINUAL_SOUNDS (1) and MAX_PLAYERS (2).
		// They play until Stop_Continual_Sound, so they loop.
		for (int i = 0; i < game.continualSound.Length; i++)
		{
			game.continualSound[i] = Source(managerObject, "ContinualSound" + i, true);
		}
		for (int i = 0; i < game.playersContinualSound.Length; i++)
		{
			game.playersContinualSound[i] = Source(managerObject, "PlayerContinualSound" + i, true);
		}

		return game;
	}

	// Every name Platform_Load_Textures looks up, loops included.
	static List<string> SpriteNames()
	{
		List<string> names = new List<string>();
		for (int i = 0; i < NUM_LANGUAGES; i++)
		{
			names.Add("UI_Options_Language_" + i);
		}
		names.AddRange(fixedSpriteNames);
		// Loaded for the current language only; either language may be current.
		for (int i = 0; i < NUM_LANGUAGES; i++)
		{
			names.Add("Text_Language_Earned_Moves_" + i);
			names.Add("Text_Language_Earned_Time_" + i);
		}
		for (int i = 0; i < 4; i++)
		{
			names.Add("Map" + i);
		}
		for (int i = 0; i < 55; i++)
		{
			names.Add("Map_Level_" + i);
		}
		for (int i = 0; i < animationFrames.Length; i++)
		{
			for (int k = 0; k < animationFrames[i]; k++)
			{
				names.Add("Animation_" + i + "_" + k);
			}
		}
		for (int i = 0; i < 3; i++)
		{
			names.Add("Help_Screen_" + i);
		}
		for (int i = 0; i < 3; i++)
		{
			names.Add("Tool_" + i);
		}
		for (int j = 1; j <= 6; j++)
		{
			names.Add("box_" + j);
			names.Add("PU_Col_" + j);
			names.Add("PU_Row_" + j);
			names.Add("Pallet_" + j);
		}
		for (int i = 0; i < toyPieces.Length; i++)
		{
			for (int j = 0; j < toyPieces[i]; j++)
			{
				names.Add("Toy" + i + "Part" + j);
			}
		}
		return names;
	}

	// A blank sprite covering a whole texture of the given size, pivot at the top-left corner and
	// one pixel per unit: the game places sprites by their top-left corner on a 1920x1080 layout.
	static Sprite PlaceholderSprite(string name, int width, int height)
	{
		Texture2D texture = new Texture2D(width, height);
		texture.name = name;
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0, 1), 1f);
		sprite.name = name;
		return sprite;
	}

	// An object kept out of the scene, for Instantiate to copy.
	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.isPrefab = true;
		return prefab;
	}

	static AudioClip[] Clips(string[] names)
	{
		AudioClip[] clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			clips[i] = new AudioClip { name = names[i] };
		}
		return clips;
	}

	// An AudioSource on its own object under the GameManager.
	static AudioSource Source(GameObject parent, string name, bool loop)
	{
		GameObject holder = new GameObject(name);
		holder.transform.SetParent(parent.transform);
		AudioSource source = holder.AddComponent<AudioSource>();
		source.loop = loop;
		return source;
	}

	static bool Contains(byte[] ids, byte id)
	{
		return System.Array.IndexOf(ids, id) >= 0;
	}
}
