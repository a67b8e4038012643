/*
 * Plays levels 0 to 4 through scripted controller 1 input and checks how each ends: a win once the
 * goal of its type is met, a loss when moves or time run out, the retry box, the bonus for what is
 * left, the saved unlock and the level 0 tutorial. Goals, moves, time and unlocks are written
 * straight into GameManager fields instead of being played for, and Run then advances the game by
 * frames and returns the drawn screen as text. Play_Level runs first in each level test, since
 * Swipe_Left and Reach_Goal act on the level it leaves open.
 */
using UnityEngine;
using Xunit;

public class LevelEndTests : GameTest
{
	/// <summary>Presses and releases a button of controller 1, then lets the game run.</summary>
	private string Press(string button, int frames = 40)
	{
		// The button is held two frames, then the given number of frames pass after the release,
		// 40 unless set.
		return Run("press 1 " + button, "frames 2", "release 1 " + button, "frames " + frames);
	}

	/// <summary>Starts the game, goes through the map to the level (levels above 0 are unlocked
	/// first through the game's own fields) and closes its objective box.</summary>
	private void Play_Level(int level)
	{
		StartGame();
		Press("A", 60);
		for (int i = 1; i <= level; i++)
		{
			// Each level is unlocked just before the UP that moves onto it, so the map cursor is
			// never held back by a locked level.
			GameManager.gameLevels[i].unlocked = true;
			Press("UP", 20);
		}
		Press("A", 60);
		Assert.Equal(level, GameManager.gameLevel);
		Press("A", 60);
	}

	/// <summary>Moves the board frame to (x, y) with the d-pad, then swipes that crate one space left.</summary>
	private string Swipe_Left(int x, int y)
	{
		// The loops press toward the target until the frame's coordinates match, RIGHT raising
		// frameX and UP raising frameY.
		while (GameManager.frameX[0] != x)
			Press(GameManager.frameX[0] < x ? "RIGHT" : "LEFT", 2);
		while (GameManager.frameY[0] != y)
			Press(GameManager.frameY[0] < y ? "UP" : "DOWN", 2);
		// A is held while LEFT is pressed and released, then A is released and 150 frames pass
		// before the screen is returned.
		return Run("press 1 A", "frames 2", "press 1 LEFT", "frames 2", "release 1 LEFT", "frames 10", "release 1 A", "frames 150");
	}

	/// <summary>Meets the goal of the level's type through the game's fields.</summary>
	private static void Reach_Goal()
	{
		GameManager.Player player = GameManager.players[0];
		switch (GameManager.levelType)
		{
			case GameManager.LEVEL_TYPE_POINTS:
			case GameManager.LEVEL_TYPE_TIMED_POINTS:
				// The score is set to exactly pointsToClearLevel, so meeting the goal, not passing
				// it, must already count as a win.
				GameManager.playerScoreSP[0] = GameManager.pointsToClearLevel;
				break;
			case GameManager.LEVEL_TYPE_TOYS:
			case GameManager.LEVEL_TYPE_TIMED_TOYS:
				for (int i = 0; i < GameManager.numLevelToys; i++)
					player.levelToysMade[i] = GameManager.levelToysNeeded[i];
				break;
			case GameManager.LEVEL_TYPE_TAPE:
				for (int x = 0; x < 9; x++)
					for (int y = 0; y < 9; y++)
						player.boardSpaces[x, y].breakStatus = 0;
				break;
		}
	}

	[Theory]
	[InlineData(0, GameManager.LEVEL_TYPE_POINTS)]
	[InlineData(1, GameManager.LEVEL_TYPE_TOYS)]
	[InlineData(2, GameManager.LEVEL_TYPE_TIMED_POINTS)]
	[InlineData(3, GameManager.LEVEL_TYPE_TIMED_TOYS)]
	[InlineData(4, GameManager.LEVEL_TYPE_TAPE)]
	public void A_level_is_won_when_the_goal_of_its_type_is_met_and_its_button_goes_to_the_map(int level, byte type)
	{
		Play_Level(level);
		// 120 frames pass before the goal is met, so the level is in normal play when its type is
		// checked.
		Run("frames 120");
		Assert.Equal(type, GameManager.levelType);
		Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);

		Reach_Goal();
		string screen = Run("frames 600");

		// After 600 frames the score screen must be up with Next, and A on it leads to the map.
		Assert.Equal(GameManager.GAME_STATE_LEVEL_COMPLETE_SHOW_SCORE, GameManager.toyFactoryGameState);
		Assert.Contains("\"Level Complete!\"", screen);
		Assert.Contains("\"Next\"", screen);
		Press("A", 60);
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
	}

	[Theory]
	[InlineData(0, "Out of Moves")]
	[InlineData(1, "Out of Moves")]
	[InlineData(2, "Out of Time")]
	[InlineData(3, "Out of Time")]
	[InlineData(4, "Out of Moves")]
	public void A_level_is_lost_when_moves_or_time_run_out_and_shows_the_retry_box(int level, string title)
	{
		Play_Level(level);
		if (level == 2 || level == 3)
		{
			// Timed levels get one second left and must still be in play after 30 frames; the
			// other levels have their moves set to 0.
			GameManager.roundCurrentTime = 1.0f;
			Run("frames 30");
			Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);
		}
		else
			GameManager.players[0].numMoves = 0;

		string retry = Run("frames 120");
		// The loss box must name its cause and offer Next and No, never the purchase prompt.
		Assert.DoesNotContain("Purchase More?", retry);
		Assert.Contains("\"" + title + "\"", retry);
		Assert.Contains("\"Next\"", retry);
		Assert.Contains("\"No\"", retry);
	}

	[Fact]
	public void Retry_restarts_the_level_and_No_goes_to_the_map()
	{
		Play_Level(1);
		GameManager.players[0].numMoves = 0;
		Run("frames 150");

		// Next on the loss box restarts level 1 with its 24 moves and no box open; the second
		// time, RIGHT moves to No and A there goes to the map.
		Press("A", 60);
		Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);
		Assert.Equal(24, GameManager.players[0].numMoves);
		Assert.Equal(0, GameManager.messageBoxOnScreen);

		GameManager.players[0].numMoves = 0;
		Run("frames 150");
		Press("RIGHT");
		Press("A", 60);
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
	}

	[Fact]
	public void The_round_clock_counts_down_only_while_no_box_is_open()
	{
		StartGame();
		Press("A", 60);
		GameManager.gameLevels[1].unlocked = GameManager.gameLevels[2].unlocked = true;
		Press("UP", 20);
		Press("UP", 20);
		Press("A", 120);
		// Level 2, timed, opens with 90 seconds, and after 120 frames with its objective box still
		// open the clock has not moved.
		Assert.Equal(90f, GameManager.roundCurrentTime);

		Press("A", 120);
		// Once A closes the box, the next 122 frames must take between one and three seconds off
		// the clock.
		Assert.InRange(GameManager.roundCurrentTime, 87f, 89f);
	}

	[Theory]
	[InlineData(7, 7 * 200)]
	[InlineData(25, 25 * 200)]
	public void Each_remaining_move_scores_pointsForRemainingMove(ushort moves, int bonus)
	{
		Play_Level(1);
		// Level 1 is a toy level whose goal leaves the score alone, so the whole score is the
		// bonus of 200 per move left, e.g. 7 moves give 1400; moves must end at 0.
		GameManager.players[0].numMoves = moves;
		Reach_Goal();
		Run("frames 600");

		Assert.Equal(GameManager.GAME_STATE_LEVEL_COMPLETE_SHOW_SCORE, GameManager.toyFactoryGameState);
		Assert.Equal(bonus, GameManager.playerScoreSP[0]);
		Assert.Equal(0, GameManager.players[0].numMoves);
	}

	[Theory]
	[InlineData(60f, 6 * 75)]
	[InlineData(65f, 7 * 75)]
	[InlineData(200f, 20 * 75)]
	public void Each_remaining_ten_seconds_or_part_scores_pointsForRemainingSeconds(float seconds, int bonus)
	{
		Play_Level(2);
		// Level 2 is timed points: the score is set to its points to clear, which the assertion
		// takes to be 1500, and each started ten seconds left adds 75, e.g. 65 s counts as 7 and
		// gives 525; the clock must end at 0.
		GameManager.roundCurrentTime = seconds;
		Reach_Goal();
		Run("frames 900");

		Assert.Equal(GameManager.GAME_STATE_LEVEL_COMPLETE_SHOW_SCORE, GameManager.toyFactoryGameState);
		Assert.Equal(1500 + bonus, GameManager.playerScoreSP[0]);
		Assert.Equal(0f, GameManager.roundCurrentTime);
	}

	[Fact]
	public void A_win_unlocks_the_next_level_only_and_saves_it_for_the_next_start()
	{
		Play_Level(0);
		Reach_Goal();
		Run("frames 600");
		Press("A", 60);
		// After the win and A to the map, level 1 must be unlocked and saved under gameLevel1 and
		// maxUnlockedLevel.
		Assert.True(GameManager.gameLevels[1].unlocked);
		Assert.Equal(1, PlayerPrefs.GetInt("gameLevel1", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("maxUnlockedLevel", 0));

		// A new game must keep the unlock: UP reaches level 1, and a second UP stays there because
		// level 2 is still locked.
		StartGame();
		Press("A", 60);
		Press("UP", 20);
		Assert.Equal(1, GameManager.curButtonMapLevel);
		Press("UP", 20);
		Assert.Equal(1, GameManager.curButtonMapLevel);
		Assert.False(GameManager.gameLevels[2].unlocked);
	}

	[Fact]
	public void Level_0_takes_only_the_swaps_its_tutorial_asks_for_until_it_ends()
	{
		Play_Level(0);
		Assert.Contains("\"Swap Crates\"", Run("frames 10"));

		// Each swipe uses one move: after the first 15 moves are left with tutorial step 0, and
		// after the fourth 12.
		Swipe_Left(3, 1);
		Assert.Equal(15, GameManager.players[0].numMoves);
		Assert.Equal(0, GameManager.curTutorialStep);

		// The next two swipes bring up the Swap Parts and Get More Toys steps with the tutorial
		// still on; the fourth swipe, at (4, 0), ends it and no tutorial text remains.
		Assert.Contains("\"Swap Parts\"", Swipe_Left(4, 3));
		Assert.Contains("\"Get More Toys\"", Swipe_Left(3, 1));
		Assert.True(GameManager.showTutorial);
		string screen = Swipe_Left(4, 0);

		Assert.Equal(12, GameManager.players[0].numMoves);
		Assert.False(GameManager.showTutorial);
		Assert.DoesNotContain("\"Get More Toys\"", screen);
	}
}
