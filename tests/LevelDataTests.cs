/*
 * Checks what loading a level produces: for the first five levels, reached through the map by
 * button presses, the board and the drawn screen; then decimal parsing of a level file under a
 * comma culture; then every one of 55 level files started in turn. Press builds script lines for
 * Run, which returns the drawn screen as text. The last test gathers every fault in a list and
 * fails once at the end with all of them, so one run reports each bad level.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelDataTests : GameTest
{
	private static string[] Press(string button)
	{
		// Each press holds the button two frames and lets ten more pass after the release.
		return new[] { "press 1 " + button, "frames 2", "release 1 " + button, "frames 10" };
	}

	[Fact]
	public void Each_of_the_first_five_levels_chosen_on_the_map_shows_its_board_moves_or_time_and_goal()
	{
		// Each level gets a fresh game with four levels saved as unlocked; A leads to the map, UP
		// is pressed once per level above 0, A picks the level and 30 frames pass.
		for (int level = 0; level < 5; level++)
		{
			// Levels 1 to 4 are unlocked in the saved settings, as after playing the ones before.
			Save_Unlocked_Levels(4);
			StartGame();
			List<string> lines = new List<string>(Press("A"));
			for (int i = 0; i < level; i++)
				lines.AddRange(Press("UP"));
			lines.AddRange(Press("A"));
			lines.Add("frames 30");
			string screen = Run(lines.ToArray());

			// Among the first five levels, level n has type n, so this loop covers each type once.
			Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);
			Assert.Equal(level, GameManager.gameLevel);
			Assert.Equal(level, GameManager.levelType);
			GameManager.Player board = GameManager.players[0];
			for (int x = 0; x < 9; x++)
			{
				for (int y = 0; y < 9; y++)
				{
					GameManager.board_space space = board.boardSpaces[x, y];
					// The screen gives y negated and at most one decimal, so each cell's expected
					// position is built the same way from its posX, posY and the board
					// adjustments; a crate of value v is drawn as box_(v + 1), e.g. value 0 as
					// box_1.
					string at = string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#}", space.posX + GameManager.boardSpaceAdjustX, -(space.posY + GameManager.boardSpaceAdjustY));
					Assert.Contains("sprite box_" + (board.items[space.curItem].value + 1) + " at " + at + "\n", screen);
				}
			}
			// Exactly 81 board-space sprites: each of the 9 × 9 spaces of these levels is drawn
			// once.
			Assert.Equal(81, screen.Split('\n').Count(line => line.StartsWith("sprite BoardSpace at ")));
			Assert.Contains("sprite Background_H at 0,-0\n", screen);
			// Points levels (0, 2) show the goal score, toy levels (1, 3) the toys to make with
			// the first toy's part art, and the tape level (4) its stripes; the timed ones (2, 3)
			// show Time instead of moves.
			switch (level)
			{
				case 0:
				case 2:
					Assert.Contains("\"Goal: " + GameManager.pointsToClearLevel + "\"", screen);
					break;
				case 1:
				case 3:
					Assert.Contains("\"Make these toys\"", screen);
					Assert.Contains("sprite Toy" + GameManager.levelToys[0] + "Part0", screen);
					break;
				case 4:
					Assert.Contains("\"Clear all the stripes\"", screen);
					Assert.Contains("sprite BoardSpace_Tape0", screen);
					break;
			}
			if (level == 2 || level == 3)
				Assert.Contains("text \"Time\"", screen);
			else
				Assert.Contains("\"Moves: " + board.numMoves + "\"", screen);
		}
	}

	/// <summary>What a level of this type has to reach, as Is_Level_Complete reads it: points, toy parts or tape.</summary>
	private static int Goal(GameManager.Player board)
	{
		// For toy types the goal is the total of pieces needed, e.g. 3 of a 4-piece toy and 2 of a
		// 2-piece toy give 3 × 4 + 2 × 2 = 16.
		switch (GameManager.levelType)
		{
			case 1:
			case 3:
				return Enumerable.Range(0, GameManager.numLevelToys).Sum(i => GameManager.levelToysNeeded[i] * GameManager.toys[GameManager.levelToys[i]].numPieces);
			case 4:
				return board.numTapeReamaing;
			default:
				return GameManager.pointsToClearLevel;
		}
	}

	[Fact]
	public void A_level_files_decimals_read_the_same_where_the_comma_is_the_decimal_mark()
	{
		GameManager game = StartGame();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under de-DE the comma is the decimal mark and the period a group separator, so a parse
		// that follows the current culture would read 90.5 as 905; the finally block restores the
		// culture for later tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			// Three lines are appended after the file's own text, and the assertion expects their
			// values: 90.5 seconds to clear, 793.5 as player 0's boardStartingX from the second
			// BoardStartPosition number, and scale 0.8.
			GameManager.configFileContents = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "Game_Specific_Board_Config_2.txt"))
				+ "\nTimeToClearLevel 90.5\nBoardStartPosition 0 793.5 9 120 130\nBoardScale 0.8\n";
			game.Game_Load_Board_Config();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Equal((90.5f, 793.5f, 0.8f), (GameManager.timeToClearLevel, GameManager.players[0].boardStartingX, GameManager.boardScale));
	}

	[Fact]
	public void Every_level_file_loads_a_complete_board_with_the_goal_of_its_type()
	{
		GameManager game = StartGame();
		// Play, then level 0 on the map; each level is then started as Retry starts one.
		Run(Press("A").Concat(Press("A")).ToArray());
		List<string> faults = new List<string>();
		// Each level's goal is kept so it can be compared with the level five before it, which has
		// the same type.
		int[] goals = new int[55];
		for (byte level = 0; level < 55; level++)
		{
			// Values a file leaves out would stay from the level before; these mark them.
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					GameManager.players[0].boardSpaces[x, y].type = 255;
			GameManager.levelType = 255;
			GameManager.pointsToClearLevel = 0;
			GameManager.timeToClearLevel = -1f;
			GameManager.numLevelToys = 0;
			GameManager.players[0].numMoves = 0;
			GameManager.texBoard = GameManager.texBackgroundH = GameManager.texBackgroundV = 0;

			GameManager.gameLevel = level;
			game.Game_Start_New_Round();
			string name = "level " + level + ": ";
			try
			{
				// Up to ten frames run while configFileStatus is nonzero, then one more frame
				// before the checks.
				for (int i = 0; i < 10 && GameManager.configFileStatus != 0; i++)
					host.Frame();
				host.Frame();
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				faults.Add(name + "the game fails: " + e.InnerException);
				break;
			}
			GameManager.Player board = GameManager.players[0];
			// A level that did not finish loading or did not reach normal play is reported and
			// skipped.
			if (GameManager.configFileStatus != 0 || GameManager.toyFactoryGameState != GameManager.GAME_STATE_NORMAL_PLAY)
			{
				faults.Add(name + "not loaded");
				continue;
			}

			for (int x = 0; x < 9; x++)
			{
				// entrances counts ENTRANCE spaces and keeps the row of the last in cy, cells
				// counts the spaces that are not NULL, each of which must hold a crate, and onPath
				// will count spaces reached from the entrance.
				int entrances = 0, onPath = 0, cells = 0;
				int cx = x, cy = -1;
				for (int j = 0; j < 9; j++)
				{
					byte type = board.boardSpaces[x, j].type;
					// Types above BOARD_SPACE_TYPE_BARRICADE are out of range, the 255 marker left
					// by a file that never set the space among them.
					if (type > GameManager.BOARD_SPACE_TYPE_BARRICADE)
						faults.Add(name + "space " + x + "," + j + " has type " + type);
					if (type == GameManager.BOARD_SPACE_TYPE_ENTRANCE)
					{
						entrances++;
						cy = j;
					}
					if (type != GameManager.BOARD_SPACE_TYPE_NULL)
					{
						cells++;
						if (board.boardSpaces[x, j].curItem >= GameManager.numBoardItems)
							faults.Add(name + "no crate on space " + x + "," + j);
					}
				}
				// The column needs exactly one entrance, and the game's boardSpaceEntrances entry
				// must name the same row.
				if (entrances != 1 || GameManager.boardSpaceEntrances[x] != cy)
				{
					faults.Add(name + "column " + x + " has " + entrances + " entrances");
					continue;
				}
				// Crates fall from the entrance one row at a time, down to an exit.
				while (cy > -1 && board.boardSpaces[cx, cy].type != GameManager.BOARD_SPACE_TYPE_NULL)
				{
					onPath++;
					GameManager.board_space space = board.boardSpaces[cx, cy];
					if (space.type == GameManager.BOARD_SPACE_TYPE_EXIT)
						break;
					// A step must go to row cy - 1 and to a column at most one away, not negative;
					// any other move sets cy to -1, ending the walk as broken. Each step lowers cy
					// by one, so the walk ends within nine steps.
					if (space.moveDy != cy - 1 || space.moveDx < 0 || System.Math.Abs(space.moveDx - cx) > 1)
						cy = -1;
					else
					{
						cx = space.moveDx;
						cy = space.moveDy;
					}
				}
				// The walk passes only if it stopped on an EXIT whose moveDx is -1; ending on a
				// NULL space or a broken step fails it. The visited count must then equal the
				// entrance column's non-NULL spaces, e.g. 9 of 9 for a full column walked straight
				// down, and a path that drifts sideways is still held to that column's count.
				if (cy < 0 || board.boardSpaces[cx, cy].type != GameManager.BOARD_SPACE_TYPE_EXIT || board.boardSpaces[cx, cy].moveDx != -1)
					faults.Add(name + "crates entering column " + x + " do not fall to an exit");
				else if (onPath != cells)
					faults.Add(name + "column " + x + " has spaces crates never reach");
			}

			// A name not found leaves index 0, the first sprite (a language label).
			if (GameManager.texBoard == 0 || GameManager.texBackgroundH == 0 || GameManager.texBackgroundV == 0)
				faults.Add(name + "board or background art not found");
			// Types repeat every five levels, e.g. level 17 must be type 2, timed points.
			byte type5 = (byte)(level % 5);
			bool timed = type5 == 2 || type5 == 3;
			if (GameManager.levelType != type5)
				faults.Add(name + "level type " + GameManager.levelType + ", not " + type5);
			// Timed types need a positive time and the others exactly 0; the -1 set above fails
			// both, so a file that leaves the time out is caught.
			if (timed ? GameManager.timeToClearLevel <= 0f : GameManager.timeToClearLevel != 0f)
				faults.Add(name + "time to clear " + GameManager.timeToClearLevel);
			// Non-timed levels need moves; the 0 set above catches a file without a count.
			if (!timed && board.numMoves == 0)
				faults.Add(name + "no moves");
			if (type5 == 1 || type5 == 3)
			{
				if (GameManager.numLevelToys == 0)
					faults.Add(name + "no toys to make");
				for (int i = 0; i < GameManager.numLevelToys; i++)
				{
					// Each toy index must be below numToys and each needed count above 0.
					if (GameManager.levelToys[i] >= GameManager.numToys || GameManager.levelToysNeeded[i] == 0)
						faults.Add(name + "toy " + GameManager.levelToys[i] + " x " + GameManager.levelToysNeeded[i]);
				}
			}
			// Goals must be positive and never below the level five earlier, e.g. level 12 against
			// level 7.
			goals[level] = Goal(board);
			if (goals[level] <= 0)
				faults.Add(name + "no goal");
			else if (level >= 5 && goals[level] < goals[level - 5])
				faults.Add(name + "goal " + goals[level] + " is below level " + (level - 5) + "'s " + goals[level - 5]);
			// A move matches at least three crates (pointsPerBox[0] each) and so takes up to three tape
			// layers (two on each tape space).
			if (type5 == 0 && GameManager.pointsToClearLevel > board.numMoves * 3 * GameManager.pointsPerBox[0])
				faults.Add(name + GameManager.pointsToClearLevel + " points is beyond " + board.numMoves + " moves");
			// E.g. 30 tape spaces take 60 layers, more than 19 moves × 3 = 57 can clear, so that
			// level is flagged; 20 moves give exactly 60 and pass.
			if (type5 == 4 && board.numTapeReamaing * 2 > board.numMoves * 3)
				faults.Add(name + board.numTapeReamaing + " tape spaces is beyond " + board.numMoves + " moves");
			// Only level 0 may show the tutorial.
			if (GameManager.showTutorial != (level == 0))
				faults.Add(name + (level == 0 ? "no tutorial" : "a tutorial"));
		}
		// Fails once with every collected fault, one per line.
		Assert.True(faults.Count == 0, string.Join("\n", faults));
	}
}
