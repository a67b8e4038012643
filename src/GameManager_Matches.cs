/*
 * Resolves matches on each player's board, with all state held in players[playerID].boardSpaces
 * and items; a space whose curItem is numBoardItems or above is empty. Check_For_Collisions runs
 * Game_Item_Collision on every space, and that method flags matched items with awaitingRemoval and
 * sets the player's needToRemoveItems. Item_Removed applies each item's effect as it leaves the
 * board. Line power-ups give their neighbours staggered removeTimer values, which
 * Check_For_Pieces_With_Timed_Removed counts down each frame before flagging those items in turn.
 * Runs of three or more can promote an item through Item_Becomes_PowerUp instead of removing it.
 * Find_First_Spot_For_Move, Find_Color_For_Forced_Move and Make_Move_Available together swap items
 * so that a match of three exists.
 */
using UnityEngine;
using static OuyaSDK;

public partial class GameManager : MonoBehaviour, IRequestPurchaseListener, IRequestReceiptsListener
{
	/// <summary>
	/// Looks for the first three spaces in a line that are all playable (not NULL, BARRICADE or
	/// PALLET) and all hold an item. It scans columns x from 0 and, within each column, rows y from
	/// 0. dir 1 means the run goes right from (c, d) and dir 2 means it goes down. Colours are not
	/// compared, so the run only needs to be occupied. On failure it returns false with c and d at
	/// -1 and dir at 0.
	/// </summary>
	public bool Find_First_Spot_For_Move(byte playerID, out int c, out int d, out byte dir)
	{
		c = -1;
		d = -1;
		dir = 0;
		for (ushort x = 0; x < BOARD_WIDTH; x++)
		{
			for (ushort y = 0; y < BOARD_HEIGHT; y++)
			{
				// Unplayable start spaces are skipped, and so is any space whose curItem is not a
				// valid item index.
				if (players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_NULL || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_BARRICADE || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_PALLET)
				{
					continue;
				}
				byte itemIndex = players[playerID].boardSpaces[x, y].curItem;
				if (itemIndex >= numBoardItems)
				{
					continue;
				}
				int next = -1;
				// The horizontal run is tried first and only while x < 7. It needs spaces x+1 and
				// x+2 in the same row to be playable and filled, so at a given start a horizontal
				// run wins over a vertical one.
				if (x < 7)
				{
					next = x + 1;
					if (players[playerID].boardSpaces[next, y].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[next, y].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[next, y].type != BOARD_SPACE_TYPE_PALLET)
					{
						byte itemIndex2 = players[playerID].boardSpaces[next, y].curItem;
						if (itemIndex2 < numBoardItems)
						{
							// next now points at x+2, the third space of the run.
							next++;
							if (players[playerID].boardSpaces[next, y].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[next, y].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[next, y].type != BOARD_SPACE_TYPE_PALLET)
							{
								itemIndex2 = players[playerID].boardSpaces[next, y].curItem;
								if (itemIndex2 < numBoardItems)
								{
									dir = 1;
									c = x;
									d = y;
									return true;
								}
							}
						}
					}
				}
				// The vertical check mirrors the horizontal one, using y+1 and y+2.
				if (y < 7)
				{
					next = y + 1;
					if (players[playerID].boardSpaces[x, next].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[x, next].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[x, next].type != BOARD_SPACE_TYPE_PALLET)
					{
						byte itemIndex2 = players[playerID].boardSpaces[x, next].curItem;
						if (itemIndex2 < numBoardItems)
						{
							next++;
							if (players[playerID].boardSpaces[x, next].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[x, next].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[x, next].type != BOARD_SPACE_TYPE_PALLET)
							{
								itemIndex2 = players[playerID].boardSpaces[x, next].curItem;
								if (itemIndex2 < numBoardItems)
								{
									dir = 2;
									c = x;
									d = y;
									return true;
								}
							}
						}
					}
				}
			}
		}
		// No start space had two filled playable spaces after it to the right or below.
		return false;
	}

	/// <summary>
	/// Forces a match by recolouring the run that Find_First_Spot_For_Move finds. Each of the run's
	/// three items that is not forcedColor is swapped through Swap_Items with a forcedColor item
	/// from elsewhere on the board. It returns true only when all three run spaces end up holding
	/// forcedColor, and swaps already made stay in place when it returns false. Example: a run
	/// holding colours 2, 4, 2 with forcedColor 2 counts the first, swaps a 2 into the middle,
	/// counts the third, and 3 &gt; 2 returns true.
	/// </summary>
	public bool Make_Move_Available(byte playerID)
	{
		bool success = false;
		byte itemIndex;
		byte matchCount = 0;
		if (!Find_First_Spot_For_Move(playerID, out var rootX, out var rootY, out var dir))
		{
			return false;
		}
		// forcedColor is a colour with at least three items on the board, so in principle there
		// are enough items of it to fill the run.
		sbyte forcedColor = Find_Color_For_Forced_Move(playerID);
		if (forcedColor < 0)
		{
			return false;
		}
		// x and y are a search cursor shared by all three run positions. Each search resumes one
		// space past the last item taken instead of restarting at (0, 0), so earlier source spaces
		// are not revisited.
		int x = 0;
		int y = 0;
		success = false;
		// dir is 1 or 2 here, because dir 0 only comes with a false return; any value other than 1
		// is treated as vertical.
		if (dir == 1)
		{
			for (int i = 0; i < 3; i++)
			{
				itemIndex = players[playerID].boardSpaces[rootX + i, rootY].curItem;
				if (itemIndex >= numBoardItems)
				{
					continue;
				}
				// A run item of another colour is replaced by the first forcedColor item the
				// cursor reaches, scanning y within each column x.
				if (players[playerID].items[itemIndex].value != forcedColor)
				{
					success = false;
					while (x < BOARD_WIDTH && !success)
					{
						while (y < BOARD_HEIGHT)
						{
							// The three run spaces are never used as sources, otherwise a swap
							// could pull a matching item back out of the run.
							if (y == rootY && x >= rootX && x <= rootX + 2)
							{
								y++;
								continue;
							}
							if (players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_NULL || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_BARRICADE || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_PALLET)
							{
								y++;
								continue;
							}
							itemIndex = players[playerID].boardSpaces[x, y].curItem;
							if (itemIndex < numBoardItems && players[playerID].items[itemIndex].value == forcedColor)
							{
								matchCount += 1;
								// The swap puts the forcedColor item into run space rootX + i.
								// Setting success stops the outer while, so only one item is moved
								// per run space.
								Swap_Items(playerID, x, y, rootX + i, rootY, true);
								success = true;
								y++;
								break;
							}
							y++;
						}
						// When a column is finished the cursor moves to the top of the next one.
						// Once x passes BOARD_WIDTH no source is left, and this run space goes
						// uncounted.
						if (y >= BOARD_HEIGHT)
						{
							y = 0;
							x++;
						}
					}
				}
				else
				{
					matchCount += 1;
				}
			}
		}
		else
		{
			// Vertical run: the same search as above, with the run at (rootX, rootY + i).
			for (int i = 0; i < 3; i++)
			{
				itemIndex = players[playerID].boardSpaces[rootX, rootY + i].curItem;
				if (itemIndex >= numBoardItems)
				{
					continue;
				}
				if (players[playerID].items[itemIndex].value != forcedColor)
				{
					success = false;
					while (x < BOARD_WIDTH && !success)
					{
						while (y < BOARD_HEIGHT)
						{
							if (x == rootX && y >= rootY && y <= rootY + 2)
							{
								y++;
								continue;
							}
							if (players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_NULL || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_BARRICADE || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_PALLET)
							{
								y++;
								continue;
							}
							itemIndex = players[playerID].boardSpaces[x, y].curItem;
							if (itemIndex < numBoardItems && players[playerID].items[itemIndex].value == forcedColor)
							{
								matchCount += 1;
								Swap_Items(playerID, x, y, rootX, rootY + i, true);
								success = true;
								y++;
								break;
							}
							y++;
						}
						if (y >= BOARD_HEIGHT)
						{
							y = 0;
							x++;
						}
					}
				}
				else
				{
					matchCount += 1;
				}
			}
		}
		// matchCount reaches 3 only if every run space holds forcedColor, whether from the start
		// or after a swap.
		return matchCount > 2;
	}

	/// <summary>
	/// Returns the lowest colour value from 0 to 5 carried by at least three items on playable
	/// spaces, or -1 when no colour reaches three. Counting for a colour stops at its third item.
	/// Example: two items of colour 0 and three of colour 1 give 1.
	/// </summary>
	public sbyte Find_Color_For_Forced_Move(byte playerID)
	{
		for (sbyte s = 0; s < 6; s++)
		{
			byte b = 0;
			for (ushort x = 0; x < BOARD_WIDTH; x++)
			{
				for (ushort y = 0; y < BOARD_HEIGHT; y++)
				{
					if (players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_NULL || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_BARRICADE || players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_PALLET)
					{
						continue;
					}
					byte itemIndex = players[playerID].boardSpaces[x, y].curItem;
					if (itemIndex < numBoardItems && players[playerID].items[itemIndex].value == s)
					{
						b++;
						if (b > 2)
						{
							return s;
						}
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Always reports that no item can fall.
	/// </summary>
	public bool Item_Can_Fall()
	{
		return false;
	}

	/// <summary>
	/// Runs Game_Item_Collision on every space with no second position, so toy parts are never
	/// merged in this pass. justBecamePowerUp is cleared beforehand so no flag left from earlier
	/// shields an item. It is cleared again afterwards, so items promoted during this pass are
	/// protected from neighbours' run walks only while the pass lasts.
	/// </summary>
	public void Check_For_Collisions(byte playerID)
	{
		for (ushort i = 0; i < numBoardItems; i++)
		{
			players[playerID].items[i].justBecamePowerUp = false;
		}
		for (ushort x = 0; x < BOARD_WIDTH; x++)
		{
			for (ushort y = 0; y < BOARD_HEIGHT; y++)
			{
				Game_Item_Collision(playerID, x, y, -1, -1);
			}
		}
		for (ushort i = 0; i < numBoardItems; i++)
		{
			players[playerID].items[i].justBecamePowerUp = false;
		}
	}

	/// <summary>
	/// Per-frame countdown for items given a removeTimer by line power-ups or by Level_5_PowerUp.
	/// Each positive timer loses frametime, and an item whose timer reaches zero or below is
	/// flagged for non-primary removal. Example: with frametime 0.02, a timer of 0.03125 is still
	/// positive after the first call and is flagged on the second.
	/// </summary>
	public void Check_For_Pieces_With_Timed_Removed(byte playerID)
	{
		// Both values are rebuilt from scratch on every call, so they are reset before the scan.
		// itemsCountingDownToBeRemoved ends true only if some timer is still above zero.
		players[playerID].itemsCountingDownToBeRemoved = false;
		players[playerID].numTapeReamaing = 0;
		for (ushort x = 0; x < BOARD_WIDTH; x++)
		{
			for (ushort y = 0; y < BOARD_HEIGHT; y++)
			{
				if (players[playerID].boardSpaces[x, y].type != BOARD_SPACE_TYPE_NULL)
				{
					byte itemIndex = players[playerID].boardSpaces[x, y].curItem;
					if (itemIndex < numBoardItems && players[playerID].items[itemIndex].removeTimer > 0f)
					{
						players[playerID].items[itemIndex].removeTimer -= frametime;
						if (players[playerID].items[itemIndex].removeTimer > 0f)
						{
							players[playerID].itemsCountingDownToBeRemoved = true;
						}
						else
						{
							players[playerID].items[itemIndex].awaitingRemoval = true;
							players[playerID].items[itemIndex].awaitingRemovalPrimary = false;
							players[playerID].needToRemoveItems = true;
						}
					}
				}
				// Tape is counted for every space, NULL ones included, whatever item sits there; a
				// tape space counts while its breakStatus is not zero.
				if (players[playerID].boardSpaces[x, y].isTape && players[playerID].boardSpaces[x, y].breakStatus != 0)
				{
					players[playerID].numTapeReamaing++;
				}
			}
		}
	}

	/// <summary>
	/// Applies a level-five effect based on the item at (a, b): its value picks which items are hit
	/// and its type picks the effect. The attack square is set to (a, b) and Attack_Player fires
	/// with ATTACK_BREAK_TOY before the type is checked, so the attack happens even when false is
	/// returned. It returns false for a NULL space, an empty space, or an item type with no effect
	/// here.
	/// </summary>
	public bool Level_5_PowerUp(byte playerID, int a, int b)
	{
		byte itemIndex2 = 0;
		ushort toggle = 0;
		if (players[playerID].boardSpaces[a, b].type == BOARD_SPACE_TYPE_NULL)
		{
			return false;
		}
		byte itemIndex = players[playerID].boardSpaces[a, b].curItem;
		if (itemIndex >= numBoardItems)
		{
			return false;
		}
		byte value = players[playerID].items[itemIndex].value;
		players[playerID].attackSquareX = (ushort)a;
		players[playerID].attackSquareY = (ushort)b;
		Attack_Player(playerID, ATTACK_BREAK_TOY);
		switch (players[playerID].items[itemIndex].type)
		{
		// A box marks every box, line power-up and pallet item of the same value for non-primary
		// removal, including the item at (a, b) itself. It draws a line particle from (a, b) to
		// each marked item.
		case ITEM_TYPE_BOX:
			for (ushort x = 0; x < BOARD_WIDTH; x++)
			{
				for (ushort y = 0; y < BOARD_HEIGHT; y++)
				{
					if (players[playerID].boardSpaces[x, y].type == BOARD_SPACE_TYPE_NULL)
					{
						continue;
					}
					itemIndex2 = players[playerID].boardSpaces[x, y].curItem;
					if (itemIndex2 < numBoardItems && (players[playerID].items[itemIndex2].type == ITEM_TYPE_BOX || players[playerID].items[itemIndex2].type == ITEM_TYPE_POWERUP_COL || players[playerID].items[itemIndex2].type == ITEM_TYPE_POWERUP_ROW || players[playerID].items[itemIndex2].type == ITEM_TYPE_PALLET) && players[playerID].items[itemIndex2].value == value)
					{
						players[playerID].items[itemIndex2].awaitingRemoval = true;
						players[playerID].items[itemIndex2].awaitingRemovalPrimary = false;
						players[playerID].needToRemoveItems = true;
						Platform_Play_Line_Particle(PARTICLE_LINE_BREAK, players[playerID].items[itemIndex].posX + itemSpacingHalf, 0f - players[playerID].items[itemIndex].posY - itemSpacingHalf, 101f, players[playerID].boardSpaces[x, y].posX + itemSpacingHalf, 0f - players[playerID].boardSpaces[x, y].posY - itemSpacingHalf, 0);
					}
				}
			}
			return true;
		// A line power-up turns every same-valued box, line power-up or pallet item into a line
		// power-up and gives each a rising removeTimer. Check_For_Pieces_With_Timed_Removed then
		// sets them off one after another, and each fires its own line in Item_Removed.
		case ITEM_TYPE_POWERUP_ROW:
		case ITEM_TYPE_POWERUP_COL:
			players[playerID].itemsCountingDownToBeRemoved = true;
			// Timers run 0.75, 0.79, 0.83 and so on in scan order, rising by 0.04 per converted
			// item.
			float timer = 0.75f;
			for (ushort x = 0; x < BOARD_WIDTH; x++)
			{
				for (ushort y = 0; y < BOARD_HEIGHT; y++)
				{
					if (players[playerID].boardSpaces[x, y].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[x, y].type != BOARD_SPACE_TYPE_PALLET)
					{
						itemIndex2 = players[playerID].boardSpaces[x, y].curItem;
						if (itemIndex2 < numBoardItems && (players[playerID].items[itemIndex2].type == ITEM_TYPE_BOX || players[playerID].items[itemIndex2].type == ITEM_TYPE_POWERUP_COL || players[playerID].items[itemIndex2].type == ITEM_TYPE_POWERUP_ROW || players[playerID].items[itemIndex2].type == ITEM_TYPE_PALLET) && players[playerID].items[itemIndex2].value == value)
						{
							// With toggle starting at 0, the first converted item becomes a column
							// power-up, the next a row, and so on.
							players[playerID].items[itemIndex2].type = ITEM_TYPE_POWERUP_ROW;
							if (toggle == 0)
							{
								players[playerID].items[itemIndex2].type = ITEM_TYPE_POWERUP_COL;
							}
							// toggle flips between 0 and 1 to alternate the types.
							toggle = (byte)((toggle + 1) % 2);
							players[playerID].items[itemIndex2].removeTimer = timer;
							Start_Animation(players[playerID].items[itemIndex2].posX, players[playerID].items[itemIndex2].posY, 5f, 5f, 0, boxBreakAnimations[curBoxBreakAnimation]);
							timer += 0.04f;
						}
					}
				}
			}
			return true;
		// A toy part completes every toy part on the board by setting its mask to its toy's
		// completeMask; nothing is removed here.
		case ITEM_TYPE_TOY_PART:
			for (ushort x = 0; x < BOARD_WIDTH; x++)
			{
				for (ushort y = 0; y < BOARD_HEIGHT; y++)
				{
					if (players[playerID].boardSpaces[x, y].type != BOARD_SPACE_TYPE_NULL)
					{
						itemIndex2 = players[playerID].boardSpaces[x, y].curItem;
						if (itemIndex2 < numBoardItems && players[playerID].items[itemIndex2].type == ITEM_TYPE_TOY_PART)
						{
							players[playerID].items[itemIndex2].mask = toys[players[playerID].items[itemIndex2].toyID].completeMask;
							Start_Animation(players[playerID].items[itemIndex2].posX, players[playerID].items[itemIndex2].posY, 5f, 5f, 0, boxBreakAnimations[curBoxBreakAnimation]);
						}
					}
				}
			}
			return true;
		}
		// Any other item type has no level-five effect.
		return false;
	}

	/// <summary>
	/// Resolves a match for the item at (x, y). For a box or line power-up, Count_Matching_Items
	/// supplies countX and countY. In each direction whose count is above 1, the run is walked
	/// outward, marking same-valued neighbours whose collisionMask shares a bit with this item's.
	/// The item itself is then promoted, or marked as the primary removal. For a toy part, (x2, y2)
	/// is the space it met, and a negative coordinate means there is none.
	/// </summary>
	public void Game_Item_Collision(byte playerID, int x, int y, int x2, int y2)
	{
		byte itemIndex = players[playerID].boardSpaces[x, y].curItem;
		if (itemIndex >= numBoardItems)
		{
			return;
		}
		ushort type = players[playerID].items[itemIndex].type;
		switch (type)
		{
		case ITEM_TYPE_BOX:
		case ITEM_TYPE_POWERUP_ROW:
		case ITEM_TYPE_POWERUP_COL:
		{
			int value = players[playerID].items[itemIndex].value;
			ushort collisionMask = players[playerID].items[itemIndex].collisionMask;
			Count_Matching_Items(playerID, x, y, value, type, collisionMask, out var countX, out var countY);
			if (countX <= 1 && countY <= 1)
			{
				break;
			}
			int pos;
			if (countX > 1)
			{
				pos = x - 1;
				// Each walk stops at the first empty space, different value, or mask with no
				// shared bit. Items already awaiting removal or just promoted keep their flags.
				while (pos >= 0)
				{
					byte itemIndex3 = players[playerID].boardSpaces[pos, y].curItem;
					if (itemIndex3 >= numBoardItems || players[playerID].items[itemIndex3].value != value || (players[playerID].items[itemIndex3].collisionMask & collisionMask) == 0)
					{
						break;
					}
					if (!players[playerID].items[itemIndex3].awaitingRemoval && !players[playerID].items[itemIndex3].justBecamePowerUp)
					{
						players[playerID].items[itemIndex3].awaitingRemoval = true;
						players[playerID].items[itemIndex3].awaitingRemovalPrimary = false;
						players[playerID].needToRemoveItems = true;
					}
					pos--;
				}
				for (pos = x + 1; pos < BOARD_WIDTH; pos++)
				{
					byte itemIndex3 = players[playerID].boardSpaces[pos, y].curItem;
					if (itemIndex3 >= numBoardItems || players[playerID].items[itemIndex3].value != value || (players[playerID].items[itemIndex3].collisionMask & collisionMask) == 0)
					{
						break;
					}
					if (!players[playerID].items[itemIndex3].awaitingRemoval && !players[playerID].items[itemIndex3].justBecamePowerUp)
					{
						players[playerID].items[itemIndex3].awaitingRemoval = true;
						players[playerID].items[itemIndex3].awaitingRemovalPrimary = false;
						players[playerID].needToRemoveItems = true;
					}
				}
			}
			if (countY > 1)
			{
				pos = y - 1;
				while (pos >= 0)
				{
					byte itemIndex3 = players[playerID].boardSpaces[x, pos].curItem;
					if (itemIndex3 >= numBoardItems || players[playerID].items[itemIndex3].value != value || (players[playerID].items[itemIndex3].collisionMask & collisionMask) == 0)
					{
						break;
					}
					if (!players[playerID].items[itemIndex3].awaitingRemoval && !players[playerID].items[itemIndex3].justBecamePowerUp)
					{
						players[playerID].items[itemIndex3].awaitingRemoval = true;
						players[playerID].items[itemIndex3].awaitingRemovalPrimary = false;
						players[playerID].needToRemoveItems = true;
					}
					pos--;
				}
				for (pos = y + 1; pos < BOARD_HEIGHT; pos++)
				{
					byte itemIndex3 = players[playerID].boardSpaces[x, pos].curItem;
					if (itemIndex3 >= numBoardItems || players[playerID].items[itemIndex3].value != value || (players[playerID].items[itemIndex3].collisionMask & collisionMask) == 0)
					{
						break;
					}
					if (!players[playerID].items[itemIndex3].awaitingRemoval && !players[playerID].items[itemIndex3].justBecamePowerUp)
					{
						players[playerID].items[itemIndex3].awaitingRemoval = true;
						players[playerID].items[itemIndex3].awaitingRemovalPrimary = false;
						players[playerID].needToRemoveItems = true;
					}
				}
			}
			// Only a run of three or more with canBecomePowerUp set can promote. The break at the
			// end of this block skips the primary-removal marking below.
			if (players[playerID].items[itemIndex].canBecomePowerUp)
			{
				if (countX >= 3 || countY >= 3)
				{
					// An item that is already a line power-up fires at once instead of only being
					// promoted.
					if (type == ITEM_TYPE_POWERUP_COL || type == ITEM_TYPE_POWERUP_ROW)
					{
						// With a run of four or more it fires as a row through Item_Removed, then
						// gets its space and value back so Item_Becomes_PowerUp can upgrade it. A
						// run of exactly four turns it into a level-five power-up.
						if (countX >= 4 || countY >= 4)
						{
							players[playerID].items[itemIndex].type = ITEM_TYPE_POWERUP_ROW;
							// Item_Removed empties the space and nulls the value, so both are
							// saved first and restored after it returns.
							byte savedItem = players[playerID].boardSpaces[x, y].curItem;
							byte savedValue = players[playerID].items[itemIndex].value;
							Item_Removed(playerID, x, y, false);
							players[playerID].boardSpaces[x, y].curItem = savedItem;
							players[playerID].items[itemIndex].value = savedValue;
							Item_Becomes_PowerUp(playerID, x, y, type, countX, countY);
						}
						else
						{
							// With a run of three it first fires along the other axis: a column
							// power-up fires as a row and a row power-up fires as a column.
							players[playerID].items[itemIndex].type = ITEM_TYPE_POWERUP_COL;
							if (type == ITEM_TYPE_POWERUP_COL)
							{
								players[playerID].items[itemIndex].type = ITEM_TYPE_POWERUP_ROW;
							}
							byte savedItem = players[playerID].boardSpaces[x, y].curItem;
							byte savedValue = players[playerID].items[itemIndex].value;
							Item_Removed(playerID, x, y, false);
							// Its own type is restored and it is marked for removal, so its own
							// line fires too when it is removed, giving a cross.
							players[playerID].items[itemIndex].type = (byte)type;
							players[playerID].boardSpaces[x, y].curItem = savedItem;
							players[playerID].items[itemIndex].value = savedValue;
							players[playerID].items[itemIndex].awaitingRemoval = true;
							players[playerID].needToRemoveItems = true;
						}
					}
					else
					{
						// A box is promoted, and the break below skips the removal marking, so it
						// stays on the board.
						Item_Becomes_PowerUp(playerID, x, y, type, countX, countY);
					}
					break;
				}
			}
			// The item that started the match becomes the primary removal, which is what lets
			// Item_Removed drop a toy part in its place. A flag already set by a neighbour's walk
			// is kept as non-primary.
			if (!players[playerID].items[itemIndex].awaitingRemoval)
			{
				players[playerID].items[itemIndex].awaitingRemoval = true;
				players[playerID].items[itemIndex].awaitingRemovalPrimary = true;
			}
			players[playerID].needToRemoveItems = true;
			break;
		}
		case ITEM_TYPE_TOY_PART:
		{
			// Toy parts merge only when a second position is given. Check_For_Collisions passes
			// -1, so it never reaches the merge.
			if (x2 < 0 || y2 < 0)
			{
				break;
			}
			byte itemIndex2 = players[playerID].boardSpaces[x2, y2].curItem;
			// The target must be a toy part of the same toy whose mask shares no bit with this
			// part's mask. The masks are ORed into the target, so masks 1 and 2 give 3.
			if (itemIndex2 < numBoardItems && (players[playerID].items[itemIndex2].mask & players[playerID].items[itemIndex].mask) == 0 && players[playerID].items[itemIndex2].toyID == players[playerID].items[itemIndex].toyID && players[playerID].items[itemIndex2].type == type)
			{
				players[playerID].items[itemIndex2].mask |= players[playerID].items[itemIndex].mask;
				// A complete toy plays its creation sound. Moves are earned for every merged
				// piece, and the moving part is taken off its space through Item_Removed.
				if (players[playerID].items[itemIndex2].mask == toys[players[playerID].items[itemIndex2].toyID].completeMask)
				{
					Play_Sound_By_Index(toys[players[playerID].items[itemIndex2].toyID].soundCreate, toys[players[playerID].items[itemIndex2].toyID].soundIndex);
				}
				Moves_Earned(playerID, players[playerID].items[itemIndex2].posX - 15f, players[playerID].items[itemIndex2].posY - 25f, gameLevels[gameLevel].numMovesPerToyPiece);
				Item_Removed(playerID, x, y, false);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Takes the item at (x, y) off the board and applies its effect by type; an empty space is
	/// ignored. Awaiting flags and inMotion are cleared first. A locked item is unlocked, its
	/// frozen particle is replaced by a break burst, and then its type's branch runs. primary
	/// matters only for boxes.
	/// </summary>
	public void Item_Removed(byte playerID, int x, int y, bool primary)
	{
		byte b = players[playerID].boardSpaces[x, y].curItem;
		if (b >= numBoardItems)
		{
			return;
		}
		// lowEnd and highEnd mark the two ends of a line power-up's particle beams.
		int lowEnd = x;
		int highEnd = x;
		byte itemIndex;
		float timer;
		players[playerID].items[b].awaitingRemoval = false;
		players[playerID].items[b].awaitingRemovalPrimary = false;
		players[playerID].items[b].inMotion = false;
		if (players[playerID].items[b].locked)
		{
			players[playerID].items[b].locked = false;
			Platform_Clear_Frozen_Particle(playerID, b);
			Platform_Play_Explosion_Particle(PARTICLE_FROZEN_BREAK, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 100f);
		}
		switch (players[playerID].items[b].type)
		{
		case ITEM_TYPE_BOX:
			players[playerID].items[b].value = ITEM_NULL_VALUE;
			// The space is emptied unless toys may be created, this is the primary removal, and y
			// > 0. In that case Drop_Toy_Part takes over the space instead.
			if (players[playerID].okToCreateToy && primary && y > 0)
			{
				Drop_Toy_Part(playerID, x, y);
			}
			else
			{
				players[playerID].boardSpaces[x, y].curItem = numBoardItems;
			}
			Points_Earned(playerID, players[playerID].items[b].posX - 15f, players[playerID].items[b].posY - 25f);
			// curBoxBreakAnimation is a single index shared by all players, cycling from 0 to
			// NUM_BOX_BREAK_ANIMATIONS - 1.
			if (++curBoxBreakAnimation >= NUM_BOX_BREAK_ANIMATIONS)
			{
				curBoxBreakAnimation = 0;
			}
			// Tape breaks in layers: breakStatus is halved on each removal here. The tape sound
			// and particle play on the removal that takes it from 1 to 0, for example going from 2
			// to 1 and then to 0.
			if (players[playerID].boardSpaces[x, y].isTape && players[playerID].boardSpaces[x, y].breakStatus == 1)
			{
				Play_Sound_By_Index(17, 1);
				Platform_Play_Explosion_Particle(PARTICLE_EXPLOSION_TAPE, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 100f);
			}
			players[playerID].boardSpaces[x, y].breakStatus >>= 1;
			Break_Barricade(playerID, x, y);
			Platform_Play_Explosion_Particle(PARTICLE_EXPLOSION_BOX, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 100f);
			break;
		// A row power-up sends a random attack from (x, y). It gives each item along the row a
		// removeTimer that grows with distance, so the row clears outward over the following
		// frames.
		case ITEM_TYPE_POWERUP_ROW:
		{
			players[playerID].attackSquareX = (ushort)x;
			players[playerID].attackSquareY = (ushort)y;
			Attack_Player_Random_Attack(playerID);
			// The neighbour at distance 1 gets 0.03125, the one at distance 2 gets 0.0625, and so
			// on. The timer grows for every space, empty or not, so the delay stays in step with
			// distance.
			timer = 0.03125f;
			players[playerID].itemsCountingDownToBeRemoved = true;
			for (int i = x - 1; i > -1; i--)
			{
				itemIndex = players[playerID].boardSpaces[i, y].curItem;
				if (itemIndex < numBoardItems && players[playerID].items[itemIndex].value != ITEM_NULL_VALUE)
				{
					switch (players[playerID].items[itemIndex].type)
					{
					case ITEM_TYPE_BOX:
					case ITEM_TYPE_POWERUP_ROW:
					case ITEM_TYPE_POWERUP_COL:
					case ITEM_TYPE_POWERUP_LVL_5:
					case ITEM_TYPE_PALLET:
						// A timer that is already running is left alone, so an item reached by two
						// lines keeps its existing countdown.
						if (players[playerID].items[itemIndex].removeTimer <= 0f)
						{
							players[playerID].items[itemIndex].removeTimer = timer;
						}
						break;
					}
				}
				// lowEnd and highEnd end up as the farthest non-type-2 space on each side. They are the
				// particle endpoints and default to x.
				if (players[playerID].boardSpaces[i, y].type != BOARD_SPACE_TYPE_NULL)
				{
					lowEnd = i;
				}
				timer += 0.03125f;
			}
			// The right-hand side restarts at 0.03125 so both sides advance together.
			timer = 0.03125f;
			for (int i = x + 1; i < BOARD_WIDTH; i++)
			{
				itemIndex = players[playerID].boardSpaces[i, y].curItem;
				if (itemIndex < numBoardItems && players[playerID].items[itemIndex].value != ITEM_NULL_VALUE)
				{
					switch (players[playerID].items[itemIndex].type)
					{
					case ITEM_TYPE_BOX:
					case ITEM_TYPE_POWERUP_ROW:
					case ITEM_TYPE_POWERUP_COL:
					case ITEM_TYPE_POWERUP_LVL_5:
					case ITEM_TYPE_PALLET:
						if (players[playerID].items[itemIndex].removeTimer <= 0f)
						{
							players[playerID].items[itemIndex].removeTimer = timer;
						}
						break;
					}
				}
				if (players[playerID].boardSpaces[i, y].type != BOARD_SPACE_TYPE_NULL)
				{
					highEnd = i;
				}
				timer += 0.03125f;
			}
			// The power-up's own space is emptied at once; the rest of the row is cleared through
			// the timers.
			players[playerID].boardSpaces[x, y].curItem = numBoardItems;
			players[playerID].items[b].value = ITEM_NULL_VALUE;
			Game_Game_Play_Sound(13);
			Play_Sound_By_Index(17, 0);
			if (players[playerID].boardSpaces[x, y].isTape && players[playerID].boardSpaces[x, y].breakStatus == 1)
			{
				Play_Sound_By_Index(17, 1);
				Platform_Play_Explosion_Particle(PARTICLE_EXPLOSION_TAPE, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 100f);
			}
			players[playerID].boardSpaces[x, y].breakStatus >>= 1;
			Break_Barricade(playerID, x, y);
			// The beams run from the power-up to the farthest non-NULL space found on each side.
			Platform_Play_Line_Particle(PARTICLE_LINE_BREAK, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 101f, players[playerID].boardSpaces[highEnd, y].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 1);
			Platform_Play_Line_Particle(PARTICLE_LINE_BREAK, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 101f, players[playerID].boardSpaces[lowEnd, y].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 0);
			break;
		}
		// A vertical line power-up. It works like type 3 but along y, and lowEnd and highEnd are y
		// coordinates here, so they default to y.
		case ITEM_TYPE_POWERUP_COL:
		{
			lowEnd = y;
			highEnd = y;
			players[playerID].attackSquareX = (ushort)x;
			players[playerID].attackSquareY = (ushort)y;
			Attack_Player_Random_Attack(playerID);
			timer = 0.03125f;
			players[playerID].itemsCountingDownToBeRemoved = true;
			// Uses the same stagger as the row case, counting up and down along column x.
			for (int j = y - 1; j >= 0; j--)
			{
				itemIndex = players[playerID].boardSpaces[x, j].curItem;
				if (itemIndex < numBoardItems && players[playerID].items[itemIndex].value != ITEM_NULL_VALUE)
				{
					switch (players[playerID].items[itemIndex].type)
					{
					case ITEM_TYPE_BOX:
					case ITEM_TYPE_POWERUP_ROW:
					case ITEM_TYPE_POWERUP_COL:
					case ITEM_TYPE_POWERUP_LVL_5:
					case ITEM_TYPE_PALLET:
						if (players[playerID].items[itemIndex].removeTimer <= 0f)
						{
							players[playerID].items[itemIndex].removeTimer = timer;
						}
						break;
					}
				}
				if (players[playerID].boardSpaces[x, j].type != BOARD_SPACE_TYPE_NULL)
				{
					lowEnd = j;
				}
				timer += 0.03125f;
			}
			timer = 0.03125f;
			for (int j = y + 1; j < BOARD_HEIGHT; j++)
			{
				itemIndex = players[playerID].boardSpaces[x, j].curItem;
				if (itemIndex < numBoardItems && players[playerID].items[itemIndex].value != ITEM_NULL_VALUE)
				{
					switch (players[playerID].items[itemIndex].type)
					{
					case ITEM_TYPE_BOX:
					case ITEM_TYPE_POWERUP_ROW:
					case ITEM_TYPE_POWERUP_COL:
					case ITEM_TYPE_POWERUP_LVL_5:
					case ITEM_TYPE_PALLET:
						if (players[playerID].items[itemIndex].removeTimer <= 0f)
						{
							players[playerID].items[itemIndex].removeTimer = timer;
						}
						break;
					}
				}
				if (players[playerID].boardSpaces[x, j].type != BOARD_SPACE_TYPE_NULL)
				{
					highEnd = j;
				}
				timer += 0.03125f;
			}
			players[playerID].boardSpaces[x, y].curItem = numBoardItems;
			players[playerID].items[b].value = ITEM_NULL_VALUE;
			Game_Game_Play_Sound(13);
			Play_Sound_By_Index(17, 0);
			if (players[playerID].boardSpaces[x, y].isTape && players[playerID].boardSpaces[x, y].breakStatus == 1)
			{
				Play_Sound_By_Index(17, 1);
				Platform_Play_Explosion_Particle(PARTICLE_EXPLOSION_TAPE, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 100f);
			}
			players[playerID].boardSpaces[x, y].breakStatus >>= 1;
			Break_Barricade(playerID, x, y);
			Platform_Play_Line_Particle(PARTICLE_LINE_BREAK, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 101f, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].boardSpaces[x, highEnd].posY - itemSpacingHalf, 1);
			Platform_Play_Line_Particle(PARTICLE_LINE_BREAK, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 101f, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].boardSpaces[x, lowEnd].posY - itemSpacingHalf, 0);
			break;
		}
		// A level-five item simply leaves the board: no attack, no tape effect and no
		// Break_Barricade, though breakStatus is still halved.
		case ITEM_TYPE_POWERUP_LVL_5:
			players[playerID].boardSpaces[x, y].curItem = numBoardItems;
			players[playerID].items[b].value = ITEM_NULL_VALUE;
			Game_Game_Play_Sound(3);
			players[playerID].boardSpaces[x, y].breakStatus >>= 1;
			break;
		case ITEM_TYPE_TOY_PART:
			// A complete toy goes onto the first conveyor slot whose value is null, with a
			// 5-second removeTimer. Toy_Made is called even if every slot is taken, and the space
			// is emptied either way.
			if (players[playerID].items[b].mask == toys[players[playerID].items[b].toyID].completeMask)
			{
				for (int k = 0; k < NUM_CONVEYOR_BELT_ITEMS; k++)
				{
					if (players[playerID].conveyorBeltItems[k].value == ITEM_NULL_VALUE)
					{
						players[playerID].conveyorBeltItems[k].value = players[playerID].items[b].value;
						players[playerID].conveyorBeltItems[k].toyID = players[playerID].items[b].toyID;
						players[playerID].conveyorBeltItems[k].posX = players[playerID].items[b].posX;
						players[playerID].conveyorBeltItems[k].posY = conveyorBeltY;
						players[playerID].conveyorBeltItems[k].removeTimer = 5f;
						players[playerID].itemOnConveyorBelt = true;
						break;
					}
				}
				Toy_Made(playerID, players[playerID].items[b].toyID);
			}
			players[playerID].boardSpaces[x, y].curItem = numBoardItems;
			players[playerID].items[b].value = ITEM_NULL_VALUE;
			break;
		// A pallet is not removed. Its space becomes normal and its item becomes a plain box, and
		// checkForCollisions is set so the new box can join a match.
		case ITEM_TYPE_PALLET:
			players[playerID].checkForCollisions = true;
			Play_Sound_By_Index(17, 3);
			players[playerID].boardSpaces[x, y].type = BOARD_SPACE_TYPE_NORMAL;
			players[playerID].items[b].type = ITEM_TYPE_BOX;
			Points_Earned(playerID, players[playerID].items[b].posX - 15f, players[playerID].items[b].posY - 25f);
			Start_Animation(players[playerID].items[b].posX, players[playerID].items[b].posY, 1f, 1f, 0, boxBreakAnimations[curBoxBreakAnimation]);
			if (++curBoxBreakAnimation >= NUM_BOX_BREAK_ANIMATIONS)
			{
				curBoxBreakAnimation = 0;
			}
			Platform_Play_Explosion_Particle(PARTICLE_EXPLOSION_PALLET, players[playerID].items[b].posX + itemSpacingHalf, 0f - players[playerID].items[b].posY - itemSpacingHalf, 100f);
			break;
		}
	}

	/// <summary>
	/// Promotes the item at (x, y) according to its match counts; the switch uses the item's
	/// current type. It then sets justBecamePowerUp and clears the awaiting flags, so the item
	/// stays on the board through the rest of the current collision pass. Item types not listed in
	/// the switch are left unchanged.
	/// </summary>
	public void Item_Becomes_PowerUp(byte playerID, int x, int y, ushort itemType, byte countX, byte countY)
	{
		byte itemIndex = players[playerID].boardSpaces[x, y].curItem;
		if (itemIndex >= numBoardItems)
		{
			return;
		}
		switch (players[playerID].items[itemIndex].type)
		{
		default:
			return;
		case ITEM_TYPE_BOX:
		case ITEM_TYPE_PALLET:
			// A horizontal three with no vertical pair gives a column power-up, and a vertical
			// three gives a row power-up, each at right angles to its match. A run of exactly four
			// in either direction gives a level-five power-up.
			if (countX == 3 && countY < 2)
			{
				players[playerID].items[itemIndex].type = ITEM_TYPE_POWERUP_COL;
				// collisionMask 5 and 8 share no bit, so a level-five item never extends a line
				// power-up's run walk in Game_Item_Collision.
				players[playerID].items[itemIndex].collisionMask = 5;
				Mark_Boxes_As_Not_Eligible_To_Become_Powerups(playerID, x, y, true);
			}
			else if (countY == 3 && countX < 2)
			{
				players[playerID].items[itemIndex].type = ITEM_TYPE_POWERUP_ROW;
				players[playerID].items[itemIndex].collisionMask = 5;
				Mark_Boxes_As_Not_Eligible_To_Become_Powerups(playerID, x, y, false);
			}
			else if (countX == 4 || countY == 4)
			{
				players[playerID].items[itemIndex].type = ITEM_TYPE_POWERUP_LVL_5;
				players[playerID].items[itemIndex].collisionMask = 8;
				// The last argument is true when the run of four lay along x.
				Mark_Boxes_As_Not_Eligible_To_Become_Powerups(playerID, x, y, countX == 4);
			}
			// These flags are set even when no branch above matched, such as a count of three in
			// both directions, in which case the box keeps its type but stays on the board.
			players[playerID].items[itemIndex].justBecamePowerUp = true;
			players[playerID].items[itemIndex].awaitingRemoval = false;
			players[playerID].items[itemIndex].awaitingRemovalPrimary = false;
			break;
		case ITEM_TYPE_POWERUP_ROW:
		case ITEM_TYPE_POWERUP_COL:
			// A line power-up upgrades only on a run of exactly four; otherwise it keeps its type
			// but is still protected for this pass.
			if (countX == 4 || countY == 4)
			{
				players[playerID].items[itemIndex].type = ITEM_TYPE_POWERUP_LVL_5;
				players[playerID].items[itemIndex].collisionMask = 8;
				Mark_Boxes_As_Not_Eligible_To_Become_Powerups(playerID, x, y, countX == 4);
			}
			players[playerID].items[itemIndex].justBecamePowerUp = true;
			players[playerID].items[itemIndex].awaitingRemoval = false;
			players[playerID].items[itemIndex].awaitingRemovalPrimary = false;
			break;
		}
	}
}
