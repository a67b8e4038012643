/*
 * Checks the map screen through the host's text commands and GameManager's static fields such as
 * mapOffset, curButtonMapLevel and purchased. Open_Map saves the unlocked levels before StartGame,
 * so the map built after Play reads them. Click_Level and Get_Map_Button work from each map's
 * button table: a level belongs to a map, and its button index is the level minus that map's
 * firstLevel. The taps and clicks here wait 20 to 30 frames so scrolling and screen changes finish
 * before the next check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The map screen through the host: its buttons, joining, the selection, scrolling, choosing a
// level, the trial limit and the purchase. Mouse points are Unity screen pixels (origin bottom
// left); a map point (x, y) shows on screen at (x, y + mapOffset), the game flipping Y.
public class MapTests : GameTest
{
	/// <summary>
	/// The button is held for two frames. The trailing frames default to 20 so the selection and
	/// scrolling can settle, and callers raise it to 30 where a new screen follows.
	/// </summary>
	static string[] Tap(string button, int controller = 1, int frames = 20)
	{
		return new[] { "press " + controller + " " + button, "frames 2", "release " + controller + " " + button, "frames " + frames };
	}

	/// <summary>
	/// The pointer rests one frame at the spot before the button goes down, and 30 frames follow
	/// the release for the result to appear.
	/// </summary>
	static string[] Click(float x, float y)
	{
		return new[] { "mouse " + x + " " + y, "frames 1", "mousedown 0", "frames 1", "mouseup 0", "frames 30" };
	}

	static string[] Steps(params string[][] steps)
	{
		return steps.SelectMany(s => s).ToArray();
	}

	/// <summary>Clicks the middle of a level's button where the map shows it now.</summary>
	string[] Click_Level(int level)
	{
		// Get_Map_From_Level picks the map holding the level, and level - firstLevel picks its
		// button in that map.
		GameManager.map map = GameManager.gameMaps[host.game.Get_Map_From_Level((ushort)level)];
		GameManager.game_button button = map.buttons[level - map.firstLevel];
		// Adds 100 to the button's layout corner in each axis, then adds the current mapOffset and
		// flips Y. For example, posY_h 900 with mapOffset -360 gives 1080 - (900 + 100 - 360) =
		// 440. The offset is read when the commands are built.
		return Click(button.posX_h + 100, 1080 - (button.posY_h + 100 + GameManager.mapOffset));
	}

	/// <summary>Starts with levels 0 to lastUnlocked saved as unlocked and opens the map with Play.</summary>
	void Open_Map(int lastUnlocked = 0)
	{
		// The unlocked levels must be saved before StartGame, which loads them.
		Save_Unlocked_Levels(lastUnlocked);
		StartGame();
		// A on the main menu's default Play button opens the map.
		Run(Tap("A", frames: 30));
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
	}

	bool Purchase_Box_Shown()
	{
		return GameManager.messageBoxes[GameManager.MESSAGE_BOX_PURCHASE_GAME].active;
	}

	[Fact]
	public void The_map_shows_a_button_for_each_unlocked_level_only_with_the_selection_on_level_0()
	{
		Open_Map(2);
		string screen = Run("frames 1");

		Assert.Contains("sprite Map0 at 0,-0", screen);
		// With levels 0 to 2 unlocked, a button for level 2 is drawn and none for level 3. The
		// star outline marks the selection on level 0.
		Assert.Contains("sprite Map_Level_2 at 465,-1021", screen);
		Assert.DoesNotContain("Map_Level_3", screen);
		Assert.Contains("sprite Map_Star_Outline at 758,-1515", screen);
	}

	[Fact]
	public void Y_joins_a_controller_as_primary_then_secondary_player_and_leaves_again()
	{
		Open_Map();
		// Attaching controller 2 lists it as not playing until it presses Y.
		Assert.Contains("\"Player 2 - Not Playing\"", Run("attach 2", "frames 2"));

		// Controller 2 joins as secondary with index 1, so an index is the controller number minus
		// one.
		Assert.Contains("\"Player 2 - Ready\" at 119,-969", Run(Tap("Y", 2)));
		Assert.Equal(1, GameManager.secondaryPlayerIndex);

		// Controller 1 leaves with Y. Controller 2 (index 1) becomes primary, and its label moves
		// up to the first line at -879.
		string screen = Run(Tap("Y", 1));
		Assert.Equal(1, GameManager.primaryPlayerIndex);
		Assert.Equal(-1, GameManager.secondaryPlayerIndex);
		Assert.Contains("\"Player 2 - Ready\" at 119,-879", screen);
		Assert.Contains("\"Player 1 - Not Playing\" at 119,-969", screen);
	}

	[Fact]
	public void Up_and_down_move_the_selection_over_unlocked_levels_and_the_map_follows()
	{
		// With levels 0 to 3 unlocked, three UP moves, one of them by the stick, reach level 3. A
		// fourth UP stays there because level 4 is locked.
		Open_Map(3);
		Run(Tap("UP"));
		Run("stick 1 L 0 1", "frames 2", "stick 1 L 0 0", "frames 2");
		Run(Tap("UP"));
		Assert.Equal(3, GameManager.curButtonMapLevel);
		Run(Tap("UP"));
		Assert.Equal(3, GameManager.curButtonMapLevel);

		// After 120 frames the map has scrolled to put the selected level in view.
		Assert.Contains("sprite Map_Star_Outline at 690,-889", Run("frames 120"));
		Assert.InRange(GameManager.mapOffset, -365f, -355f);    // level 3 (y 900) in the middle: 540 - 900

		// DOWN goes back one unlocked level.
		Run(Tap("DOWN"));
		Assert.Equal(2, GameManager.curButtonMapLevel);
	}

	[Fact]
	public void The_right_stick_scrolls_the_map_which_coasts_to_a_stop_within_its_bounds()
	{
		Open_Map();
		// The right stick is held up for 30 frames and then let go. The checks below count from
		// the starting offset of -840.
		Run("stick 1 R 0 1", "frames 30", "stick 1 R 0 0");
		float released = GameManager.mapOffset;
		Run("frames 60");
		float stopped = GameManager.mapOffset;
		Run("frames 30");

		Assert.InRange(released, -840f + 500f, -840f + 1500f);
		// The map coasts between 100 and 500 px over the 60 frames after release, then stays put
		// for the last 30.
		Assert.InRange(stopped - released, 100f, 500f);
		Assert.Equal(stopped, GameManager.mapOffset);

		// Holding the stick for 600 frames reaches maxMapOffset exactly, showing the last map,
		// Map3. The other way reaches minMapOffset, so the offset is held to these bounds.
		Assert.Contains("sprite Map3", Run("stick 1 R 0 1", "frames 600"));
		Assert.Equal(GameManager.maxMapOffset, GameManager.mapOffset);
		Run("stick 1 R 0 -1", "frames 600");
		Assert.Equal(GameManager.minMapOffset, GameManager.mapOffset);
	}

	[Fact]
	public void A_mouse_drag_scrolls_the_map_by_the_distance_dragged_and_a_flick_coasts_on()
	{
		Open_Map();
		// The pointer moves down 300 px in Unity pixels and rests two frames before the release.
		// The offset ends exactly 300 higher, at -540, so this drag adds no coast.
		Run("mouse 1500 800", "frames 1", "mousedown 0", "frames 1", "mouse 1500 500", "frames 2", "mouseup 0", "frames 30");
		Assert.Equal(-840f + 300f, GameManager.mapOffset);

		// The press starts where the pointer was left, at y 500, and moves 100 px in a single
		// frame before the release. The offset ends at least 200 above -540, so coasting carried
		// it on past the drag.
		Run("mousedown 0", "frames 1", "mouse 1500 400", "frames 1", "mouseup 0", "frames 60");
		Assert.InRange(GameManager.mapOffset, -540f + 200f, -540f + 2000f);
	}

	[Fact]
	public void A_or_a_click_on_an_unlocked_level_starts_it_and_a_locked_one_does_nothing()
	{
		Open_Map(1);
		// Level 2 is locked with only 0 and 1 saved, so clicking its button leaves the map open.
		Run(Click_Level(2));
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);

		string screen = Run(Click_Level(1));
		Assert.Equal(1, GameManager.gameLevel);
		Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);
		Assert.Contains("\"Level Objective\"", screen);

		// A second Open_Map starts over, this time choosing level 1 with UP and A.
		Open_Map(1);
		Run(Tap("UP"));
		screen = Run(Tap("A", frames: 30));
		Assert.Equal(1, GameManager.gameLevel);
		Assert.Contains("\"Level Objective\"", screen);
	}

	[Theory]
	[InlineData(4, 1, false, true)]
	[InlineData(5, 1, false, false)]
	[InlineData(0, 2, false, false)]
	[InlineData(7, 2, true, true)]
	public void Unpaid_only_levels_0_to_4_start_and_only_for_one_player(int level, int players, bool paid, bool starts)
	{
		Open_Map(level);
		// Set after StartGame, so it overrides the purchase state loaded at start.
		GameManager.purchased = paid;
		if (players == 2)
			Run(Steps(new[] { "attach 2" }, Tap("Y", 2)));
		// One UP per level reaches the target, since every level up to it is unlocked.
		for (int i = 0; i < level; i++)
			Run(Tap("UP"));
		Run(Tap("A", frames: 30));

		Assert.Equal(starts, GameManager.toyFactoryGameState == GameManager.GAME_STATE_NORMAL_PLAY);
		Assert.Equal(!starts, Purchase_Box_Shown());
		if (starts)
			Assert.Equal(level, GameManager.gameLevel);
	}

	[Fact]
	public void A_click_is_held_to_the_trial_limit_by_the_level_clicked_not_the_one_selected()
	{
		Open_Map(7);
		// The drag scrolls the map so level 7 comes into reach while the selection stays on level
		// 0.
		Run("mouse 1500 800", "frames 1", "mousedown 0", "frames 1", "mouse 1500 300", "frames 2", "mouseup 0", "frames 2");
		Assert.Equal(0, GameManager.curButtonMapLevel);

		// The trial check uses the clicked level 7 and not the selected level 0, so the purchase
		// box opens.
		string screen = Run(Click_Level(7));
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
		Assert.Contains("\"Only 5 levels are free. Buy the full game?\"", screen);
	}

	[Fact]
	public void Yes_asks_the_store_which_answers_unpaid_and_No_closes_the_box()
	{
		// Levels 0 to 5 are unlocked, and five UPs select level 5, the first one past the free
		// five.
		Open_Map(5);
		for (int i = 0; i < 5; i++)
			Run(Tap("UP"));
		Assert.Contains("\"Only 5 levels are free. Buy the full game?\"", Run(Tap("A")));

		// A on the box's first button, Yes, asks for the purchase. With testPurchasesSucceed not
		// set it comes back unpaid, and the box closes on the map.
		Run(Tap("A"));
		Assert.False(Purchase_Box_Shown());
		Assert.False(GameManager.purchased);
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);

		// A reopens the box, RIGHT moves to No, and A closes it.
		Run(Steps(Tap("A"), Tap("RIGHT"), Tap("A")));
		Assert.False(Purchase_Box_Shown());
		Assert.False(GameManager.purchased);
	}

	[Fact]
	public void A_purchase_opens_every_unlocked_level_and_its_receipt_makes_the_next_start_paid()
	{
		Open_Map(5);
		Assert.False(GameManager.purchased);
		// With this flag set, the purchase request succeeds.
		OuyaSDK.testPurchasesSucceed = true;
		for (int i = 0; i < 5; i++)
			Run(Tap("UP"));
		// The first A opens the purchase box and the second answers Yes.
		Run(Steps(Tap("A"), Tap("A")));
		Assert.True(GameManager.purchased);

		// Once paid, A on the still selected level 5 starts it.
		Run(Tap("A", frames: 30));
		Assert.Equal(5, GameManager.gameLevel);
		Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);

		// The flag is cleared before the restart, so purchased coming back true shows it was
		// loaded from what the purchase saved.
		OuyaSDK.testPurchasesSucceed = false;
		StartGame();
		Assert.True(GameManager.purchased);
	}

	[Fact]
	public void B_or_the_exit_button_returns_to_the_main_menu()
	{
		Open_Map();
		Assert.Contains("\"Play\"", Run(Tap("B")));
		Assert.Equal(GameManager.GAME_STATE_MAIN_SCREEN, GameManager.toyFactoryGameState);

		// A opens the map again. The click at 140,150, near the bottom left, hits the exit button.
		Run(Tap("A", frames: 30));
		Assert.Contains("\"Play\"", Run(Click(140, 150)));
		Assert.Equal(GameManager.GAME_STATE_MAIN_SCREEN, GameManager.toyFactoryGameState);
	}

	[Fact]
	public void A_map_button_is_its_maps_first_level_plus_its_index_and_only_maps_in_view_are_hit()
	{
		Open_Map();
		// Get_Map_Button takes map coordinates, not screen ones. The +10 moves into a button from
		// its corner: (701, 900) is level 3 and (804, -187) is level 10. A miss returns
		// NUM_LEVELS.
		Assert.Equal(3, host.game.Get_Map_Button(701 + 10, 900 + 10));
		Assert.Equal(10, host.game.Get_Map_Button(804 + 10, -187 + 10));
		Assert.Equal(GameManager.NUM_LEVELS, host.game.Get_Map_Button(100, 100));

		// Scrolled to the far end, level 10's point is no longer in view and misses.
		Run("stick 1 R 0 1", "frames 600");
		Assert.Equal(GameManager.NUM_LEVELS, host.game.Get_Map_Button(804 + 10, -187 + 10));
		// Button 14 of map 3 returns 54, so that map's firstLevel is 54 - 14 = 40.
		Assert.Equal(54, host.game.Get_Map_Button(GameManager.gameMaps[3].buttons[14].posX_h + 10, GameManager.gameMaps[3].buttons[14].posY_h + 10));
	}
}
