using Xunit;

public class ToolTests : GameTest
{
	private const int PAINT_BRUSH = 0, RESHUFFLE = 1, CRANE = 2;

	/// <summary>Player 0's board and tools, read afresh (players[] holds structs).</summary>
	private static GameManager.Player P => GameManager.players[0];

	/// <summary>Starts the game and opens level 1 from the map, as winning level 0 allows.</summary>
	private GameManager Start_Level_1()
	{
		GameManager game = StartGame();
		Press("A");
		Run("frames 30");
		GameManager.gameLevels[1].unlocked = true;
		Press("UP");
		Press("A");
		Run("frames 60");
		// The A closes the level's objective box.
		Press("A");
		Run("frames 30");
		Assert.Equal(1, GameManager.gameLevel);
		return game;
	}

	private string Press(string button)
	{
		return Run("press 1 " + button, "frames 2", "release 1 " + button, "frames 2");
	}

	/// <summary>Adds to the round's score, as matches do; the tools take their share on the next frame.</summary>
	private string Score(int points)
	{
		GameManager.playerScoreSP[0] += points;
		return Run("frames 2");
	}

	/// <summary>Clicks board cell (x, y) of level 1 (0,0 bottom left) with the mouse.</summary>
	private string Click(int x, int y)
	{
		return Run("mouse " + (852 + 118 * x) + " " + (68 + 118 * y), "mousedown 0", "frames 1", "mouseup 0", "frames 2");
	}

	private static byte Item(int x, int y)
	{
		return P.boardSpaces[x, y].curItem;
	}

	[Fact]
	public void A_full_energy_bar_gives_a_tool_and_shows_its_button()
	{
		Start_Level_1();

		string screen = Score(3000);
		Assert.Contains("bar 50/100 at 277,-386", screen);
		Assert.Contains("bar 30/100 at 416,-386", screen);
		Assert.Contains("bar 20/100 at 547,-386", screen);

		screen = Score(3000);
		Assert.Equal(1, P.playerTools[PAINT_BRUSH].numAvailableSP);
		Assert.Contains("sound PowerUp", screen);
		Assert.Contains("sprite  at 271,-392", screen);
		Assert.DoesNotContain("at 277,-386", screen);
		Assert.Contains("bar 60/100 at 416,-386", screen);
	}

	[Theory]
	[InlineData(9, 6000, 10000, 15000)]
	[InlineData(10, 7000, 11500, 17250)]
	[InlineData(25, 7800, 13000, 19500)]
	[InlineData(40, 9000, 15000, 22500)]
	public void Later_level_bands_need_more_points_for_each_tool(int level, int paintBrush, int reshuffle, int crane)
	{
		StartGame();
		OuyaSDK.testPurchasesSucceed = true;
		// Two players are past the trial, so A asks the store, which sells the full game.
		Run("press 1 A", "frames 2", "release 1 A", "frames 30", "attach 2", "press 2 Y", "frames 2", "release 2 Y", "frames 10");
		Press("A");
		Run("frames 30");
		Press("A");
		Run("frames 30", "press 2 Y", "frames 2", "release 2 Y", "frames 10");
		Assert.True(GameManager.purchased);
		GameManager.curButtonMapLevel = (ushort)level;
		Press("A");
		Run("frames 60");

		Assert.Equal(level, GameManager.gameLevel);
		Assert.Equal(paintBrush, P.playerTools[PAINT_BRUSH].regenPoints);
		Assert.Equal(reshuffle, P.playerTools[RESHUFFLE].regenPoints);
		Assert.Equal(crane, P.playerTools[CRANE].regenPoints);
	}

	[Fact]
	public void Paint_brush_recolours_a_crate_in_the_colour_the_bumpers_chose()
	{
		Start_Level_1();
		Score(6000);
		byte crate = Item(4, 4);

		Press("X");
		Press("RB");
		Press("RB");
		string screen = Click(4, 4);

		// Colour slot 2 paints value 4, drawn as box_5.
		Assert.Equal(4, P.items[crate].value);
		Assert.Contains("sprite box_5 at 1263,-488", screen);
		Assert.Contains("sound PaintBrush", screen);
		Assert.Equal(0, P.playerTools[PAINT_BRUSH].numAvailableSP);
		Assert.Equal(255, P.currentTool);
	}

	[Fact]
	public void Bumpers_cycle_the_paint_colour_through_all_six_both_ways()
	{
		Start_Level_1();
		Score(6000);
		Press("X");

		var colours = new System.Collections.Generic.List<int>();
		for (int i = 0; i < 6; i++)
		{
			Press("RB");
			colours.Add(P.currentPaintBrushColor);
		}
		Press("LB");
		colours.Add(P.currentPaintBrushColor);

		Assert.Equal(new[] { 1, 2, 3, 4, 5, 0, 5 }, colours);
	}

	[Fact]
	public void Reshuffle_tool_reshuffles_the_board()
	{
		Start_Level_1();
		Score(10000);
		string before = Board();

		Press("Y");
		string screen = Press("A");
		Assert.Contains("text \"Reshuffling...\"", screen);
		Assert.Equal(0, P.playerTools[RESHUFFLE].numAvailableSP);

		Run("frames 150");
		Assert.NotEqual(before, Board());
		Assert.DoesNotContain("Reshuffling", Run("frames 1"));
	}

	[Fact]
	public void Crane_lifts_a_crate_and_sets_it_down_in_another_cell()
	{
		Start_Level_1();
		Score(15000);
		byte lifted = Item(1, 1), other = Item(5, 5);

		Press("B");
		Assert.Contains("sound Tool_Crane", Click(1, 1));
		Run("frames 60");
		string screen = Click(5, 5);

		Assert.Contains("sound Tool_Crane", screen);
		Assert.Equal(lifted, Item(5, 5));
		Assert.Equal(other, Item(1, 1));
		Assert.Equal(0, P.playerTools[CRANE].numAvailableSP);
	}

	[Fact]
	public void Tools_are_refused_on_a_cell_they_may_not_act_on()
	{
		Start_Level_1();
		Score(15000);
		// A toy part on the conveyor's way down sits in cell (4,4).
		byte part = Item(4, 4);
		P.items[part].type = GameManager.ITEM_TYPE_TOY_PART;
		P.items[part].toyID = 3;
		P.items[part].mask = 1;

		// The paint brush is put away unspent.
		Press("X");
		Assert.DoesNotContain("PaintBrush", Click(4, 4));
		Assert.Equal(1, P.playerTools[PAINT_BRUSH].numAvailableSP);
		Assert.Equal(255, P.currentTool);

		// The crane does not lift it and waits for a crate.
		Press("B");
		Assert.DoesNotContain("Tool_Crane", Click(4, 4));
		Assert.Equal(-1, P.toolItemX);
		Assert.Equal(CRANE, P.currentTool);
		Assert.Equal(1, P.playerTools[CRANE].numAvailableSP);
	}

	[Fact]
	public void Choosing_a_tool_not_held_is_refused_with_the_error_sound()
	{
		Start_Level_1();

		Assert.Contains("sound Error", Press("Y"));
		Assert.False(P.playerTools[RESHUFFLE].isActive);
		Assert.Equal(255, P.currentTool);
	}

	[Fact]
	public void Yes_in_the_purchase_box_buys_a_tool_with_the_round_points()
	{
		GameManager game = Start_Level_1();
		Score(5200);
		// Nothing in this port opens the box (see the report); it is opened as its buttons expect.
		GameManager.messageBoxes[GameManager.MESSAGE_BOX_PURCHASE_TOOLS].var1 = RESHUFFLE;
		GameManager.messageBoxes[GameManager.MESSAGE_BOX_PURCHASE_TOOLS].var2 = 1;
		game.Show_Message_Box(0, GameManager.MESSAGE_BOX_PURCHASE_TOOLS, true);
		string screen = Run("frames 20");
		Assert.Contains("text \"Purchase Tool?\"", screen);
		Assert.Contains("text \"5000 points\"", screen);
		Assert.Contains("text \"5200 available\"", screen);
		// The buy button's label (uiStrings[23]) sits left of "Done".
		Assert.Contains("at 1144.8,-720", screen);

		screen = Press("A");
		Assert.Equal(1, P.playerTools[RESHUFFLE].numAvailableSP);
		Assert.Equal(200, GameManager.playerScoreSP[0]);
		// 200 points buy no second one: only Done is left, and A on it closes the box.
		Assert.Contains("text \"200 available\"", screen);
		Assert.DoesNotContain("at 1144.8,-720", screen);
		Press("A");
		Assert.False(GameManager.messageBoxes[GameManager.MESSAGE_BOX_PURCHASE_TOOLS].active);
	}

	[Fact]
	public void Too_few_points_buy_no_tool()
	{
		GameManager game = Start_Level_1();
		Score(4999);

		Assert.False(game.Purchase_Tool(0, RESHUFFLE));
		Assert.Equal(0, P.playerTools[RESHUFFLE].numAvailableSP);
		Assert.Equal(4999, GameManager.playerScoreSP[0]);
	}

	[Fact]
	public void Tool_counts_and_points_are_saved_and_come_back_on_the_next_start()
	{
		Start_Level_1();
		Score(7000);
		// Menu -> End Game -> yes: back to the map, which saves.
		Press("MENU");
		Press("DOWN");
		Press("DOWN");
		Press("DOWN");
		Press("A");
		Press("A");
		Run("frames 30");

		Start_Level_1();
		Assert.Equal(1, P.playerTools[PAINT_BRUSH].numAvailableSP);
		string screen = Run("frames 1");
		Assert.Contains("sprite  at 271,-392", screen);
		Assert.Contains("bar 70/100 at 416,-386", screen);
		Assert.Contains("bar 47/100 at 547,-386", screen);
	}

	private static string Board()
	{
		string board = "";
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
				board += P.items[Item(x, y)].value + " ";
		}
		return board;
	}
}
