/*
 * Plays levels with one player by setting up through Play, editing board items in place with Set,
 * and moving crates with Swap. The checks read the returned screen text and GameManager's score,
 * moves and board fields. The tests rely on the fixed starting boards, for example level 0
 * beginning with a box_5 crate at (0,0). Edits made between Run calls take effect on the next
 * frame the host runs.
 */
using System.Linq;
using Xunit;

// Playing a level with one player through the host, controller 1 and the mouse. Crate (x, y) is
// drawn at (791 + 118x, -960 + 118y) and the frame on it at (850 + 118x, -1019 + 118y); row 0 is
// the bottom row. The tutorial is switched off unless a test says otherwise.
public class PlayTests : GameTest
{
	/// <summary>
	/// Uses single frames, which is enough for the frame to move one cell.
	/// </summary>
	static string[] Tap(string button)
	{
		return new[] { "press 1 " + button, "frames 1", "release 1 " + button, "frames 1" };
	}

	/// <summary>
	/// The sprite number is the value plus one. For example, Crate(3, 0, v) gives x 791 + 3 × 118 =
	/// 1145 and y -960.
	/// </summary>
	static string Crate(int x, int y, int value)
	{
		return "sprite box_" + (value + 1) + " at " + (791 + 118 * x) + "," + (-960 + 118 * y);
	}

	static int Crates(string screen)
	{
		// A full 9 by 9 board gives 81 crate lines.
		return screen.Split('\n').Count(line => line.StartsWith("sprite box_"));
	}

	static GameManager.board_item Item(int x, int y)
	{
		// The board space holds only an index into the player's item array.
		return GameManager.players[0].items[GameManager.players[0].boardSpaces[x, y].curItem];
	}

	/// <summary>
	/// Each field is written through the array index, so the stored item changes. Toy parts get
	/// collisionMask 0 and everything else gets 1.
	/// </summary>
	static void Set(int x, int y, byte value, byte type = GameManager.ITEM_TYPE_BOX, int toy = 0, ushort mask = 0)
	{
		byte item = GameManager.players[0].boardSpaces[x, y].curItem;
		GameManager.players[0].items[item].value = value;
		GameManager.players[0].items[item].type = type;
		GameManager.players[0].items[item].toyID = toy;
		GameManager.players[0].items[item].mask = mask;
		GameManager.players[0].items[item].collisionMask = (ushort)(type == GameManager.ITEM_TYPE_TOY_PART ? 0 : 1);
	}

	/// <summary>Main menu Play, then level 0 from the map, or the given level as the map's A does; closes the objective box.</summary>
	string Play(int level = 0)
	{
		// Turns the tutorial off after StartGame, before any level opens.
		StartGame();
		GameManager.showTutorial = false;
		Run(Tap("A").Append("frames 10").ToArray());
		if (level > 0)
		{
			GameManager.gameLevel = (byte)level;
			// For a later level, the round starts directly with gameLevel set, so the level does
			// not need to be unlocked on the map.
			host.game.Game_Start_New_Round();
		}
		else
			Run(Tap("A"));
		// The last tap closes the objective box, and the returned text shows the board that
		// follows.
		Run("frames 30");
		return Run(Tap("A").Append("frames 30").ToArray());
	}

	/// <summary>Moves the frame to (x, y) with the d-pad, holds A and taps the direction, then lets the board settle.</summary>
	string Swap(int x, int y, string direction)
	{
		// Each axis takes at most 9 taps, the board's width. For example, from (0,0) to (3,0)
		// takes three RIGHT taps.
		for (int i = 0; i < 9 && GameManager.frameX[0] != x; i++)
			Run(Tap(GameManager.frameX[0] < x ? "RIGHT" : "LEFT"));
		for (int i = 0; i < 9 && GameManager.frameY[0] != y; i++)
			Run(Tap(GameManager.frameY[0] < y ? "UP" : "DOWN"));
		// A is held while the direction is tapped, which makes it a swap and not a frame move. The
		// 14 frames after the release let the swap and any clear play out.
		Run("press 1 A", "frames 1");
		Run(Tap(direction));
		return Run("release 1 A", "frames 14");
	}

	[Fact]
	public void A_level_shows_a_full_board_the_score_the_moves_or_time_left_and_the_goal()
	{
		string screen = Play();

		Assert.Equal(81, Crates(screen));
		// Checks the fixed opening board: box_5 at 791,-960 for (0,0) and box_2 at 1735,-16 for
		// (8,8).
		Assert.Contains(Crate(0, 0, 4), screen);
		Assert.Contains(Crate(8, 8, 1), screen);
		Assert.Contains("sprite board_frame at 850,-1019", screen);
		Assert.Contains("text \"Score\"", screen);
		// Level 0 counts moves, starting at 15 with a goal of 1500. Level 2 shows a timer instead.
		Assert.Contains("text \"Moves: 15\"", screen);
		Assert.Contains("text \"Goal: 1500\"", screen);

		screen = Play(2);
		Assert.Contains("text \"Time\"", screen);
		Assert.Contains("text \":\"", screen);
		Assert.Contains("text \"Goal: 1500\"", screen);
	}

	[Fact]
	public void The_dpad_moves_the_frame_and_a_swap_into_a_line_scores_and_refills_the_board()
	{
		Play();
		// Three RIGHT taps move the frame to 850 + 3 × 118 = 1204.
		Assert.Contains("sprite board_frame at 1204,-1019", Run(Tap("RIGHT").Concat(Tap("RIGHT")).Concat(Tap("RIGHT")).ToArray()));

		string screen = Swap(3, 0, "UP");

		// Swapping (3,0) up makes a line of three on the level 0 board. It scores 3 × 70 = 210,
		// with three 70-point texts, and uses a move (15 to 14).
		Assert.Equal(210, GameManager.playerScoreSP[0]);
		Assert.Contains("text \"Moves: 14\"", screen);
		Assert.Equal(3, screen.Split('\n').Count(line => line.StartsWith("sprite Text_Points_70")));
		Assert.Contains("sound CrateBreak", screen);
		Assert.Equal(3, host.game.particlePool.Count(p => p.id == 1 && p.gameObject.activeSelf));
		// The points text fades in from nothing over its first 0.1 s.
		Assert.Contains("sprite Text_Points_70 at 894,-935 alpha 0\n", screen);
		// Three frames later the text has risen from -935 to -930.8 and is half faded in.
		Assert.Contains("sprite Text_Points_70 at 894,-930.8 alpha 0.5\n", Run("frames 3"));
		// After 60 frames the cleared cells are refilled and nothing on the board is moving.
		screen = Run("frames 60");
		Assert.Equal(81, Crates(screen));
		Assert.Equal(0, GameManager.players[0].boardInMotion);
	}

	[Fact]
	public void A_swap_that_makes_no_line_is_sent_back_and_costs_no_move()
	{
		Play();
		// Crates 4 and 1 at (0,0) and (1,0) make no line, so they return to their places.
		Swap(0, 0, "RIGHT");
		string screen = Run("frames 30");

		Assert.Contains(Crate(0, 0, 4), screen);
		Assert.Contains(Crate(1, 0, 1), screen);
		Assert.Contains("text \"Moves: 15\"", screen);
		Assert.Equal(0, GameManager.playerScoreSP[0]);
	}

	[Fact]
	public void A_mouse_press_on_a_crate_and_release_on_its_neighbour_swaps_them()
	{
		Play();
		// 1206 68 is on crate (3,0), and 186 is one crate height (118) higher, on (3,1). This is
		// the same swap as the d-pad test, so it also scores 210.
		Run("mouse 1206 68", "mousedown 0", "frames 1", "mouse 1206 186", "frames 1");
		string screen = Run("mouseup 0", "frames 16");

		Assert.Equal(210, GameManager.playerScoreSP[0]);
		Assert.Contains("text \"Moves: 14\"", screen);
	}

	[Fact]
	public void Four_in_a_line_make_a_column_power_up_that_clears_its_column_and_five_a_level_5_one()
	{
		Play();
		// The goal is raised so the level cannot end partway through the test.
		GameManager.pointsToClearLevel = 100000;
		// Making (4,0) a 1 turns the swap's line into four, which leaves a column power-up at
		// (3,0), drawn at 1145,-960.
		Set(4, 0, 1);
		string screen = Swap(3, 0, "UP");
		Assert.Contains("sprite PU_Col_2 at 1145,-960", screen);

		Run("frames 60");
		// These edits set up a second line that takes in the power-up, which fires it (LineBreak
		// and at least two id 2 particles).
		Set(1, 0, 1);
		Set(2, 1, 1);
		screen = Swap(2, 0, "UP");
		Assert.Contains("sound LineBreak", screen);
		Assert.True(host.game.particlePool.Count(p => p.id == 2 && p.gameObject.activeSelf) >= 2);
		Run("frames 240");
		// After 240 frames every space holds a real item index again, so the cleared column was
		// refilled.
		Assert.All(GameManager.players[0].boardSpaces.Cast<GameManager.board_space>(), space => Assert.True(space.curItem < GameManager.numBoardItems));

		// A fresh level with (4,0) and (5,0) also set makes five in a line and a level 5 power-up.
		Play();
		Set(4, 0, 1);
		Set(5, 0, 1);
		Assert.Contains("sprite PU_Lvl_5 at 1145,-960", Swap(3, 0, "UP"));
	}

	[Fact]
	public void Two_parts_of_a_toy_combine_and_the_finished_toy_leaves_onto_the_conveyor_belt()
	{
		// Level 1 is a toy level with 30 moves. The two parts of toy 3 have masks 1 and 2.
		Play(1);
		Set(3, 1, 0, GameManager.ITEM_TYPE_TOY_PART, 3, 1);
		Set(4, 1, 1, GameManager.ITEM_TYPE_TOY_PART, 3, 2);
		string screen = Swap(3, 1, "RIGHT");
		// The swap joins the parts at (4,1) with mask 1 | 2 = 3, which counts as a move (30 to
		// 29).
		Assert.Equal(3, Item(4, 1).mask);
		Assert.Contains("sound Toy_Boat", screen);
		Assert.Contains("text \"Moves: 29\"", screen);

		// A line in the bottom row under the toy lets it fall to the exit.
		Run("frames 60");
		// Three 5s: swapping (6,0) up brings the 5 from (6,1) down, which completes (4,0), (5,0)
		// and (6,0) under the toy.
		Set(4, 0, 5);
		Set(5, 0, 5);
		Set(6, 1, 5);
		Swap(6, 0, "UP");
		screen = Run("frames 20");
		// The toy counts as made, and continualSound[0] plays while it rides the belt. It stops
		// when the boxed sound plays.
		Assert.Equal(1, GameManager.players[0].levelToysMade[0]);
		Assert.Contains("sprite Toy3Part0", screen);
		Assert.Contains("sound Toy_Dropped", screen);
		Assert.True(host.game.continualSound[0].isPlaying);
		Assert.Contains("sound Toy_Boxed", Run("frames 120"));
		Assert.False(host.game.continualSound[0].isPlaying);
	}

	[Fact]
	public void The_hint_box_shows_when_the_level_asks_and_a_board_without_moves_is_reshuffled()
	{
		StartGame();
		GameManager.showTutorial = false;
		Run(Tap("A").Append("frames 10").Concat(Tap("A")).Append("frames 30").ToArray());
		// Set before the objective box closes, so hint 1 appears in its place.
		GameManager.hintToShow = 1;
		string screen = Run(Tap("A").Append("frames 30").ToArray());
		Assert.Contains("text \"The shuffle tool mixes up every part on your board.\"", screen);
		Run(Tap("A").Append("frames 30").ToArray());

		// Values repeat every three columns, and odd rows use the other three values. For example,
		// row 0 reads 0,1,2,0,1,2... and row 1 reads 3,4,5,3,4,5... This board has no move left.
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				Set(x, y, (byte)(x % 3 + 3 * (y % 2)));
		// The game finds the dead board within two frames and starts reshuffling.
		screen = Run("frames 2");
		Assert.Contains("text \"Reshuffling...\"", screen);
		Assert.Contains("text \"No possible moves remain\"", screen);

		// After 150 frames the reshuffle is done and a move exists again.
		screen = Run("frames 150");
		Assert.DoesNotContain("Reshuffling", screen);
		Assert.True(host.game.Verify_Move_Available(0));
	}

	[Fact]
	public void Menu_opens_the_game_menu_with_sound_and_music_toggles_help_and_quit_to_the_map()
	{
		Play();
		// MENU opens the in-level menu over the board.
		string screen = Run(Tap("MENU"));
		Assert.Contains("text \"Resume Game\"", screen);
		Assert.Contains("text \"End Game\"", screen);

		// This path ends with sound off, and the next DOWN and A turn music off.
		screen = Run(Tap("DOWN").Concat(Tap("A")).Concat(Tap("A")).ToArray());
		Assert.Contains("sprite UI_Sound_Off", screen);
		Assert.False(GameManager.gameSoundEnabled);
		Run(Tap("DOWN").Concat(Tap("A")).ToArray());
		Assert.False(host.game.musicAudioSource.isPlaying);

		// B closes the menu and MENU reopens it. The DOWN and A that follow open Help, and the
		// same sequence later reaches the exit question.
		Run(Tap("B").Append("frames 1").Concat(Tap("MENU")).Concat(Tap("DOWN")).Concat(Tap("A")).ToArray());
		Assert.Contains("sprite Help_Screen_0", Run("frames 2"));
		Run(Tap("B").Append("frames 1").Concat(Tap("MENU")).Concat(Tap("DOWN")).Concat(Tap("A")).ToArray());
		Assert.Contains("text \"Exit Game?\"", Run("frames 2"));
		// A on Exit Game? leaves the level for the map.
		screen = Run(Tap("A").Append("frames 10").ToArray());
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
		Assert.Contains("sprite Map0", screen);
	}

	[Fact]
	public void Music_plays_the_level_track_when_turned_on_in_the_level_and_no_sound_plays_when_off()
	{
		StartGame();
		// Music is turned off before the level, so no track starts with the round.
		host.game.Set_Music_Status(false);
		GameManager.showTutorial = false;
		Run(Tap("A").Append("frames 10").Concat(Tap("A")).Append("frames 30").ToArray());
		Run(Tap("A").Append("frames 30").ToArray());
		Assert.False(host.game.musicAudioSource.isPlaying);

		// Turning music on from the in-level menu plays the level's own track, not the menu track.
		Run(Tap("MENU").Concat(Tap("DOWN")).Concat(Tap("A")).Concat(Tap("DOWN")).Concat(Tap("A")).Concat(Tap("B")).ToArray());
		Assert.True(host.game.musicAudioSource.isPlaying);
		Assert.Equal("Music_Level_0", host.game.musicAudioSource.clip.name);

		// With sound off the same scoring swap still scores 210, but no sound line is written.
		GameManager.gameSoundEnabled = false;
		Assert.DoesNotContain("sound ", Swap(3, 0, "UP"));
		Assert.Equal(210, GameManager.playerScoreSP[0]);
	}

	[Fact]
	public void A_requested_sound_plays_once_within_its_repeat_time()
	{
		Play();
		host.game.Game_Game_Play_Sound(5);
		// Frames(1) runs outside Run, so only the 30 frames after it are searched, and they hold a
		// single Swipe for the two requests.
		host.Frames(1);
		host.game.Game_Game_Play_Sound(5);
		Assert.Single(Run("frames 30").Split('\n'), line => line == "sound Swipe");
		// After the repeat time has passed, a new request plays again.
		host.game.Game_Game_Play_Sound(5);
		Assert.Contains("sound Swipe", Run("frames 1"));
	}
}
