/*
 * Sets up two-player rounds. Join saves the unlocked levels, lets controller 1 choose Play and the
 * level, then attaches controller 2 and joins it with Y. Play goes on through the purchase box
 * with testPurchasesSucceed set, so every round after it is paid and in multiplayer mode. Attack
 * calls Attack_Player for player 0 directly and waits for the result. Lay and Set edit either
 * board in place, and Find reports where a cell is drawn, as the screen text writes it.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Two players through the host: controller 1 plays board 0 (left), controller 2 board 1 (right).
// The game is bought through its own purchase box, with the store stand-in letting purchases succeed.
public class TwoPlayerTests : GameTest
{
	/// <summary>
	/// Holds the button for two frames and then waits 20, so each step has settled before the next.
	/// </summary>
	static string[] Tap(int pad, string button)
	{
		return new[] { "press " + pad + " " + button, "frames 2", "release " + pad + " " + button, "frames 20" };
	}

	/// <summary>Controller 1 picks Play and the map's level (unlocked in the saved settings), then controller 2 joins with Y.</summary>
	string Join(int level = 0)
	{
		Save_Unlocked_Levels(level);
		StartGame();
		Run(Tap(1, "A"));
		for (int i = 0; i < level; i++)
			Run(Tap(1, "UP"));
		Run("attach 2");
		return Run(Tap(2, "Y"));
	}

	/// <summary>Joins, buys the game with the purchase box's Yes, starts the round and closes the objective box.</summary>
	string Play(int level = 0)
	{
		Join(level);
		OuyaSDK.testPurchasesSucceed = true;
		Run(Tap(1, "A"));   // the purchase box
		Run(Tap(1, "A"));   // Yes: the game's own purchase request
		Run(Tap(1, "A"));   // the map starts the round
		// The fourth A closes the objective box, and the returned text shows both boards.
		return Run(Tap(1, "A"));
	}

	/// <summary>Launches an attack from player 0 at player 1 and runs until it has landed.</summary>
	string Attack(byte kind)
	{
		// The attack starts at once, and the 45 frames cover its flight and landing.
		host.game.Attack_Player(0, kind);
		return Run("frames 45");
	}

	static GameManager.board_item Item(int p, int x, int y)
	{
		return GameManager.players[p].items[GameManager.players[p].boardSpaces[x, y].curItem];
	}

	static void Set(int p, int x, int y, byte value, byte type = GameManager.ITEM_TYPE_BOX, int toy = 0, ushort mask = 0)
	{
		// Taken by ref, so each field write changes the stored item in the array.
		ref GameManager.board_item item = ref GameManager.players[p].items[GameManager.players[p].boardSpaces[x, y].curItem];
		item.value = value;
		item.type = type;
		item.toyID = toy;
		item.mask = mask;
		// A box gets collisionMask 1, a toy part 0, and any other type 5.
		item.collisionMask = (ushort)(type == GameManager.ITEM_TYPE_BOX ? 1 : type == GameManager.ITEM_TYPE_TOY_PART ? 0 : 5);
	}

	/// <summary>Lays board p with crates that make no match, then the given crates.</summary>
	static void Lay(int p, params (int x, int y, byte value, byte type)[] crates)
	{
		// (x + 3y) % 5 differs by 1 along a row and by 3 down a column. For example, row 0 reads
		// 0,1,2,3,4,0,... and row 1 reads 3,4,0,1,2,.... The listed crates then overwrite this
		// base.
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				Set(p, x, y, (byte)((x + 3 * y) % 5));
		foreach ((int x, int y, byte value, byte type) in crates)
			Set(p, x, y, value, type);
	}

	/// <summary>The first cell of board p that matches, as the player sees it on screen.</summary>
	static (int x, int y, string at) Find(int p, Func<GameManager.board_space, GameManager.board_item, bool> match)
	{
		// Scans column by column, so the lowest x wins first, then the lowest y.
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
			{
				GameManager.board_space space = GameManager.players[p].boardSpaces[x, y];
				// Spaces whose curItem is 81 or more are skipped. The position is written with at
				// most one decimal and a negated y in invariant culture, to match lines such as
				// "120,-45.8".
				if (space.curItem < 81 && match(space, Item(p, x, y)))
					return (x, y, string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#}", space.posX + GameManager.boardSpaceAdjustX, -(space.posY + GameManager.boardSpaceAdjustY)));
			}
		// Returns (-1, -1, null) when no cell matches, and the tests check x against -1.
		return (-1, -1, null);
	}

	static int Count(string screen, string start)
	{
		return screen.Split('\n').Count(line => line.StartsWith(start));
	}

	/// <summary>Moves controller pad's frame to (x, y) with the d-pad, holds A and taps the direction.</summary>
	void Swap(int pad, int x, int y, string direction)
	{
		// Controller pad moves frame index pad - 1. Step waits a single frame, so callers run more
		// frames afterwards for the swap to resolve.
		while (GameManager.frameX[pad - 1] != x)
			Run(Step(pad, GameManager.frameX[pad - 1] < x ? "RIGHT" : "LEFT"));
		while (GameManager.frameY[pad - 1] != y)
			Run(Step(pad, GameManager.frameY[pad - 1] < y ? "UP" : "DOWN"));
		Run("press " + pad + " A", "frames 1");
		Run(Step(pad, direction));
		Run("release " + pad + " A", "frames 1");
	}

	static string[] Step(int pad, string button)
	{
		return new[] { "press " + pad + " " + button, "frames 1", "release " + pad + " " + button, "frames 1" };
	}

	[Fact]
	public void Two_controllers_joining_on_the_unpaid_game_get_the_purchase_box_and_no_round()
	{
		string map = Join();
		// Two players on an unpaid game: A on the map opens the multiplayer purchase box.
		string box = Run(Tap(1, "A"));
		Run(Tap(1, "A"));   // Yes: the store stand-in refuses the purchase
		// The purchase was refused, so the next A opens the box again and the map stays.
		string again = Run(Tap(1, "A"));

		Assert.Contains("text \"Player 2 - Ready\"", map);
		Assert.Contains("text \"Multiplayer needs the full game. Buy it now?\"", box);
		Assert.Contains("text \"Multiplayer needs the full game. Buy it now?\"", again);
		Assert.False(GameManager.purchased);
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
	}

	[Fact]
	public void After_buying_through_the_box_each_player_gets_a_board_side_by_side()
	{
		string screen = Play();

		Assert.True(GameManager.purchased);
		Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);
		Assert.Equal(2, GameManager.numActivePlayers);
		Assert.Equal(GameManager.GAME_MODE_MP, GameManager.gameMode);
		// Both boards are scaled to 0.7. That gives 2 × 81 crates and spaces, objective bars at x
		// 120 and 1056, and one frame per board.
		Assert.Equal(0.7f, GameManager.boardScale);
		Assert.Equal(2 * 81, Count(screen, "sprite box_"));
		Assert.Equal(2 * 81, Count(screen, "sprite BoardSpace at "));
		Assert.Contains("sprite UI_Objectives_Bar at 120,-45.8", screen);
		Assert.Contains("sprite UI_Objectives_Bar at 1056,-45.8", screen);
		Assert.Equal(2, Count(screen, "sprite board_frame"));
	}

	[Fact]
	public void Each_controller_plays_and_scores_on_its_own_board()
	{
		Play();
		// Three 5s are placed at (3,4), (4,4) and (5,5). Swapping (5,5) down brings a 5 to (5,4),
		// making three in row 4.
		Lay(1, (3, 4, 5, 1), (4, 4, 5, 1), (5, 5, 5, 1));
		Swap(2, 5, 5, "DOWN");
		Run("frames 30");

		// Only player 1 scores and spends a move (15 to 14). Player 0's count is untouched.
		Assert.Equal(0, GameManager.playerScoreMP[0]);
		Assert.True(GameManager.playerScoreMP[1] > 0);
		Assert.Equal(15, GameManager.players[0].numMoves);
		Assert.Equal(14, GameManager.players[1].numMoves);
	}

	[Fact]
	public void Hide_cursor_attack_hides_the_other_players_frame_for_two_seconds()
	{
		Play();
		string landed = Attack(GameManager.ATTACK_HIDE_CURSOR);
		string later = Run("frames 120");

		Assert.Contains("sound ParticleFire", landed);
		// For the moment the attack lands, only one frame is drawn. After 120 more frames both
		// frames are back.
		Assert.Equal(1, Count(landed, "sprite board_frame"));
		Assert.Equal(2, Count(later, "sprite board_frame"));
	}

	[Fact]
	public void Pallet_attack_turns_a_crate_of_the_other_board_into_a_pallet()
	{
		Play();
		string screen = Attack(GameManager.ATTACK_MAKE_PALLET);
		// Finds the one space the attack turned into a pallet. Its sprite number is the item's
		// value plus one.
		var pallet = Find(1, (space, item) => space.type == GameManager.BOARD_SPACE_TYPE_PALLET);

		Assert.Contains("sprite Pallet_" + (Item(1, pallet.x, pallet.y).value + 1) + " at " + pallet.at + "\n", screen);
		Assert.Equal(1, Count(screen, "sprite Pallet_"));
	}

	[Fact]
	public void Shake_attack_moves_the_other_board_for_two_seconds()
	{
		string before = Play();
		string shaking = Attack(GameManager.ATTACK_SHAKE_BOARD);
		// The offset is non-zero straight after the attack.
		Assert.NotEqual(0f, GameManager.players[1].moveOffsetX);
		string after = Run("frames 90");

		Assert.Contains("sound BoardShake", shaking);
		// Of the 162 board-space lines, only 81 match the lines from before the attack, so one
		// board's spaces are drawn moved.
		Assert.Equal(81, shaking.Split('\n').Intersect(before.Split('\n')).Count(line => line.StartsWith("sprite BoardSpace at ")));
		Assert.Equal(0f, GameManager.players[1].moveOffsetX);
		// After 90 frames the offset is back to 0 and every space is drawn as before.
		Assert.Equal(before.Split('\n').Where(line => line.StartsWith("sprite BoardSpace")), after.Split('\n').Where(line => line.StartsWith("sprite BoardSpace")));
	}

	[Fact]
	public void Freeze_attack_locks_a_power_up_under_a_frozen_particle_until_it_is_removed()
	{
		Play();
		// The column power-up at (6,2) is the only power-up on board 1.
		Lay(1, (6, 2, 3, GameManager.ITEM_TYPE_POWERUP_COL));
		Attack(GameManager.ATTACK_FREEZE_ITEMS);
		string screen = Run("frames 300");
		// After 300 frames the frozen power-up is still locked, and both frames are drawn.
		var frozen = Find(1, (space, item) => item.locked);
		GameManager.PoolParticle ice = host.game.particlePool.First(p => p.id == GameManager.PARTICLE_FROZEN && p.gameObject.activeSelf);

		Assert.Equal(2, Count(screen, "sprite board_frame"));
		Assert.Equal((6, 2), (frozen.x, frozen.y));
		// The ice particle points at that item and sits at the space's x position.
		Assert.Equal(GameManager.players[1].boardSpaces[frozen.x, frozen.y].curItem, ice.itemToAttack);
		Assert.Equal(GameManager.players[1].boardSpaces[frozen.x, frozen.y].posX, ice.gameObject.transform.position.x);
		// Removing the item turns the particle off and unlocks the board.
		host.game.Item_Removed(1, frozen.x, frozen.y, false);
		Assert.False(ice.gameObject.activeSelf);
		Assert.Equal(-1, Find(1, (space, item) => item.locked).x);
	}

	[Fact]
	public void Barricade_attack_puts_a_barricade_on_the_other_board()
	{
		Play();
		string screen = Attack(GameManager.ATTACK_MAKE_BARRICADE);
		var barricade = Find(1, (space, item) => space.type == GameManager.BOARD_SPACE_TYPE_BARRICADE);

		Assert.Equal(GameManager.ITEM_TYPE_BARRICADE, Item(1, barricade.x, barricade.y).type);
		Assert.Contains("sprite BoardSpace_Barricade0 at " + barricade.at + "\n", screen);
	}

	[Fact]
	public void On_a_toy_level_the_toy_attack_breaks_a_toy_of_the_other_board_to_one_part()
	{
		Play(1);
		// Mask 0x07 has three bits set, so toy 1 shows three parts before the attack and one
		// after.
		Set(1, 4, 4, 0, GameManager.ITEM_TYPE_TOY_PART, 1, 0x07);
		string before = Run("frames 1");
		string screen = Attack(GameManager.ATTACK_BREAK_TOY);

		Assert.Equal(3, Count(before, "sprite Toy1Part"));
		Assert.Equal(1, Count(screen, "sprite Toy1Part"));
	}

	[Fact]
	public void On_a_tape_level_the_toy_attack_fixes_broken_tape_of_the_other_board()
	{
		Play(4);
		var tape = Find(1, (space, item) => space.isTape);
		// breakStatus 1 shows the Tape1 sprite. The attack sets the tape to 3, which draws no
		// Tape1.
		GameManager.players[1].boardSpaces[tape.x, tape.y].breakStatus = 1;
		string before = Run("frames 1");
		string screen = Attack(GameManager.ATTACK_BREAK_TOY);

		Assert.Equal(1, Count(before, "sprite BoardSpace_Tape1"));
		Assert.Equal(0, Count(screen, "sprite BoardSpace_Tape1"));
		Assert.Equal(3, GameManager.players[1].boardSpaces[tape.x, tape.y].breakStatus);
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(1, false)]
	[InlineData(4, false)]
	public void The_toy_attack_launches_nothing_on_points_levels_nor_without_a_toy_or_broken_tape(int level, bool toyOnBoard)
	{
		Play(level);
		if (toyOnBoard)
			Set(1, 4, 4, 0, GameManager.ITEM_TYPE_TOY_PART, 1, 0x07);
		string screen = Attack(GameManager.ATTACK_BREAK_TOY);

		Assert.Equal(0f, GameManager.players[0].attackTimer);
		Assert.DoesNotContain("sound Particle", screen);
	}

	[Fact]
	public void An_attacker_waits_a_second_before_its_next_attack()
	{
		Play();
		// The first attack starts the attacker's wait, so the barricade attack right after it does
		// nothing.
		host.game.Attack_Player(0, GameManager.ATTACK_MAKE_PALLET);
		Attack(GameManager.ATTACK_MAKE_BARRICADE);
		Assert.Equal(-1, Find(1, (space, item) => space.type == GameManager.BOARD_SPACE_TYPE_BARRICADE).x);

		// After the 45 frames of Attack plus 30 more, the wait is over and a barricade lands.
		Run("frames 30");
		Attack(GameManager.ATTACK_MAKE_BARRICADE);
		Assert.NotEqual(-1, Find(1, (space, item) => space.type == GameManager.BOARD_SPACE_TYPE_BARRICADE).x);
	}

	[Fact]
	public void The_attack_particle_flies_to_its_item_wherever_it_moves_until_it_is_removed()
	{
		Play();
		host.game.Attack_Player(0, GameManager.ATTACK_MAKE_PALLET);
		GameManager.PoolParticle fireball = host.game.particlePool.First(p => p.id == GameManager.PARTICLE_ATTACK_BLUE_FIREBALL && p.gameObject.activeSelf);
		Transform target = fireball.gameObject.GetComponent<EffectSettings>().Target.transform;
		// Taken by ref, so the moves below change the item the fireball aims at.
		ref GameManager.board_item item = ref GameManager.players[1].items[fireball.itemToAttack];

		item.posY += 50;
		Run("frames 1");
		// The target follows the item every frame, at its position plus itemSpacingHalf, with y
		// negated.
		Assert.Equal(item.posX + GameManager.itemSpacingHalf, target.position.x);
		Assert.Equal(-item.posY - GameManager.itemSpacingHalf, target.position.y);

		// Once the item's value is 255, the target stops following its moves.
		item.value = 255;
		item.posY += 50;
		Run("frames 1");
		Assert.NotEqual(-item.posY - GameManager.itemSpacingHalf, target.position.y);
	}

	[Theory]
	[InlineData(false, "Player 2\\nWins!")]
	[InlineData(true, "Tie Game!")]
	public void Only_the_goal_ends_a_two_player_round_and_shows_the_winner_or_a_tie(bool both, string title)
	{
		Play();
		// Running out of moves does not end a two-player round.
		GameManager.players[0].numMoves = GameManager.players[1].numMoves = 0;
		Run("frames 60");
		Assert.Equal(GameManager.GAME_STATE_NORMAL_PLAY, GameManager.toyFactoryGameState);

		// Reaching the goal does. One player at the goal wins, and both at the goal is a tie.
		GameManager.playerScoreMP[1] = GameManager.pointsToClearLevel;
		if (both)
			GameManager.playerScoreMP[0] = GameManager.pointsToClearLevel;
		string screen = Run("frames 60");

		Assert.Contains("text \"" + title + "\"", screen);
		Assert.Equal(GameManager.GAME_STATE_LEVEL_COMPLETE_SHOW_SCORE, GameManager.toyFactoryGameState);
	}

	[Fact]
	public void A_two_player_round_with_both_controllers_lands_an_attack_and_names_the_winner()
	{
		Play();
		// Controller 1's swap on board 0 lines up a row power-up with two 5s, which launches an
		// attack at player 1.
		Lay(0, (3, 4, 5, GameManager.ITEM_TYPE_BOX), (4, 4, 5, GameManager.ITEM_TYPE_POWERUP_ROW), (5, 5, 5, GameManager.ITEM_TYPE_BOX));
		Lay(1, (3, 4, 5, GameManager.ITEM_TYPE_BOX), (4, 4, 5, GameManager.ITEM_TYPE_BOX), (5, 5, 5, GameManager.ITEM_TYPE_BOX));
		Swap(1, 5, 5, "DOWN");
		string fired = Run("frames 60");
		GameManager.Player attacked = GameManager.players[1];

		Assert.True(fired.Contains("sound Particle") || fired.Contains("sound BoardShake"));
		// The attack kind is not known in advance, so any of its effects counts: a hidden cursor,
		// a moving board, a locked item, a pallet or a barricade.
		Assert.True(attacked.cursorHiddenTimer > 0 || attacked.attackBoardMoveTimer > 0
			|| Find(1, (space, item) => item.locked || space.type == GameManager.BOARD_SPACE_TYPE_PALLET || space.type == GameManager.BOARD_SPACE_TYPE_BARRICADE).x >= 0);

		// Player 1 is set 10 points short of the goal, so its three-crate line passes it and ends
		// the round in player 2's favour.
		GameManager.playerScoreMP[1] = GameManager.pointsToClearLevel - 10;
		Swap(2, 5, 5, "DOWN");
		string end = Run("frames 90");

		Assert.Contains("text \"Player 2\\nWins!\"", end);
	}
}
