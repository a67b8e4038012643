/*
 * Checks GameManager's board rules for player 0 by writing cells and items straight into its
 * arrays and calling the rule methods, with no input. Lay_Board gives a known layout in which only
 * the named cells share a value, Set then turns single cells into other item types, and Resolve
 * runs one collision followed by the removals it marked. Each test starts a fresh game with
 * StartGame before laying its board, and the asserts read back items, scores, particles and
 * reshuffle state.
 */
using System.Linq;
using Xunit;

public class BoardRuleTests : GameTest
{
	/// <summary>
	/// A cell's curItem indexes the player's items; an emptied cell holds numBoardItems or more, so
	/// callers read only cells known to hold an item or check first.
	/// </summary>
	private static GameManager.board_item Item(int x, int y)
	{
		return GameManager.players[0].items[GameManager.players[0].boardSpaces[x, y].curItem];
	}

	/// <summary>
	/// Overwrites the item already on the cell and keeps its value, position and index; the
	/// defaults give a box on collision bit 1 with no toy and an empty mask. Toy parts are set with
	/// collision mask 0, which the third test shows stops a box match.
	/// </summary>
	private static void Set(int x, int y, byte type, ushort collisionMask = 1, int toy = 0, ushort mask = 0)
	{
		byte item = GameManager.players[0].boardSpaces[x, y].curItem;
		GameManager.players[0].items[item].type = type;
		GameManager.players[0].items[item].collisionMask = collisionMask;
		GameManager.players[0].items[item].toyID = toy;
		GameManager.players[0].items[item].mask = mask;
	}

	/// <summary>Resolves the match at (x, y) and removes what it marked, as one wave of Process_Board does.</summary>
	private static void Resolve(GameManager game, int x, int y)
	{
		// Player 0 is made the controlling player and every item may become a power-up, so the
		// outcome does not depend on what the start of the game left in these fields.
		GameManager.controllingPlayerIndex = 0;
		for (int i = 0; i < 81; i++)
			GameManager.players[0].items[i].canBecomePowerUp = true;
		// The second cell is given as -1, -1 here, while the toy test passes a real neighbour; the
		// loop below then calls Item_Removed for every item left awaitingRemoval, passing its
		// awaitingRemovalPrimary flag.
		game.Game_Item_Collision(0, x, y, -1, -1);
		for (int i = 0; i < 9; i++)
			for (int j = 0; j < 9; j++)
				if (GameManager.players[0].boardSpaces[i, j].curItem < GameManager.numBoardItems && Item(i, j).awaitingRemoval)
					game.Item_Removed(0, i, j, Item(i, j).awaitingRemovalPrimary);
	}

	/// <summary>Lays out player 0's board with one item per cell, all of different values but the given cells.</summary>
	private static void Lay_Board(GameManager game, byte value, params (int x, int y)[] same)
	{
		// Items are handed out with x outer and y inner, so cell (x, y) holds item 9x + y, e.g.
		// (4, 4) holds item 40. Filler values are 10 + (x + 3y) % 5, always 10 to 14, above the
		// values the tests match on; along a row any two of three neighbours differ by 1 or 2 mod
		// 5, along a column by 3 or 6 ≡ 1, so no three filler cells in a line share a value. For
		// (3, 4) the filler is 10 + 15 % 5 = 10.
		byte item = 0;
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++, item++)
			{
				GameManager.players[0].boardSpaces[x, y].curItem = item;
				GameManager.players[0].items[item].type = GameManager.ITEM_TYPE_BOX;
				GameManager.players[0].items[item].collisionMask = 1;
				GameManager.players[0].items[item].value = (byte)(10 + (x + 3 * y) % 5);
				GameManager.players[0].items[item].x = x;
				GameManager.players[0].items[item].y = y;
			}
		}
		// The named cells then get the match value over their filler; with none named the board
		// holds filler only.
		foreach ((int x, int y) in same)
			GameManager.players[0].items[GameManager.players[0].boardSpaces[x, y].curItem].value = value;
	}

	[Fact]
	public void Three_crates_of_one_colour_in_a_row_are_counted_as_a_match()
	{
		GameManager game = StartGame();
		Lay_Board(game, 2, (3, 4), (4, 4), (5, 4));

		// The counts leave out the crate at (4, 4) itself: its row neighbours (3, 4) and (5, 4)
		// give countX 2, and its column gives 0.
		bool match = game.Count_Matching_Items(0, 4, 4, 2, GameManager.ITEM_TYPE_BOX, 1, out byte countX, out byte countY);

		Assert.True(match);
		Assert.Equal(2, countX);
		Assert.Equal(0, countY);
	}

	[Fact]
	public void A_match_is_counted_out_from_the_crate_along_its_row_and_column_to_the_board_edges()
	{
		GameManager game = StartGame();
		byte countX, countY;
		Lay_Board(game, 2, (0, 0), (1, 0), (2, 0), (0, 1), (0, 2), (8, 8), (7, 8), (8, 7), (8, 6));

		// From the corner (0, 0) the count runs over (1, 0), (2, 0) in the row and (0, 1), (0, 2)
		// in the column before filler stops it; from (8, 8) only (7, 8) lies in the row but (8, 7)
		// and (8, 6) in the column.
		Assert.True(game.Count_Matching_Items(0, 0, 0, 2, GameManager.ITEM_TYPE_BOX, 1, out countX, out countY));
		Assert.Equal((2, 2), (countX, countY));
		Assert.True(game.Count_Matching_Items(0, 8, 8, 2, GameManager.ITEM_TYPE_BOX, 1, out countX, out countY));
		Assert.Equal((1, 2), (countX, countY));
		// (1, 1) is filler, yet its neighbours (0, 1) and (1, 0) with value 2 still count one
		// each; the answer is false because a match needs a count of 2, three in a line with the
		// crate counted from.
		Assert.False(game.Count_Matching_Items(0, 1, 1, 2, GameManager.ITEM_TYPE_BOX, 1, out countX, out countY));
		Assert.Equal((1, 1), (countX, countY));
	}

	[Fact]
	public void A_match_stops_at_another_colour_at_a_crate_sharing_no_mask_bit_and_never_counts_toy_parts()
	{
		GameManager game = StartGame();
		byte countX, countY;
		Lay_Board(game, 2, (1, 4), (2, 4), (5, 4), (6, 4), (8, 4), (4, 5), (4, 6), (4, 7));
		// Collision mask 0 on (4, 6) shares no bit with the queried mask 1, so the column count
		// stops there and never reaches (4, 7).
		Set(4, 6, GameManager.ITEM_TYPE_BOX, 0);

		// Row: (3, 4) is filler, so nothing counts to the left; to the right (5, 4) and (6, 4)
		// count before filler (7, 4) ends the run, leaving (1, 4), (2, 4) and (8, 4) out. Column:
		// only (4, 5), giving (2, 1).
		Assert.True(game.Count_Matching_Items(0, 4, 4, 2, GameManager.ITEM_TYPE_BOX, 1, out countX, out countY));
		Assert.Equal((2, 1), (countX, countY));
		// Asked about toy parts, the same layout of boxes counts nothing either way and reports no
		// match.
		Assert.False(game.Count_Matching_Items(0, 4, 4, 2, GameManager.ITEM_TYPE_TOY_PART, 1, out countX, out countY));
		Assert.Equal((0, 0), (countX, countY));
	}

	[Theory]
	[InlineData(0, 3, 210, 0)]
	[InlineData(2, 3, 840, 0)]
	[InlineData(0, 4, 210, GameManager.ITEM_TYPE_POWERUP_COL)]
	[InlineData(0, 5, 280, GameManager.ITEM_TYPE_POWERUP_LVL_5)]
	public void Each_crate_a_line_removes_scores_the_points_per_box_of_the_cascade_step(byte step, int length, int points, byte powerUp)
	{
		GameManager game = StartGame();
		// Range(2, length) lays the line along row 4 from x = 2, so (3, 4), where the collision is
		// resolved, is its second crate.
		Lay_Board(game, 2, Enumerable.Range(2, length).Select(x => (x, 4)).ToArray());
		GameManager.players[0].pointsMultiplier = step;

		Resolve(game, 3, 4);

		// The rows expect 70 points for each crate removed at step 0 and 280 at step 2; a line of
		// four or five leaves a power-up at (3, 4) that is not removed, so four crates score 3 ×
		// 70 = 210 and five score 4 × 70 = 280.
		Assert.Equal(points, GameManager.playerScoreSP[0]);
		int emptied = GameManager.players[0].boardSpaces.Cast<GameManager.board_space>().Count(s => s.curItem >= GameManager.numBoardItems);
		// Empty cells are counted by their out-of-range curItem; one fewer than the line length
		// means the power-up crate stayed on the board.
		Assert.Equal(powerUp == 0 ? length : length - 1, emptied);
		if (powerUp != 0)
			Assert.Equal(powerUp, Item(3, 4).type);
	}

	[Fact]
	public void Four_in_a_column_make_a_row_power_up_and_using_it_times_out_its_row_with_line_particles()
	{
		GameManager game = StartGame();
		Lay_Board(game, 2, (4, 2), (4, 3), (4, 4), (4, 5));
		Resolve(game, 4, 3);
		// Four in a column give a ROW power-up, while four along a row in the theory above give
		// ITEM_TYPE_POWERUP_COL.
		Assert.Equal(GameManager.ITEM_TYPE_POWERUP_ROW, Item(4, 3).type);

		game.Item_Removed(0, 4, 3, false);

		// Every other crate of row 3 must have a running remove timer; the power-up's own cell is
		// not checked, and (4, 8), off that row, must keep 0.
		for (int x = 0; x < 9; x++)
			Assert.True(x == 4 || Item(x, 3).removeTimer > 0f);
		Assert.Equal(0f, Item(4, 8).removeTimer);
		Assert.Equal(2, game.particlePool.Count(p => p.id == 2 && p.gameObject.activeSelf));
	}

	[Fact]
	public void A_level_5_power_up_removes_every_crate_of_the_colour_it_is_swapped_with()
	{
		GameManager game = StartGame();
		Lay_Board(game, 2, (0, 0), (4, 4), (8, 8));

		// Only (0, 0), (4, 4) and (8, 8) hold value 2, the power-up's own cell among them, and
		// exactly these must end up awaitingRemoval.
		Assert.True(game.Level_5_PowerUp(0, 4, 4));

		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				Assert.Equal(Item(x, y).value == 2, Item(x, y).awaitingRemoval);
	}

	[Fact]
	public void Parts_of_one_toy_combine_only_with_disjoint_masks_and_the_toy_is_done_at_its_complete_mask()
	{
		GameManager game = StartGame();
		Lay_Board(game, 2);
		// Set's arguments here are type, collision mask 0, toy id and piece mask: (3, 3) and (5,
		// 3) are piece mask 1 of toy 3, (4, 3) is mask 2 of toy 3, and (6, 3) is mask 2 of toy 4.
		Set(3, 3, GameManager.ITEM_TYPE_TOY_PART, 0, 3, 1);
		Set(4, 3, GameManager.ITEM_TYPE_TOY_PART, 0, 3, 2);
		Set(5, 3, GameManager.ITEM_TYPE_TOY_PART, 0, 3, 1);
		Set(6, 3, GameManager.ITEM_TYPE_TOY_PART, 0, 4, 2);
		byte part(int x) => GameManager.players[0].boardSpaces[x, 3].curItem;

		// Masks 2 and 1 of one toy may combine; two mask-1 pieces of one toy may not, and neither
		// may pieces of different toys even when their masks are disjoint.
		Assert.True(game.Toy_Parts_Can_Combine(0, part(4), part(3)));
		Assert.False(game.Toy_Parts_Can_Combine(0, part(3), part(5)));
		Assert.False(game.Toy_Parts_Can_Combine(0, part(5), part(6)));

		// Colliding (3, 3) with (4, 3) must leave the joined part on (4, 3) with toy 3's complete
		// mask and two pieces, and empty (3, 3).
		game.Game_Item_Collision(0, 3, 3, 4, 3);

		Assert.Equal(GameManager.toys[3].completeMask, Item(4, 3).mask);
		Assert.Equal(2, game.Count_Toy_Pieces(0, part(4)));
		Assert.True(GameManager.players[0].boardSpaces[3, 3].curItem >= GameManager.numBoardItems);
	}

	[Fact]
	public void A_reshuffle_starts_only_when_no_swap_of_neighbours_makes_a_line()
	{
		GameManager game = StartGame();
		Lay_Board(game, 0);
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				GameManager.players[0].items[GameManager.players[0].boardSpaces[x, y].curItem].value = (byte)(x % 3 + 3 * (y % 2));

		// With 0 at (2, 1), swapping it with (3, 1) puts it between (3, 0) and (3, 2), both 0, so
		// a move exists and no reshuffle starts.
		GameManager.players[0].items[GameManager.players[0].boardSpaces[2, 1].curItem].value = 0;
		game.Check_For_Possible_Moves(0);
		Assert.False(GameManager.players[0].inReshuffleMode);

		// 5 is the pattern's own value there (2 % 3 + 3 × 1), so the board is back to the plain
		// pattern, where the test expects no move; the check must then enter reshuffle mode and
		// open the reshuffle box.
		GameManager.players[0].items[GameManager.players[0].boardSpaces[2, 1].curItem].value = 5;
		game.Check_For_Possible_Moves(0);
		Assert.True(GameManager.players[0].inReshuffleMode);
		Assert.True(GameManager.messageBoxes[GameManager.MESSAGE_BOX_RESHUFFLE].active);
	}

	[Fact]
	public void A_forced_move_gathers_its_colour_into_the_first_run_even_from_one_column()
	{
		GameManager game = StartGame();
		// Value 0 sits only at (4, 2), (4, 4) and (4, 6), one column with gaps; the call must
		// report success and leave value 0 on the row-0 run from x = 0 to 2.
		Lay_Board(game, 0, (4, 2), (4, 4), (4, 6));

		Assert.True(game.Make_Move_Available(0));
		Assert.Equal(new byte[] { 0, 0, 0 }, new[] { Item(0, 0).value, Item(1, 0).value, Item(2, 0).value });
	}
}
