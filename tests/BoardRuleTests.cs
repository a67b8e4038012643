using Xunit;

public class BoardRuleTests : GameTest
{
	/// <summary>Lays out player 0's board with one item per cell, all of different values but the given cells.</summary>
	private static void Lay_Board(GameManager game, byte value, params (int x, int y)[] same)
	{
		byte item = 0;
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++, item++)
			{
				GameManager.players[0].boardSpaces[x, y].curItem = item;
				GameManager.players[0].items[item].type = GameManager.ITEM_TYPE_BOX;
				GameManager.players[0].items[item].collisionMask = 1;
				GameManager.players[0].items[item].value = (byte)(10 + (x + 3 * y) % 5);
			}
		}
		foreach ((int x, int y) in same)
			GameManager.players[0].items[GameManager.players[0].boardSpaces[x, y].curItem].value = value;
	}

	[Fact]
	public void Three_crates_of_one_colour_in_a_row_are_counted_as_a_match()
	{
		GameManager game = StartGame();
		Lay_Board(game, 2, (3, 4), (4, 4), (5, 4));

		bool match = game.Count_Matching_Items(0, 4, 4, 2, GameManager.ITEM_TYPE_BOX, 1, out byte countX, out byte countY);

		Assert.True(match);
		Assert.Equal(2, countX);
		Assert.Equal(0, countY);
	}
}
