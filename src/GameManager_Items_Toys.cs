/*
 * Handles one player's board of items in a tile-matching puzzle: selecting a cell under a cursor,
 * counting and marking runs of matching items, swapping items, dropping and combining toy parts,
 * breaking barricades and judging when a level is won or lost, plus small helpers for player
 * slots, digit splitting and board scale. Each player's state sits in players[playerID], where
 * boardSpaces is a grid whose curItem indexes into items, and any curItem at or above
 * numBoardItems marks an empty space. Set_Board_Scale sets itemSpacing, which the cursor math in
 * Get_Selected_Item and Set_Mouse_To_Selected_Item uses to convert between screen positions and
 * cells. Drop_Toy_Part calls Search_For_Next_Toy_To_Drop, which rebuilds toys[].pieceCount, and
 * then reads those counts, so that order matters.
 */
using UnityEngine;


public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
	//Set which board piece the current player has selected
	public void Set_Current_Item( byte playerID, sbyte playerIndex )
	{
		// With a negative playerIndex there is no cursor slot to read, so the selection is left as
		// it was.
		if ( playerIndex < 0 )
		{
			return;
		}

		// Get_Selected_Item writes the cell coordinates straight into curItemX and curItemY; they
		// are kept only when the cell holds an item that may be selected.
		if ( Get_Selected_Item( playerID, globalMousePositionX[playerIndex], globalMousePositionY[playerIndex], out players[playerID].curItemX, out players[playerID].curItemY ) )
		{
			byte item = players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].curItem;

			// An index at or above numBoardItems means the space is empty; barricades and pallets
			// can't be picked, so -1,-1 clears the selection just as a miss does.
			if ( item >= numBoardItems || players[playerID].items[item].type == ITEM_TYPE_BARRICADE || players[playerID].items[item].type == ITEM_TYPE_PALLET )
			{
				players[playerID].curItemX = -1;
				players[playerID].curItemY = -1;
			}
		}
		else
		{
			players[playerID].curItemX = -1;
			players[playerID].curItemY = -1;
		}
	}

	//Get the which board piece is on the given coordinates
	public bool Get_Selected_Item( byte playerID, int x, int y, out int x2, out int y2 )
	{
		// Columns count from boardStartingX and rows count upward from screenBottom, each cell
		// itemSpacing wide after truncation to an int. Example: boardStartingX 100, itemSpacing
		// 118 and x 400 give column (400-100)/118 = 2.
		x2 = ( x-(int)players[playerID].boardStartingX ) / (int)itemSpacing;
		y2 = ( players[playerID].screenBottom-y ) / (int)itemSpacing;

		// Off-grid cells and spaces of type BOARD_SPACE_TYPE_NULL both return false, but x2 and y2
		// are written in every case.
		if ( ( x2 >= 0 ) && ( x2 < BOARD_WIDTH ) && ( y2 >= 0 ) && ( y2 < BOARD_HEIGHT ) )
		{
			if ( players[playerID].boardSpaces[x2,y2].type != BOARD_SPACE_TYPE_NULL )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	//Move the pointer and virtual mouse to the position of the selected item
	public void Set_Mouse_To_Selected_Item( byte playerID, sbyte playerIndex, int x, int y )
	{
		if ( playerIndex < 0 )
		{
			return;
		}
		
		//Place mouse in middle of the selected board space
		consoleMousePositionX[playerIndex] = ( x*itemSpacing+itemSpacingHalf+players[playerID].boardStartingX+boardSpaceAdjustX )*globalToLocal;
		// Rows grow upward from screenBottom, so the row offset is subtracted.
		consoleMousePositionY[playerIndex] = ( players[playerID].screenBottom-y*itemSpacing-itemSpacingHalf )*globalToLocal;
		Move_Cursor( playerIndex, 0f, 0f );
		
		//Make sure there is no mouse move change
		lastGlobalMousePositionX[playerIndex] = globalMousePositionX[playerIndex];
		lastGlobalMousePositionY[playerIndex] = globalMousePositionY[playerIndex];
		
	}
	
	//Returns whether any items in the board need to be deleted and made into power ups
	public bool Count_Matching_Items( byte playerID, int x, int y, int itemIndex, ushort itemType, ushort collisionMask, out byte countX, out byte countY )
	{
		byte item;
		int i;

		countX = 0;
		countY = 0;
		
		// Only item types 1, 3, 4 and 6 are checked; any other type falls through to return false
		// with both counts at zero.
		switch ( itemType )
		{
		case 1:
		case 3:
		case 4:
		case 6:

			// Each of the four scans walks outward from (x,y), leaving out the center, and stops
			// at the first space that is empty, holds a different value or shares no collisionMask
			// bit. A toy part dropped by Drop_Toy_Part has collisionMask 0, so it never counts.
			for ( i = x-1; i >= 0; i-- )
			{
				item = players[playerID].boardSpaces[i,y].curItem;
				
				if ( ( item < numBoardItems ) && ( players[playerID].items[item].value == itemIndex ) && ( ( players[playerID].items[item].collisionMask & collisionMask ) != 0 ) )
				{
					countX++;
				}
				else
				{
					break;
				}
			}
			
			for ( i = x+1; i < BOARD_WIDTH; i++ )
			{
				item = players[playerID].boardSpaces[i,y].curItem;
				
				if ( ( item < numBoardItems ) && ( players[playerID].items[item].value == itemIndex  ) && ( ( players[playerID].items[item].collisionMask & collisionMask ) != 0 ) )
				{
					countX++;
				}
				else
				{
					break;
				}
			}
			
			
			// countX holds horizontal neighbours and countY vertical ones; the two directions are
			// never added together.
			for ( i = y-1; i >= 0; i-- )
			{
				item = players[playerID].boardSpaces[x,i].curItem;
				
				if ( ( item < numBoardItems ) && ( players[playerID].items[item].value == itemIndex  ) && ( ( players[playerID].items[item].collisionMask & collisionMask ) != 0 ) )
				{
					countY++;
				}
				else
				{
					break;
				}
			}
			
			for ( i = y+1; i < BOARD_HEIGHT; i++ )
			{
				item = players[playerID].boardSpaces[x,i].curItem;

				if ( ( item < numBoardItems ) && ( players[playerID].items[item].value == itemIndex  ) && ( ( players[playerID].items[item].collisionMask & collisionMask ) != 0 ) )
				{
					countY++;
				}
				else
				{
					break;
				}
			}
			
			// A count above 1 means two neighbours plus the center, three in a line. Example: two
			// matches to the left and none to the right give countX 2 and return true; one above
			// and one below give countY 2 as well.
			if ( ( countY > 1 ) || ( countX > 1 ) )
			{
				return true;
			}
			
			break;
		}
		
		return false;
	}
	
	//Returns whether or not a board item can combine into a toy
	public bool Toy_Parts_Can_Combine( byte playerID, byte mainItem, byte curItem )
	{
		// Indices at or above numBoardItems are empty spaces and never combine.
		if ( ( mainItem < numBoardItems ) && ( curItem < numBoardItems ) )
		{
			if ( ( players[playerID].items[mainItem].type == ITEM_TYPE_TOY_PART ) && ( players[playerID].items[curItem].type == ITEM_TYPE_TOY_PART ) && ( players[playerID].items[mainItem].toyID == players[playerID].items[curItem].toyID ) )
			{
				// Parts combine only when they share no piece. Example: masks 0b011 and 0b100 give
				// 0 and can combine; 0b011 and 0b010 give 0b010 and cannot.
				if ( ( players[playerID].items[mainItem].mask & players[playerID].items[curItem].mask ) == 0 )
				{
					return true;
				}
			}
		}
		
		return false;
	}

		
	//Swap two items on the board, optionally swapping their positions and movement too
	public void Swap_Items( byte playerID, int x, int y, int a, int b, bool swapPositions )
	{
		byte swapID;
		byte posID;
		
		// Both spaces must hold an item; if either is empty nothing changes.
		if ( ( posID = players[playerID].boardSpaces[x,y].curItem ) >= numBoardItems )
		{
			return;
		}
		if ( ( swapID = players[playerID].boardSpaces[a,b].curItem ) >= numBoardItems )
		{
			return;
		}

		//Save first item position
		int tempX = players[playerID].items[posID].x;
		int tempY = players[playerID].items[posID].y;
		
		//Make changes to items array
		players[playerID].items[posID].x = players[playerID].items[swapID].x;
		players[playerID].items[posID].y = players[playerID].items[swapID].y;
		players[playerID].items[swapID].x = tempX;
		players[playerID].items[swapID].y = tempY;

		//Update boardSpaces with the swapped indexes of the items array
		players[playerID].boardSpaces[tempX,tempY].curItem = swapID;
		players[playerID].boardSpaces[players[playerID].items[posID].x,players[playerID].items[posID].y].curItem = posID;
		
		// Without swapPositions only the grid slots change; the drawn position, goal and velocity
		// stay with each item.
		if ( swapPositions )
		{
			float posX = players[playerID].items[posID].posX;
			float posY = players[playerID].items[posID].posY;
			float goalX = players[playerID].items[posID].goalX;
			float goalY = players[playerID].items[posID].goalY;
			float vecX = players[playerID].items[posID].vecX;
			float vecY = players[playerID].items[posID].vecY;

			players[playerID].items[posID].posX = players[playerID].items[swapID].posX;
			players[playerID].items[posID].posY = players[playerID].items[swapID].posY;
			players[playerID].items[posID].goalX = players[playerID].items[swapID].goalX;
			players[playerID].items[posID].goalY = players[playerID].items[swapID].goalY;
			players[playerID].items[posID].vecX = players[playerID].items[swapID].vecX;
			players[playerID].items[posID].vecY = players[playerID].items[swapID].vecY;

			players[playerID].items[swapID].posX = posX;
			players[playerID].items[swapID].posY = posY;
			players[playerID].items[swapID].goalX = goalX;
			players[playerID].items[swapID].goalY = goalY;
			players[playerID].items[swapID].vecX = vecX;
			players[playerID].items[swapID].vecY = vecY;
		}
	}
	
	//Check if an item can become a powerup by making sure no matching items also can become powerups
	//This is a helper function
	public void Mark_Boxes_As_Not_Eligible_To_Become_Powerups( byte playerID, int x, int y, bool directionRow )
	{
		int i;
		byte itemIndex, itemValue;
		
		//Get the item at the given position
		if ( ( itemIndex = players[playerID].boardSpaces[x,y].curItem ) >= numBoardItems )
		{
			return;
		}
		
		itemValue = players[playerID].items[itemIndex].value;
		ushort collisionMask = players[playerID].items[itemIndex].collisionMask;


		// Only the chosen line is scanned, and the item at (x,y) is not marked itself.
		if ( directionRow )
		{
			// Each scan walks outward and clears canBecomePowerUp on neighbours with the same
			// value and a shared collisionMask bit, stopping at a null space, an empty space or a
			// mismatch.
			for ( i = x-1; i >= 0; i-- )
			{
				if ( players[playerID].boardSpaces[i,y].type != BOARD_SPACE_TYPE_NULL )
				{
					itemIndex = players[playerID].boardSpaces[i,y].curItem;
					
					if ( ( itemIndex < numBoardItems ) && ( players[playerID].items[itemIndex].value == itemValue ) && ( ( players[playerID].items[itemIndex].collisionMask & collisionMask ) != 0 ) )
					{
						players[playerID].items[itemIndex].canBecomePowerUp = false;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			
			for ( i = x+1; i < BOARD_WIDTH; i++ )
			{
				if ( players[playerID].boardSpaces[i,y].type != BOARD_SPACE_TYPE_NULL )
				{
					itemIndex = players[playerID].boardSpaces[i,y].curItem;
					
					if ( ( itemIndex < numBoardItems ) && ( players[playerID].items[itemIndex].value == itemValue ) && ( ( players[playerID].items[itemIndex].collisionMask & collisionMask ) != 0 ) )
					{
						players[playerID].items[itemIndex].canBecomePowerUp = false;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
		}
		else
		{
			for ( i = y-1; i >= 0; i-- )
			{
				if ( players[playerID].boardSpaces[x,i].type != BOARD_SPACE_TYPE_NULL )
				{
					itemIndex = players[playerID].boardSpaces[x,i].curItem;
					
					if ( ( itemIndex < numBoardItems ) && ( players[playerID].items[itemIndex].value == itemValue ) && ( ( players[playerID].items[itemIndex].collisionMask & collisionMask ) != 0 ) )
					{
						players[playerID].items[itemIndex].canBecomePowerUp = false;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			
			for ( i = y+1; i < BOARD_HEIGHT; i++ )
			{
				if ( players[playerID].boardSpaces[x,i].type != BOARD_SPACE_TYPE_NULL )
				{
					itemIndex = players[playerID].boardSpaces[x,i].curItem;
					
					if ( ( itemIndex < numBoardItems ) && ( players[playerID].items[itemIndex].value == itemValue ) && ( ( players[playerID].items[itemIndex].collisionMask & collisionMask ) != 0 ) )
					{
						players[playerID].items[itemIndex].canBecomePowerUp = false;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
		}
	}
	
	//Drop any toy in the level at the given position
	public void Drop_Toy_Part( byte playerID, int x1, int y1 )
	{
		bool success = false;
		byte resultItem;
		ushort j;
		byte result = 0;
		byte nextToyIndex, startToyIndex;
		sbyte sign = 1;
		ushort i2;
		ushort mask;
		ushort pieceIndex;
		int i = 0;
		int x = 0;
		int resultToy = 0;

		//If the level has no toys, this function should not have been called
		if ( numLevelToys < 1 )
		{
			// With no level toys the drop space is just emptied.
			players[playerID].boardSpaces[x1,y1].curItem = numBoardItems;
			return;
		}
		
        // startToyIndex keeps the starting spawn index, so the search can turn around there and
        // the index can be restored.
        nextToyIndex = startToyIndex = players[playerID].currentToyIndex;

        // The search runs in two passes: first from the current index up to numLevelToys, then
        // from startToyIndex-1 down to 0; setting i to -1 ends the outer loop. Example: with 4
        // toys and start 2 it checks 2, 3, then 1, 0.
        while ( !success && ( i > -1 ) )
        {
            i = nextToyIndex;

            while ( ( i < numLevelToys ) && ( i > -1 ) && !success )
            {
                // Search_For_Next_Toy_To_Drop rebuilds toys[].pieceCount for this toy and may move
                // currentToyIndex; the board scan below reads those counts, so the call must come
                // first.
                if ( Search_For_Next_Toy_To_Drop( playerID, (ushort)i, (ushort)(i+1) ) )
                {
                    resultToy = levelToys[i];

					// Scans every row of column x1 and both neighbouring columns for an unfinished
					// part of this toy.
					for ( i2 = 0; i2 < BOARD_HEIGHT; i2++ )
					{
						for ( j = 0; j < 3; j++ )
						{
							switch ( j )
							{
							case 0:
								x = x1;
								break;
							case 1:
								x = x1-1;
								break;
							default:
								x = x1+1;
								break;
							}
							
							if ( ( x > -1 ) && ( x < BOARD_WIDTH ) && ( players[playerID].boardSpaces[x,i2].type != BOARD_SPACE_TYPE_NULL ) )
							{
								resultItem = players[playerID].boardSpaces[x,i2].curItem;
								
								// A part whose mask already equals completeMask is skipped,
								// because the new piece has to be one the found part lacks.
								if ( ( resultItem < numBoardItems ) && ( players[playerID].items[resultItem].type == ITEM_TYPE_TOY_PART ) && ( resultToy == players[playerID].items[resultItem].toyID ) && ( players[playerID].items[resultItem].mask != toys[resultToy].completeMask ) )
								{
									mask = 1;

                                    for ( pieceIndex = 0; pieceIndex < toys[resultToy].numPieces; pieceIndex++ )
                                    {
                                        // The chosen piece is the lowest-numbered one missing from
                                        // that part whose count on the board is still below
                                        // numToysPerLevel; mask moves through bits 0, 1, 2 in step
                                        // with pieceIndex.
                                        if ( ( toys[resultToy].pieceCount[pieceIndex] < toys[resultToy].numToysPerLevel ) && ( ( players[playerID].items[resultItem].mask & mask ) == 0 ) )
                                        {
											result = (byte)pieceIndex;
											success = true;
											break;
                                        }
										
										mask <<= 1;
                                    }

									if ( success )
									{
										break;
									}
								}
							}
						}
					}
                }

                // A toy that passes the search but has no matching part near x1 is passed over,
                // and the walk goes on in the current direction.
                i += sign;
            }

            //now search upwards
            if ( sign == 1 )
            {
                sign = -1;
                if ( startToyIndex > 0 )
                {
                    i = startToyIndex - 1;
                    nextToyIndex--;
                }
                else
                {
                    i = -1;
                }
            }
            else
            {
                i = -1;
            }
        }

		// Fallback: availability is recomputed, the spawn index is put back, and the first toy not
		// marked unavailable drops its piece 0.
		if ( !success )
		{
			Find_Active_Toys_In_Level( playerID );

			//Restore toy spawn index
			players[playerID].currentToyIndex = startToyIndex;

			//Drop the first active toy in list
			for ( i = 0; i < numLevelToys && !success; i++ )
			{
				if ( !players[playerID].levelToyUnavailable[i] )
				{
					players[playerID].currentToyIndex = (byte)i;
					resultToy = levelToys[i];
					result = 0;
					success = true;
					break;
				}
			}
		}
		
		if ( !success )
		{
			// When no toy qualifies the space is left empty and the spawn index moves on by one,
			// wrapping to 0.
			players[playerID].boardSpaces[x1,y1].curItem = numBoardItems;

			//Advance toy spawn index
			if ( ( ++players[playerID].currentToyIndex ) >= numLevelToys )
			{
				players[playerID].currentToyIndex = 0;
			}
			return;
		}
		
		//Turn off toy creation for a while
		players[playerID].okToCreateToy = false;
		
		//Make sure toy is filled
		resultItem = players[playerID].boardSpaces[x1,y1].curItem;
		players[playerID].items[resultItem].toyID = resultToy;
		players[playerID].items[players[playerID].boardSpaces[x1,y1].curItem].value = result;
		players[playerID].items[resultItem].type = ITEM_TYPE_TOY_PART;
		// The piece number becomes a single bit, so piece 2 gives mask 4. collisionMask 0 keeps
		// the part out of match counting and powerup marking.
		players[playerID].items[resultItem].mask = (byte)( 1 << result );
		players[playerID].items[resultItem].collisionMask = 0;
	}


	//Check to make sure that the next toy to drop is available, both internally and on the board
	public bool Search_For_Next_Toy_To_Drop( byte playerID, ushort startToy, ushort endToy )
	{
		ushort k;
		ushort mask;
		byte boardItem;
		int banCount;
		int l;
		byte r;
		int j;
		int i;

        for ( i = startToy; i < endToy; i++ )
        {
            // Toys still short of their target are candidates, and in level types 0 and 2 (score
            // and timed modes in Is_Level_Complete) every toy is.
            if ( ( players[playerID].levelToysMade[i] < levelToysNeeded[i] ) || ( levelType == 0 ) || ( levelType == 2 ) )
            {
                j = levelToys[i];

                //Clear pieces allowed on board
                for ( k = 0; k < toys[j].numPieces; k++ )
                {
                    // pieceCount is rebuilt from zero on each check, and sortedPieceCount is reset
                    // to 0, 1, 2 and so on in the same pass.
                    toys[j].pieceCount[k] = 0;
                    toys[j].sortedPieceCount[k] = (byte)k;
                }

                //Count how many pieces there are on the board
                for ( l = 0; l < BOARD_WIDTH; l++ )
                {
                    for ( r = 0; r < BOARD_HEIGHT; r++ )
                    {
                        // Each board part of this toy adds one to every piece whose bit is set in
                        // its mask, so a part holding pieces 0 and 2 counts toward both.
                        if ( ( players[playerID].boardSpaces[l,r].type != BOARD_SPACE_TYPE_NULL ) && ( ( boardItem = players[playerID].boardSpaces[l,r].curItem ) < numBoardItems ) && ( players[playerID].items[boardItem].type == ITEM_TYPE_TOY_PART ) && ( players[playerID].items[boardItem].toyID == j ) )
                        {
                            mask = 1;
                            for ( k = 0; k < toys[j].numPieces; k++ )
                            {
                                if ( ( players[playerID].items[boardItem].mask & mask ) != 0 )
                                {
                                    ++toys[j].pieceCount[k];
                                }
                                mask <<= 1;
                            }
                        }
                    }
                }

                //Check how many toys are allowed of each type
                banCount = 0;
                // A piece is banned once more than numToysPerLevel of it are on the board, and the
                // toy is chosen unless every piece is banned. Example: 3 pieces, numToysPerLevel 2
                // and counts 3, 3, 1 give banCount 2, so the toy is chosen.
                for ( k = 0; k < toys[j].numPieces; k++ )
                {
                    if ( toys[j].pieceCount[k] > toys[j].numToysPerLevel )
                    {
                        ++banCount;
                    }
                }

                //Select that toy for spawning onto board
                if ( banCount < toys[j].numPieces )
                {
                    // The first qualifying toy in [startToy, endToy) becomes the spawn index;
                    // Drop_Toy_Part overwrites it in its fallback path.
                    players[playerID].currentToyIndex = (byte)i;
                    return true;
                }
            }
        }

		return false;
	}
	
	//Figure out which toy parts are still available on the board to use for making toys
	public void Find_Active_Toys_In_Level( byte playerID )
	{
		int i, j;

        // Each level toy starts available and is marked unavailable if its target is met, if any
        // of its parts on the board is incomplete, or if its complete parts on the board reach
        // numToysPerLevel.
        for ( i = 0; i < numLevelToys; i++ )
        {
            j = levelToys[i];
            players[playerID].levelToyUnavailable[i] = false;

            //If any toy does not have enough parts for a complete mask, ban the toy and don't drop it
            if ( players[playerID].levelToysMade[i] < levelToysNeeded[i] )
            {
                byte boardItem;
                int numParts = 0;
			
                //Search the board for parts, if a part can't combine into a toy the ban the toy
                for ( int i2 = 0; i2 < BOARD_WIDTH; i2++ )
                {
                    for ( int j2 = 0; j2 < BOARD_HEIGHT; j2++ )
                    {
                        if ( ( players[playerID].boardSpaces[i2,j2].type != BOARD_SPACE_TYPE_NULL ) && ( ( boardItem = players[playerID].boardSpaces[i2,j2].curItem ) < numBoardItems ) && ( players[playerID].items[boardItem].type == ITEM_TYPE_TOY_PART ) && ( players[playerID].items[boardItem].toyID == j ) )
                        {
                            if ( players[playerID].items[boardItem].mask != toys[j].completeMask )
                            {
                                players[playerID].levelToyUnavailable[i] = true;
                                // The break leaves the row loop; i2 = 9 then steps to 10, which
                                // also ends the column loop when BOARD_WIDTH is 10 or less.
                                i2 = 9;
                                break;
                            }

                            // Only parts with a complete mask reach this count.
                            ++numParts;
                        }
                    }
                }

                if ( numParts >= toys[j].numToysPerLevel )
                {
                    players[playerID].levelToyUnavailable[i] = true;
                }

            }
            else
            {
                players[playerID].levelToyUnavailable[i] = true;
            }
        }
	}
	
	//Checks whether the level is completed or over
	public void Is_Level_Complete( byte playerID )
	{
		// Nothing is judged while no player controls the board, pieces are moving, items wait to
		// be removed or an item is on the conveyor belt.
		if ( ( controllingPlayerIndex < 0 ) || ( players[playerID].boardInMotion != 0 ) || players[playerID].itemsCountingDownToBeRemoved || ( players[playerID].itemOnConveyorBelt ) )
		{
			return;
		}

		//Give some time for items to fall after board before completion occurs
		gameOverPauseTime -= frametime;

		if ( gameOverPauseTime > 0f )
		{
			return;
		}
		
		switch ( levelType )
		{
		case 0:		//scoreMode

			// In gameMode 0 the goal is the points gained since the level began, read from the SP
			// arrays, and running out of moves ends the level; other game modes compare the MP
			// total and have no losing check here.
			if ( gameMode == 0 )
			{
				if ( ( playerScoreSP[controllingPlayerIndex]-playerStartingScoreSP[controllingPlayerIndex] ) >= pointsToClearLevel )
				{
					players[playerID].levelComplete = true;
				}
				else if ( players[playerID].numMoves < 1 )
				{
					levelOver = true;
				}
			}
			else
			{
				if ( playerScoreMP[controllingPlayerIndex] >= pointsToClearLevel )
				{
					players[playerID].levelComplete = true;
				}
			}
			break;
		case 1:		//toyMode
			{
				ushort levelToyReturn = 0;
				ushort j = 0;
				// Toys are checked in order and counting stops at the first one still short, so
				// levelToyReturn reaches numLevelToys only when every target is met.
				for ( ; j < numLevelToys; j++ )
				{
					if ( players[playerID].levelToysMade[j] < levelToysNeeded[j] )
					{
						break;
					}
					++levelToyReturn;
				}
				
				if ( levelToyReturn >= numLevelToys )
				{
					players[playerID].levelComplete = true;
				}
				else if ( gameMode == 0 && players[playerID].numMoves < 1 )
				{
					levelOver = true;
				}
			}
			break;
		case 2:		//timedMode

			// Works like score mode, except that the round clock reaching zero ends the level
			// instead of running out of moves.
			if ( gameMode == 0 )
			{
				if ( ( playerScoreSP[controllingPlayerIndex]-playerStartingScoreSP[controllingPlayerIndex] ) >= pointsToClearLevel )
				{
					players[playerID].levelComplete = true;
				}
				else if ( roundCurrentTime <= 0f )
				{
					levelOver = true;
				}
			}
			else
			{
				if ( playerScoreMP[controllingPlayerIndex] >= pointsToClearLevel )
				{
					players[playerID].levelComplete = true;
				}
			}
			break;
		case 3:		//timedToyMode
			{
				ushort levelToyReturn = 0;
				ushort j = 0;
				for ( ; j < numLevelToys; j++ )
				{
					if ( players[playerID].levelToysMade[j] < levelToysNeeded[j] )
					{
						break;
					}
					++levelToyReturn;
				}
				
				if ( levelToyReturn >= numLevelToys )
				{
					players[playerID].levelComplete = true;
				}
				else if ( gameMode == 0 && roundCurrentTime <= 0f )
				{
					levelOver = true;
				}
			}
			break;
		case 4:		//tapeMode
			
			// Every non-null tape space must have breakStatus 0. The first one still intact
			// returns at once, and ends the level first if moves are used up in gameMode 0.
			for ( int i = 0; i < BOARD_WIDTH; i++ )
			{
				for ( int j = 0; j < BOARD_HEIGHT; j++ )
				{
					if ( ( players[playerID].boardSpaces[i,j].type != BOARD_SPACE_TYPE_NULL ) && players[playerID].boardSpaces[i,j].isTape )
					{
						if ( players[playerID].boardSpaces[i,j].breakStatus != 0 )
						{
							if ( ( players[playerID].numMoves < 1 ) && ( gameMode == 0 ) )
							{
								levelOver = true;
							}
							return;
						}
					}
				}
			}

			players[playerID].levelComplete = true;
			break;
		default:
			break;
		}
	}
	
	//This gets 2 items back that must each travel 1 item width
	//This is designed as an alternative to teleportation
	public void Send_Swiped_Pieces_Back( byte playerID )
	{
		// Both items are found through the board spaces, so each is sent to the space whose entry
		// holds it; curItemX/Y and curSwipeX/Y must be valid cells here.
		byte mainItem = players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].curItem;
		byte swapItem = players[playerID].boardSpaces[players[playerID].curSwipeX,players[playerID].curSwipeY].curItem;
		
		//Set goal for main swiped item
		players[playerID].items[mainItem].speed = ITEM_BASE_SPEED;
		players[playerID].items[mainItem].acceleration = 0f;
		players[playerID].items[mainItem].goalX = players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].posX;
		players[playerID].items[mainItem].goalY = players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].posY;
		// The direction comes from the difference between the two space positions and points from
		// the swipe space back to this item's own space.
		players[playerID].items[mainItem].vecX = Sign(players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].posX-players[playerID].boardSpaces[players[playerID].curSwipeX,players[playerID].curSwipeY].posX);
		players[playerID].items[mainItem].vecY = Sign(players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].posY-players[playerID].boardSpaces[players[playerID].curSwipeX,players[playerID].curSwipeY].posY);
		players[playerID].items[mainItem].inMotion = true;
		
		//Set goal for other swiped item
		players[playerID].items[swapItem].speed = ITEM_BASE_SPEED;
		players[playerID].items[swapItem].acceleration = 0f;
		players[playerID].items[swapItem].goalX = players[playerID].boardSpaces[players[playerID].curSwipeX,players[playerID].curSwipeY].posX;
		players[playerID].items[swapItem].goalY = players[playerID].boardSpaces[players[playerID].curSwipeX,players[playerID].curSwipeY].posY;
		players[playerID].items[swapItem].vecX = Sign(players[playerID].boardSpaces[players[playerID].curSwipeX,players[playerID].curSwipeY].posX-players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].posX);
		players[playerID].items[swapItem].vecY = Sign(players[playerID].boardSpaces[players[playerID].curSwipeX,players[playerID].curSwipeY].posY-players[playerID].boardSpaces[players[playerID].curItemX,players[playerID].curItemY].posY);
		players[playerID].items[swapItem].inMotion = true;


		// The swipe target is cleared only after both goals are set, because setting them reads
		// it.
		players[playerID].curSwipeX = -1;
		players[playerID].curSwipeY = -1;
	}
	
	//Make a toy, should only be called after successfully dropping one together
	public void Toy_Made( byte playerID, int toyID )
	{
		ushort i;
		// Every level slot holding this toyID is credited.
		for ( i = 0; i < numLevelToys; i++ )
		{
			if ( levelToys[i] == toyID )
			{

				players[playerID].levelToysMade[i] += 1;

				// Toy modes (level types 1 and 3) clamp the count at the target; other modes let
				// it keep rising.
				if ( players[playerID].levelToysMade[i] > levelToysNeeded[i] )
				{
					if ( ( levelType == 1 ) || ( levelType == 3 ) )
					{
						players[playerID].levelToysMade[i] = levelToysNeeded[i];
					}
				}
			}
		}

		Game_Game_Play_Sound( 10 );

		
		// Points go to controllingPlayerIndex, so that value must already name the player who made
		// the toy.
		if ( gameMode == 0 )
		{
			playerScoreSP[controllingPlayerIndex] += toys[toyID].points;
		}
		else
		{
			playerScoreMP[controllingPlayerIndex] += toys[toyID].points;
		}
	}

	//Determine if a power up blows up any barricades
	public void Break_Barricade( byte playerID, int x, int y )
	{
		byte item;

		// Each of the four neighbours is hit at most once per round through
		// barricadeBrokenThisRound, and only when an item sits on that space.
		if ( ( x > 0 ) && ( players[playerID].boardSpaces[x-1,y].type == BOARD_SPACE_TYPE_BARRICADE ) && !players[playerID].boardSpaces[x-1,y].barricadeBrokenThisRound )
		{
			if ( ( item = players[playerID].boardSpaces[x-1,y].curItem ) < numBoardItems )
			{
				players[playerID].boardSpaces[x-1,y].barricadeBrokenThisRound = true;

				// Each hit halves breakStatus, and the barricade is gone when it reaches 0.
				// Example: breakStatus 3 becomes 1 on the first hit and 0 on the second.
				if ( ( players[playerID].boardSpaces[x-1,y].breakStatus >>= 1 ) == 0 )
				{
					Play_Sound_By_Index( 17, 2 );
					// The item on the barricade becomes a box with value 0xFF, the space turns
					// normal and empty, and the particle goes to the item's center with y negated.
					players[playerID].items[item].value = 0xFF;
					players[playerID].items[item].type = ITEM_TYPE_BOX;
					players[playerID].boardSpaces[x-1,y].type = BOARD_SPACE_TYPE_NORMAL;
					players[playerID].boardSpaces[x-1,y].curItem = numBoardItems;
					
					Platform_Play_Explosion_Particle( PARTICLE_EXPLOSION_BARRICADE,players[playerID].items[item].posX+itemSpacingHalf, -players[playerID].items[item].posY-itemSpacingHalf, 100f );
				}
			}
		}

		if ( ( x+1 < BOARD_WIDTH ) && ( players[playerID].boardSpaces[x+1,y].type == BOARD_SPACE_TYPE_BARRICADE ) && !players[playerID].boardSpaces[x+1,y].barricadeBrokenThisRound )
		{
			if ( ( item = players[playerID].boardSpaces[x+1,y].curItem ) < numBoardItems )
			{
				players[playerID].boardSpaces[x+1,y].barricadeBrokenThisRound = true;
				if ( ( players[playerID].boardSpaces[x+1,y].breakStatus >>= 1 ) == 0 )
				{
					Play_Sound_By_Index( 17, 2 );
					players[playerID].items[item].value = 0xFF;
					players[playerID].items[item].type = ITEM_TYPE_BOX;
					players[playerID].boardSpaces[x+1,y].type = BOARD_SPACE_TYPE_NORMAL;
					players[playerID].boardSpaces[x+1,y].curItem = numBoardItems;

					Platform_Play_Explosion_Particle( PARTICLE_EXPLOSION_BARRICADE,players[playerID].items[item].posX+itemSpacingHalf, -players[playerID].items[item].posY-itemSpacingHalf, 100f );
				}
			}
		}

		if ( ( y > 0 ) && ( players[playerID].boardSpaces[x,y-1].type == BOARD_SPACE_TYPE_BARRICADE ) && !players[playerID].boardSpaces[x,y-1].barricadeBrokenThisRound )
		{
			if ( ( item = players[playerID].boardSpaces[x,y-1].curItem ) < numBoardItems )
			{
				players[playerID].boardSpaces[x,y-1].barricadeBrokenThisRound = true;
				if ( ( players[playerID].boardSpaces[x,y-1].breakStatus >>= 1 ) == 0 )
				{
					Play_Sound_By_Index( 17, 2 );
					players[playerID].items[item].value = 0xFF;
					players[playerID].items[item].type = ITEM_TYPE_BOX;
					players[playerID].boardSpaces[x,y-1].type = BOARD_SPACE_TYPE_NORMAL;
					players[playerID].boardSpaces[x,y-1].curItem = numBoardItems;

					Platform_Play_Explosion_Particle( PARTICLE_EXPLOSION_BARRICADE,players[playerID].items[item].posX+itemSpacingHalf, -players[playerID].items[item].posY-itemSpacingHalf, 100f );
				}
			}
		}
		
		if ( ( y+1 < BOARD_HEIGHT ) && ( players[playerID].boardSpaces[x,y+1].type == BOARD_SPACE_TYPE_BARRICADE ) && !players[playerID].boardSpaces[x,y+1].barricadeBrokenThisRound )
		{
			if ( ( item = players[playerID].boardSpaces[x,y+1].curItem ) < numBoardItems )
			{
				players[playerID].boardSpaces[x,y+1].barricadeBrokenThisRound = true;
				if ( ( players[playerID].boardSpaces[x,y+1].breakStatus >>= 1 ) == 0 )
				{
					Play_Sound_By_Index( 17, 2 );
					players[playerID].items[item].value = 0xFF;
					players[playerID].items[item].type = ITEM_TYPE_BOX;
					players[playerID].boardSpaces[x,y+1].type = BOARD_SPACE_TYPE_NORMAL;
					players[playerID].boardSpaces[x,y+1].curItem = numBoardItems;

					Platform_Play_Explosion_Particle( PARTICLE_EXPLOSION_BARRICADE,players[playerID].items[item].posX+itemSpacingHalf, -(players[playerID].items[item].posY+itemSpacingHalf), 100f );
				}
			}
		}
	}
	
	//Get player index is a conveince function
	//The index determines which active player this ID is
	public sbyte Get_Player_Index( byte playerID )
	{
		// Only IDs 0 and 1 map to a slot; any other ID yields 0.
		switch ( playerID )
		{
		case 0:
			return primaryPlayerIndex;
		case 1:
			return secondaryPlayerIndex;
		default:	//error, should never happen
			return 0;
		}
	}
	
	//Set controlling player id, this is the player who
	//last made a toy or by default it is player 0
	public void Set_Controlling_Player( byte playerID )
	{
		// Uses the same mapping as Get_Player_Index and stores the result in
		// controllingPlayerIndex, which Is_Level_Complete and Toy_Made use to pick the score
		// entry.
		switch ( playerID )
		{
		case 0:		//primary player
			controllingPlayerIndex = primaryPlayerIndex;
			break;
		case 1:		//secondary player
			controllingPlayerIndex = secondaryPlayerIndex;
			break;
		default:		//error
			controllingPlayerIndex = 0;
			break;
		}
	}

	//Gets the player id from the index
	public byte Get_Player_ID( sbyte playerIndex, byte errorValue )
	{
		if ( playerIndex < 0 )
		{
			return errorValue;
		}

		// The primary slot is checked first, so if both slots hold the same index the result is 0.
		if ( playerIndex == primaryPlayerIndex )
		{
			return 0;
		}
		else if ( playerIndex == secondaryPlayerIndex )
		{
			return 1;
		}

		return errorValue;	//unknown player index
	}

	//Extract individual digits from an integer with up to 6 digits
    public void Get_Digit_Indexes( int number )
	{
		// The sign is dropped, so -42 and 42 give the same digits.
		number = Mathf.Abs( number );

        // Seven or more digits set numDigits to 0 and leave digits unchanged.
        if ( number >= 1000000 )
        {
            numDigits = 0;
			return;
        }

        // digits[0] holds the ones and digits[5] the hundred-thousands. Example: 40213 puts 4, 0,
        // 2, 1, 3 into digits[4] down to digits[0] and sets numDigits to 5.
        digits[5] = (byte)( number / 100000 );
        number -= digits[5] * 100000;
        digits[4] = (byte)( number / 10000 );
        number -= digits[4] * 10000;
        digits[3] = (byte)( number / 1000 );
        number -= digits[3] * 1000;
        digits[2] = (byte)( number / 100 );
        number -= digits[2] * 100;
        digits[1] = (byte)( number / 10 );
        number -= digits[1] * 10;
        digits[0] = (byte)( number );

        // Leading zeros are not counted, but 0 still yields numDigits 1.
        if ( digits[5] > 0 )
        {
            numDigits = 6;
        }
        else if ( digits[4] > 0 )
        {
            numDigits = 5;
        }
        else if ( digits[3] > 0 )
        {
            numDigits = 4;
        }
        else if ( digits[2] > 0 )
        {
            numDigits = 3;
        }
        else if ( digits[1] > 0 )
        {
            numDigits = 2;
        }
        else
        {
            numDigits = 1;
        }
	}

	public void Set_Board_Scale( float newScale )
	{
		boardScale = newScale;

		//When scale changes, the item spacing on the game board changes
		itemSpacing = ITEM_SPACING*boardScale;
		itemSpacingHalf = itemSpacing/2.0f;
		itemSpacingQuarter = itemSpacing/4.0f;

		boardPieceRenderingOffsetX = -boardScale*2.0f;

		// Half the width of the nine-cell board, for example ITEM_SPACING 118 at scale 1 gives 531.
		boardHalfWidth = ( itemSpacing*9.0f )/2.0f;
	}
}
