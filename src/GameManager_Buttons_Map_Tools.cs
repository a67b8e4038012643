/*
 * Drives the game's menu and in-play controls: hit-testing and enabling on-screen buttons and
 * level buttons on the scrolling map, running each button's action and the hardware back key,
 * scrolling the map, and the player tools (shard, shuffle, swap). Clicks reach Handle_Button_Press
 * as IDs returned by Get_Button, whose hit areas come from Set_Button_Position and whose enabled
 * flags the status methods set. Map scrolling, Set_Maps and Get_Map_Button share mapOffset, curMap
 * and curMapTop. The tool methods share each player's currentTool, cursor cell (curItemX/Y),
 * pending swap cell (toolItemX/Y) and the per-mode counts read by Get_Num_Available_Tools.
 */
using UnityEngine;
using System.Xml.Serialization;

public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
	
	//
	// SYSTEM-RELATED STUFF
	//

	public void Copy_MessageBox_To_Player_Message_Box(byte playerID, ushort mbID)
	{
		// Records which template the player's box came from, then copies each listed field from
		// the shared template into the player's own message box, one field at a time.
		players[playerID].curMessageBoxID = mbID;
		players[playerID].messageBox.active = messageBoxes[mbID].active;
		players[playerID].messageBox.buttonID = messageBoxes[mbID].buttonID;
		players[playerID].messageBox.curButton = messageBoxes[mbID].curButton;
		players[playerID].messageBox.curWaitTime = messageBoxes[mbID].curWaitTime;
		players[playerID].messageBox.dimensionsID = messageBoxes[mbID].dimensionsID;
		players[playerID].messageBox.height = messageBoxes[mbID].height;
		players[playerID].messageBox.modal = messageBoxes[mbID].modal;
		players[playerID].messageBox.numButtons = messageBoxes[mbID].numButtons;
		players[playerID].messageBox.playerIndex = messageBoxes[mbID].playerIndex;
		players[playerID].messageBox.previousMessageBox = messageBoxes[mbID].previousMessageBox;
		players[playerID].messageBox.renderScale = messageBoxes[mbID].renderScale;
		players[playerID].messageBox.renderType = messageBoxes[mbID].renderType;
		players[playerID].messageBox.showButtonX = messageBoxes[mbID].showButtonX;
		players[playerID].messageBox.var1 = messageBoxes[mbID].var1;
		players[playerID].messageBox.var2 = messageBoxes[mbID].var2;
		players[playerID].messageBox.waitTimer = messageBoxes[mbID].waitTimer;
		players[playerID].messageBox.width = messageBoxes[mbID].width;
		players[playerID].messageBox.x = messageBoxes[mbID].x;
		players[playerID].messageBox.xHoriz = messageBoxes[mbID].xHoriz;
		players[playerID].messageBox.xVert = messageBoxes[mbID].xVert;
		players[playerID].messageBox.y = messageBoxes[mbID].y;
		players[playerID].messageBox.yHoriz = messageBoxes[mbID].yHoriz;
		players[playerID].messageBox.yVert = messageBoxes[mbID].yVert;								
	}
	public void Set_Button_Position(byte buttonID, float x_h, float y_h, float x_v, float y_v, float width, float height)
	{
		// Each button keeps two sets of corners, one for the horizontal and one for the vertical
		// board layout, but a single width and height that both layouts use.
		gameButtons[buttonID].posX_h = x_h;
		gameButtons[buttonID].posY_h = y_h;
		gameButtons[buttonID].posX_v = x_v;
		gameButtons[buttonID].posY_v = y_v;
		gameButtons[buttonID].width = width;
		gameButtons[buttonID].height = height;
	}
	public byte Get_Button(int buttonIndex, float x, float y)
	{
		byte i;

		// The orientation only picks which corner pair is tested. Edges count as inside, so a
		// point exactly on the right or bottom edge still hits the button.
		if(currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
		{
			for (i = 0; i < NUM_BUTTONS; i++)
			{
				if(gameButtons[i].enabled && x >= gameButtons[i].posX_h && y >= gameButtons[i].posY_h && x <= gameButtons[i].posX_h + gameButtons[i].width && y <= gameButtons[i].posY_h + gameButtons[i].height)
				{
					return(i);
				}
			}
		}
		else
		{
			for (i = 0; i < NUM_BUTTONS; i++)
			{
				if(gameButtons[i].enabled && x >= gameButtons[i].posX_v && y >= gameButtons[i].posY_v && x <= gameButtons[i].posX_v + gameButtons[i].width && y <= gameButtons[i].posY_v + gameButtons[i].height)
				{
					return(i);
				}
			}
		}
		
		// NUM_BUTTONS is the "no button hit" sentinel. When buttons overlap, the lowest
		// enabled index wins.
		return(NUM_BUTTONS);
	}
	/// <summary>
	/// The range is inclusive of endButton.
	/// </summary>
	public void Set_Button_Status(ushort startButton, ushort endButton, bool status)
	{
		// A startButton greater than endButton makes the loop run zero times, so nothing changes.
		for(ushort i = startButton; i <= endButton; i++)
		{
			gameButtons[i].enabled = status;
		}
	}
	/// <summary>
	/// Group IDs map to fixed button lists, and their loop counts must match those lists' lengths.
	/// Unlisted group IDs are ignored.
	/// </summary>
	public void Set_Button_Group_Status(byte groupID, bool status)
	{
		switch(groupID)
		{
			case 0:
				for(ushort i = 0; i < 4; i++)
				{
					gameButtons[mainMenuButtons[i]].enabled = status;
				}
				break;

			case 1:
				for(ushort i = 0; i < 4; i++)
				{
					gameButtons[gamePlayButtons[i]].enabled = status;
				}
				break;

			case 2:
				for(ushort i = 0; i < 5; i++)
				{
					gameButtons[optionsTrayButtons[i]].enabled = status;
				}
				break;
				
			case 3:
				for(ushort i = 0; i < 4; i++)
				{
					gameButtons[helpScreenButtons[i]].enabled = status;
				}
				break;
				
			case 4:
				for(ushort i = 0; i < 2; i++)
				{
					gameButtons[exitGameButtons[i]].enabled = status;
				}
				break;
				
			case 5:
				for(ushort i = 0; i < 4; i++)
				{
					gameButtons[mainMenuOptionsButtons[i]].enabled = status;
				}
				break;
				
			case 9:
				for(ushort i = 0; i < 5; i++)
				{
					gameButtons[mapScreenButtons[i]].enabled = status;
				}
				break;
				
			case 10:
				for(ushort i = 0; i < 2; i++)
				{
					gameButtons[gamePurchaseMovesButtons[i]].enabled = status;
				}
				break;

			case 11:
				for(ushort i = 0; i < 2; i++)
				{
					gameButtons[gameRetryButtons[i]].enabled = status;
				}
				break;
		}
	}
	/// <summary>
	/// Returns the global level number of the level button under (x, y), not its index within the
	/// map.
	/// </summary>
	public byte Get_Map_Button(float x, float y)
	{
		byte i;

		// Only maps curMap through curMapTop are searched. Set_Maps keeps these to the map in view
		// and the one after it, so this relies on Set_Maps having run for the current mapOffset.
		for(ushort m = curMap; m <= curMapTop; m++)
		{
			if(currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
			{
				for(i = 0; i < gameMaps[m].numLevels; i++)
				{
					if(x >= gameMaps[m].buttons[i].posX_h && y >= gameMaps[m].buttons[i].posY_h && x <= gameMaps[m].buttons[i].posX_h + gameMaps[m].buttons[i].width && y <= gameMaps[m].buttons[i].posY_h + gameMaps[m].buttons[i].height)
					{
						// Adds the map's firstLevel to the local button index. For example, button
						// 3 on a map whose firstLevel is 20 returns level 23.
						return((byte)(gameMaps[m].firstLevel + i));
					}
				}
			}
			else
			{
				for(i = 0; i < gameMaps[m].numLevels; i++)
				{
					if(x >= gameMaps[m].buttons[i].posX_v && y >= gameMaps[m].buttons[i].posY_v && x <= gameMaps[m].buttons[i].posX_v + gameMaps[m].buttons[i].width && y <= gameMaps[m].buttons[i].posY_v + gameMaps[m].buttons[i].height)
					{
						return((byte)(gameMaps[m].firstLevel + i));
					}
				}
			}
		}
		
		// NUM_LEVELS is the "no level hit" sentinel. Callers must compare against it before
		// using the result.
		return(NUM_LEVELS);
	}
	public void Set_Map_Button_Position(ushort map, byte buttonID, float x_h, float y_h, float x_v, float y_v, float width, float height)
	{
		// Map level buttons use the same layout as gameButtons: corners for each orientation plus
		// a shared size. The buttonID here is the index within the map, not a global level number.
		gameMaps[map].buttons[buttonID].posX_h = x_h;
		gameMaps[map].buttons[buttonID].posY_h = y_h;
		gameMaps[map].buttons[buttonID].posX_v = x_v;
		gameMaps[map].buttons[buttonID].posY_v = y_v;
		gameMaps[map].buttons[buttonID].width = width;
		gameMaps[map].buttons[buttonID].height = height;
	}
	public void Handle_Button_Press(sbyte playerIndex, ushort buttonID)
	{
		// Handle buttons that don't have corresponding message boxes
		switch(buttonID)
		{
			// Both groups are updated around the tray toggle, and then button 0 is turned back on
			// explicitly, so the options button stays clickable whatever the groups contain.
			case 0:		// Options button
				Set_Button_Group_Status(BUTTON_GROUP_GAMEPLAY, false);			
				Set_Options_Tray_Closed(!optionsClosed, true);
				Set_Button_Group_Status(BUTTON_GROUP_OPTIONS_TRAY, !optionsClosed);
				if(optionsClosed == false)
				{
					Set_Purchase_Tool_Buttons_Status();
				}
				Set_Button_Status(0, 0, true);
				break;

			case 1:		// Toggle Sound
				// Sound and music toggles only act when trayX equals trayOpenX, so presses while
				// the tray is sliding or closed are ignored.
				if(trayX == trayOpenX)
				{
					if(gameSoundEnabled == false)
						gameSoundEnabled = true;
					else
						gameSoundEnabled = false;
				}
				break;
	
			case 2:		// Toggle Music
				if(trayX == trayOpenX)
				{
					if(musicEnabled == false)
						Set_Music_Status(true);
					else
						Set_Music_Status(false);
				}
				break;
	
			case 3:		// Show Exit confirm message box
				Set_Options_Tray_Closed(true, false);
				Set_Button_Group_Status(BUTTON_GROUP_OPTIONS_TRAY, false);
				Set_Button_Group_Status(BUTTON_GROUP_GAMEPLAY, false);
				Show_Message_Box(playerIndex, MESSAGE_BOX_HELP, true);
				break;
	
			case 4:		// Show help screen
				Set_Options_Tray_Closed(true, false);
				Set_Button_Group_Status(BUTTON_GROUP_OPTIONS_TRAY, false);
				Show_Message_Box(playerIndex, MESSAGE_BOX_QUIT_TO_MAP_SCREEN, false);
				break;
				
			case 14:
				Close_Message_Box(MESSAGE_BOX_ABOUT);
				break;
			
			case 15:
				Close_Message_Box(MESSAGE_BOX_OPTIONS);
				break;
				
			case 16:	// Get More Moves? (NO)
				Switch_To_Map_Screen();
				break;

			case 38:	// Want To purchase tool? YES
			{
				// The tool to buy is the index stored in message box 14's var1. After the
				// purchase, the cost is checked against the remaining points. If the player can no
				// longer afford another, var2 is zeroed and focus moves to button 1.
				byte playerID = Get_Player_ID(playerIndex, 0);
				
				Purchase_Tool(playerID, (byte)messageBoxes[14].var1);
				if(players[playerID].playerTools[(byte)messageBoxes[14].var1].cost > Get_Player_Points(playerIndex))
				{
					messageBoxes[14].var2 = 0.0f;
					messageBoxes[14].curButton = 1;
				}
			}
				break;
				
			case 39:	// Want To purchase tool? NO
				Close_Message_Box(MESSAGE_BOX_PURCHASE_TOOLS);
				break;
				
			case 17:	// Purchase Tools
				Set_Purchase_Tool_Buttons_Status();
				Set_Button_Status(0, 0, true);
				Close_Message_Box(MESSAGE_BOX_QUIT_TO_MAP_SCREEN);
				break;
					
			case 7:		// Next help screen button pressed
				// Moves to the next help page. When the last page (NUM_HELP_SCREENS - 1) is
				// reached, the Next button is turned off and button 8 is turned on. For example,
				// with 4 pages the swap happens on the third press, when curHelpScreen becomes 3.
				curHelpScreen++;
				if(curHelpScreen >= NUM_HELP_SCREENS - 1)
				{
					Set_Button_Status(7, 7, false);
					Set_Button_Status(8, 8, true);
				}
				break;

			case 9:
				break;

			case 6:
			case 8:
				Close_Message_Box(MESSAGE_BOX_HELP);
				break;

			case 25:	// Retry Level button pressed
				// The message chosen depends on the level type. Level types not listed here pick
				// no message, but currOpenMessageBox is still set to 5.
				switch(levelType)
				{
					case LEVEL_TYPE_POINTS:
					case LEVEL_TYPE_TOYS:
					case LEVEL_TYPE_TAPE:
						setMessage(8);
						break;
							
					case LEVEL_TYPE_TIMED_POINTS:
					case LEVEL_TYPE_TIMED_TOYS:
						setMessage(9);
						break;
				}
				currOpenMessageBox = 5;
				break;
				
			case 26:	// Retry No -> Close message box
				Close_Message_Box(MESSAGE_BOX_PURCHASE_MOVES);
				Show_Message_Box(playerIndex, MESSAGE_BOX_RETRY_LEVEL, false);
				break;
				
			case 27:	// Retry Yes
				Close_Message_Box(MESSAGE_BOX_RETRY_LEVEL);
				Switch_To_Game_Screen();
				Game_Start_New_Round();
				break;
			
			case 28:	// Out of Moves No
				Close_Message_Box(MESSAGE_BOX_RETRY_LEVEL);
				Switch_To_Map_Screen();
				break;
				
			case 29:	// Out of Moves Yes
				Close_Message_Box(MESSAGE_BOX_LEVEL_COMPLETE);
				Switch_To_Map_Screen();
				break;
				
			case 5:		// No, don't grant extra moves
				Close_Message_Box(MESSAGE_BOX_LEVEL_OBJECTIVES);
				break;

			case 20:
				break;
				
			case 35:	// Menu: Click on speaker
			{
				// The speaker toggles sound on or off. The slider shows 0 while muted and the
				// stored soundVolume when unmuted, so soundVolume itself is kept for the next
				// unmute.
				float newVol;
				if(gameSoundEnabled == true)
				{
					gameSoundEnabled = false;
					newVol = 0.0f;
				}
				else
				{
					gameSoundEnabled = true;
					newVol = soundVolume;
				}
				Set_Sliders_Value(OPTIONS_SLIDER_SOUND_VOLUME, newVol);
			}
				break;
				
			case 36:	// Menu: Click on music notes
			{
				// Works like the speaker: music playback is switched, and the slider shows 0 or
				// the stored musicVolume.
				float newVol;
				if(musicEnabled == true)
				{
					musicEnabled = false;
					Set_Music_Status(false);
					newVol = 0.0f;
				}
				else
				{
					musicEnabled = true;
					Set_Music_Status(true);
					newVol = musicVolume;
				}
				Set_Sliders_Value(OPTIONS_SLIDER_MUSIC_VOLUME, newVol);
			}
				break;
				
			case 21:	// Purchase map 1
				setMessage(7);
				
				break;
			
			case 22:	// Cancel out of purchase map
				Close_Message_Box(MESSAGE_BOX_PURCHASE_LIVES);
				break;
				
			case 30:	// Purchase Shuffle Item message-box
				setMessage(3);
				break;
				
			case 31:	// Purchase rotate tool message-box
				setMessage(11);
				break;
				
			case 32:	// Purchase Swap tool message-box
				setMessage(MESSAGE_PURCHASE_TOOL_CRANE);
				break;
				
			case 23:	// Out of moves scare tactic
			{
				// Scans maps 1 to 3 in order and shows the message for the first one not yet
				// purchased. Setting i to 4 stops the loop after that. If all three are purchased,
				// no message is set.
				for(ushort i = 1; i < 4; i++)
				{
					if(gameMaps[i].purchased == false)
					{
						switch(i)
						{
							case 1:
								setMessage(4);
								i = 4;
								break;

							case 2:
								setMessage(5);
								i = 4;
								break;

							case 3:
								setMessage(6);
								i = 4;
								break;
						}
					}
				}
			}
				break;
				
			case 24:	// Cancel from map purchase screen
				Close_Message_Box(MESSAGE_BOX_MAP_PURCHASE_LEVEL);
				break;

			case 37:	// Got not enough points - Ok
				Set_Button_Status(37, 37, false);
				Close_Message_Box(MESSAGE_BOX_HINT);
				break;
				
			case 40: 	// Non-Purchase Map 2-4 | YES
				// Starts a purchase through the store SDK. The result arrives later through the
				// purchase and receipt listener interfaces this class implements, not here.
				OuyaSDK.requestPurchase(new OuyaSDK.Purchasable() { productId = "TinasToyFactory" });
				Close_Message_Box(MESSAGE_BOX_PURCHASE_GAME);
				break;
				
			case 41: 	// Non-Purchase Map 2-4 | NO
				Close_Message_Box(MESSAGE_BOX_PURCHASE_GAME);
				break;
		}
		// Every handled button ID is below NUM_BUTTONS, so the click sound plays even for
		// cases that do nothing.
		if(buttonID < NUM_BUTTONS)
			Game_Game_Play_Sound(SOUND_BUTTON);
	}
	
	/// <summary>
	/// Maps the open message box to what Back should do. Most boxes just close. Boxes 5, 7 and 8
	/// repeat the on-screen actions of buttons 26, 28 and 29, and box 2 also re-enables the options
	/// tray group.
	/// </summary>
	public void Hardware_Back_Button_Pressed(sbyte playerIndex, ushort messageBoxID)
	{
		switch(messageBoxID)
		{
			case 0:
			case 1:
			case 3:
			case 4:
			case 6:
			case 9:
			case 10:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
				Close_Message_Box(messageBoxID);
				break;

			case 2:
				Set_Button_Group_Status(BUTTON_GROUP_OPTIONS_TRAY, true);
				Close_Message_Box(MESSAGE_BOX_QUIT_TO_MAP_SCREEN);
				break;
				
			case 5:
				Close_Message_Box(MESSAGE_BOX_PURCHASE_MOVES);
				Show_Message_Box(playerIndex, MESSAGE_BOX_RETRY_LEVEL, false);
				break;
				
			case 7:
				Close_Message_Box(MESSAGE_BOX_RETRY_LEVEL);
				Switch_To_Map_Screen();
				break;
				
			case 8:
				Close_Message_Box(MESSAGE_BOX_LEVEL_COMPLETE);
				Switch_To_Map_Screen();
				break;
		}
		// Runs for every ID, including ones not listed, so the back key always closes the options
		// tray.
		Set_Options_Tray_Closed(true, false);
	}
	public void Set_Purchase_Tool_Buttons_Status()
	{
		// Buttons 30 to 32 (the purchase-shuffle, purchase-rotate and purchase-swap boxes in
		// Handle_Button_Press) are enabled only when that tool's count is zero. The count is taken
		// from the SP or MP field, matching Get_Num_Available_Tools.
		if(gameMode == GAME_MODE_SP)
		{
			for(byte i = 0; i < 2; i++)
			{
				Set_Button_Status(30, 30, players[i].playerTools[0].numAvailableSP < 1);
				Set_Button_Status(31, 31, players[i].playerTools[1].numAvailableSP < 1);
				Set_Button_Status(32, 32, players[i].playerTools[2].numAvailableSP < 1);
			}
		}
		else
		{
			for(byte i = 0; i < 2; i++)
			{
				Set_Button_Status(30, 30, players[i].playerTools[0].numAvailableMP < 1);
				Set_Button_Status(31, 31, players[i].playerTools[1].numAvailableMP < 1);
				Set_Button_Status(32, 32, players[i].playerTools[2].numAvailableMP < 1);
			}
		}
	}
	public void Scroll_Map_When_UpDown_Pressed()
	{
		// Finds the map containing curButtonMapLevel and sets the offset that would bring that
		// level's button into place. Unlike Scroll_Map_To_Current_Level, it only stores the target
		// in mapAutoScrollDistance and does not move the map. If no map contains the level,
		// nothing changes.
		for(ushort i = 0; i < 4; i++)
		{
			if(gameMaps[i].firstLevel <= curButtonMapLevel && gameMaps[i].lastLevel >= curButtonMapLevel)
			{
				if(currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
				{
					// Horizontal layout: -(posY_h - 540). For example, a button at posY_h 900
					// gives -360, which is then clamped to the minMapOffset..maxMapOffset range.
					mapAutoScrollDistance = -(gameMaps[i].buttons[curButtonMapLevel - gameMaps[i].firstLevel].posY_h - 540.0f);
				}
				else
				{
					mapAutoScrollDistance = gameMaps[i].buttons[curButtonMapLevel - gameMaps[i].firstLevel].posY_h - boardAspectAdjustment * localToGlobal;
				}
								
				if(mapAutoScrollDistance < minMapOffset)
				{
					mapAutoScrollDistance = minMapOffset;
				}
				else if(mapAutoScrollDistance > maxMapOffset)
				{
					mapAutoScrollDistance = maxMapOffset;
				}
				break;
			}
		}
	}
	public ushort Get_Closest_Map_Button()
	{
		// Returns the position of the button whose target offset is closest to the current
		// mapOffset. The position is counted across all four maps in order, so the first button of
		// map 1 follows the last button of map 0.
		ushort i, k, aux;
		ushort curClosest = 0;
		float currDist;
		// The starting value is larger than any expected distance, so the first button always
		// becomes the initial closest.
		float smallestDist = 3840 * 2.0f;

		aux = 0;
		for(i = 0; i < 4; i++)
		{
			for(k = 0; k < gameMaps[i].numLevels; k++)
			{
				if(currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
				{
					// The distance is zero exactly when mapOffset equals the offset
					// Scroll_Map_To_Current_Level would produce for this button, in either
					// orientation. On a tie the earlier button wins, because the test uses a
					// strict less-than.
					currDist = Mathf.Abs(mapOffset + (gameMaps[i].buttons[k].posY_h - 540.0f));
				}
				else
				{
					currDist = Mathf.Abs(mapOffset - (gameMaps[i].buttons[k].posY_h - boardAspectAdjustment * localToGlobal));
				}
				if(currDist < smallestDist)
				{
					smallestDist = currDist;
					curClosest = aux;
				}
				aux++;
			}	
		}

		return curClosest;
	}
	public void Scroll_Map_To_Current_Level()
	{
		for(ushort i = 0; i < 4; i++)
		{
			if(gameMaps[i].firstLevel <= curButtonMapLevel && gameMaps[i].lastLevel >= curButtonMapLevel)
			{
				if(currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
				{
					// Uses the same target formula as Scroll_Map_When_UpDown_Pressed but applies
					// it at once. The clamped offset is also copied to currentMatrixOffset and
					// passed to Set_Matrix_Offset, so rendering jumps to the level.
					mapOffset = -(gameMaps[i].buttons[curButtonMapLevel - gameMaps[i].firstLevel].posY_h - 540.0f);
				}
				else
				{
					mapOffset = gameMaps[i].buttons[curButtonMapLevel - gameMaps[i].firstLevel].posY_h - boardAspectAdjustment * localToGlobal;
				}
				
				if(mapOffset < minMapOffset)
				{
					mapOffset = minMapOffset;
				}
				else if(mapOffset > maxMapOffset)
				{
					mapOffset = maxMapOffset;
				}
				
				currentMatrixOffset = mapOffset;
				Set_Matrix_Offset(boardAspectAdjustment * localToGlobal, mapOffset);
				break;
			}
		}
	}
	public void Set_Maps()
	{
		// Each map is 1920 units tall, so the distance from minMapOffset picks the map index. For
		// example, a distance of 2500 gives 1.3, which the byte cast truncates to map 1. curMapTop
		// becomes 2, and rendering is offset by 1920.
		curMap = (byte)((mapOffset - minMapOffset) / 1920);   // rounds down 
		
		curMapTop = (byte)(curMap + 1);

		// Keeps the upper map index inside the map array when the view is on the last map.
		if(curMapTop >= NUM_MAPS)
			curMapTop = NUM_MAPS - 1;
		
		curMapRenderingOffset = 1920.0f * curMap;
	}
	public ushort Get_Map_From_Level(ushort level)
	{
		// Only the first four maps are searched, and the first map whose level range contains the
		// level wins.
		for(ushort i = 0; i < 4; i++)
		{
			if(gameMaps[i].firstLevel <= level && gameMaps[i].lastLevel >= level)
			{
				return i;
			}
		}
		// NUM_MAPS is returned as the "not found" value.
		return NUM_MAPS;
	}
	public void Game_Handle_Tool(byte playerID)
	{
		// numAvailable is a local copy. Every use below writes the changed value back through
		// Set_Num_Available_Tools, because changing the local alone would not update the player's
		// count.
		byte numAvailable = Get_Num_Available_Tools(playerID, players[playerID].currentTool);

		// currentTool is range-checked here, but Get_Num_Available_Tools has already indexed it
		// above, so currentTool must be valid, or PlayerToolType.NONE must still be inside the array.
		if(players[playerID].currentTool < NUM_PLAYER_TOOLS && players[playerID].playerTools[players[playerID].currentTool].isActive == true && numAvailable > 0)
		{
			switch(players[playerID].currentTool)
			{
				case 0:		// Shard
				{
					byte curRemove;
					
					// Shard only affects the item under the cursor when that item is a box or
					// pallet. Its value is set to curIconTextureRotation and collisions are
					// rechecked. A miss spends no charge.
					if(players[playerID].curItemX > -1 && players[playerID].curItemX < BOARD_WIDTH && players[playerID].curItemY > -1 && players[playerID].curItemY < BOARD_HEIGHT && players[playerID].boardSpaces[players[playerID].curItemX, players[playerID].curItemY].type != BOARD_SPACE_TYPE_NULL)
					{
						curRemove = players[playerID].boardSpaces[players[playerID].curItemX, players[playerID].curItemY].curItem;
						if(curRemove < numBoardItems)
						{
							if(players[playerID].items[curRemove].type == ITEM_TYPE_BOX || players[playerID].items[curRemove].type == ITEM_TYPE_PALLET)
							{
								Game_Game_Play_Sound(SOUND_SHARD);

								players[playerID].items[curRemove].value = curIconTextureRotation;

								players[playerID].checkForCollisions = true;
								
								numAvailable--;
								Set_Num_Available_Tools(playerID, players[playerID].currentTool, numAvailable);

								needToSaveGameData = true;
								Set_Purchase_Tool_Buttons_Status();
								needToSaveGameData = true;
							}
						}
					}
					// Whether or not the shard hit, the tool is switched off and the cursor
					// cleared, so every use needs a fresh activation.
					players[playerID].playerTools[players[playerID].currentTool].isActive = false;
					players[playerID].toolInUse = false;
					players[playerID].currentTool = (byte)PlayerToolType.NONE;
					players[playerID].curItemX = -1;
					players[playerID].curItemY = -1;
				}
					break;
					
				case 1:		// Shuffle
					
					// Shuffle only needs the cursor inside the board (the cell may be a null
					// space). Its effect comes from InitializeShuffle, and one charge is spent.
					if(players[playerID].curItemX > -1 && players[playerID].curItemX < BOARD_WIDTH && players[playerID].curItemY > -1 && players[playerID].curItemY < BOARD_HEIGHT)
					{
						InitializeShuffle(playerID, false);
						
						numAvailable--;
						Set_Num_Available_Tools(playerID, players[playerID].currentTool, numAvailable);

						needToSaveGameData = true;
						Set_Purchase_Tool_Buttons_Status();
						needToSaveGameData = true;
					}
					players[playerID].playerTools[players[playerID].currentTool].isActive = false;
					players[playerID].toolInUse = false;
					players[playerID].currentTool = (byte)PlayerToolType.NONE;
					players[playerID].curItemX = -1;
					players[playerID].curItemY = -1;
					break;
					
				case 2:		// Swap
				{
					// Swap takes two calls. The first stores a swappable cell in toolItemX/Y. The
					// second, made while that cell is stored, swaps it with the cell under the
					// cursor.
					byte curItemA, curItemB;
					
					// if we have something currently selected for swapping and we also pick a row piece or swapping piece to swap with
					if(players[playerID].toolItemX > -1 && players[playerID].toolItemX < BOARD_WIDTH && players[playerID].toolItemY > -1 && players[playerID].toolItemY < BOARD_HEIGHT)
					{
						// Refreshes curItemX/Y from the controlling player's input before the
						// second cell is checked.
						Set_Current_Item(playerID, controllingPlayerIndex);
				
						if(players[playerID].curItemX > -1 && players[playerID].curItemX < BOARD_WIDTH && players[playerID].curItemY > -1 && players[playerID].curItemY < BOARD_HEIGHT && players[playerID].boardSpaces[players[playerID].curItemX, players[playerID].curItemY].type != BOARD_SPACE_TYPE_NULL)
						{
							if(players[playerID].curItemX != players[playerID].toolItemX || players[playerID].curItemY != players[playerID].toolItemY)
							{
								curItemA = players[playerID].boardSpaces[players[playerID].curItemX, players[playerID].curItemY].curItem;
								
								if(curItemA < numBoardItems)
								{
									// Only item types 1, 3, 4 and 5 can be swapped. Any other
									// target type returns at once, leaving the tool active, the
									// first cell selected and the charge unspent.
									switch(players[playerID].items[curItemA].type)
									{
										case 1:
										case 3:
										case 4:
										case 5:
											if(players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].type != BOARD_SPACE_TYPE_NULL)
											{
												curItemB = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].curItem;
												
												if(curItemB < numBoardItems)
												{										
													// The first-selected item is snapped back to its
													// board space's coordinates before Swap_Items runs.
													players[playerID].items[curItemB].posX = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posX;
													players[playerID].items[curItemB].posY = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posY;
												}
											}

											Swap_Items(playerID, players[playerID].curItemX, players[playerID].curItemY, players[playerID].toolItemX, players[playerID].toolItemY, true);
										
											players[playerID].checkForCollisions = true;
											
											numAvailable--;
											Set_Num_Available_Tools(playerID, players[playerID].currentTool, numAvailable);

											needToSaveGameData = true;
											Set_Purchase_Tool_Buttons_Status();
											needToSaveGameData = true;
											break;

										default:
											return;
									}
								}
								else
								{
									// When the target cell has no item, holds the first cell
									// itself, or is outside the board or a null space, nothing is
									// swapped and no charge is spent. The first-selected item is
									// still returned to its space's position.
									if(players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].type != BOARD_SPACE_TYPE_NULL)
									{
										curItemB = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].curItem;
										
										if(curItemB < numBoardItems)
										{													
											players[playerID].items[curItemB].posX = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posX;
											players[playerID].items[curItemB].posY = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posY;
										}
									}
								}
							}
							else
							{
								if(players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].type != BOARD_SPACE_TYPE_NULL)
								{
									curItemB = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].curItem;
									
									if(curItemB < numBoardItems)
									{
										players[playerID].items[curItemB].posX = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posX;
										players[playerID].items[curItemB].posY = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posY;
									}
								}
							}
						}
						else
						{
							if(players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].type != BOARD_SPACE_TYPE_NULL)
							{
								curItemB = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].curItem;
								
								if(curItemB < numBoardItems)
								{											
									players[playerID].items[curItemB].posX = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posX;
									players[playerID].items[curItemB].posY = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posY;
								}
							}
						}
						
						
						// After any second selection that gets this far, swapped or not, the tool
						// is switched off and both cells are cleared.
						players[playerID].playerTools[players[playerID].currentTool].isActive = false;
						players[playerID].toolInUse = false;
						players[playerID].currentTool = (byte)PlayerToolType.NONE;
						players[playerID].curItemX = -1;
						players[playerID].curItemY = -1;
						players[playerID].toolItemX = -1;
						players[playerID].toolItemY = -1;
						
						Game_Game_Play_Sound(SOUND_ROTATE);
					}
					else if(players[playerID].curItemX > -1 && players[playerID].curItemX < BOARD_WIDTH && players[playerID].curItemY > -1 && players[playerID].curItemY < BOARD_HEIGHT)
					{
						// First selection: a cell is stored only when it holds one of the
						// swappable types. Otherwise the tool stays armed with nothing stored.
						if(players[playerID].boardSpaces[players[playerID].curItemX, players[playerID].curItemY].type != BOARD_SPACE_TYPE_NULL)
						{
							curItemA = players[playerID].boardSpaces[players[playerID].curItemX, players[playerID].curItemY].curItem;
							
							if(curItemA < numBoardItems)
							{														
								switch(players[playerID].items[curItemA].type)
								{
									case 1:
									case 3:
									case 4:
									case 5:
										players[playerID].toolItemX = players[playerID].curItemX;
										players[playerID].toolItemY = players[playerID].curItemY;
										Game_Game_Play_Sound(SOUND_ROTATE);
										break;
								}
							}
						}
					}
					else
					{
						// With neither a stored cell nor a valid cursor, the swap tool is
						// cancelled without spending a charge.
						players[playerID].playerTools[players[playerID].currentTool].isActive = false;
						players[playerID].toolInUse = false;
						players[playerID].currentTool = (byte)PlayerToolType.NONE;
						players[playerID].curItemX = -1;
						players[playerID].curItemY = -1;
						players[playerID].toolItemX = -1;
						players[playerID].toolItemY = -1;
					}
				}
					break;
				
			}
		}
	}
	public void Regenerate_Tools(byte playerID, sbyte playerIndex)
	{
		byte numAvailable;
		ushort i;
		int toolPointsPenalty = 0;
		int currentToolPoints;
		Vector2 effectPos = new Vector2();
		effectPos.x = 0.0f;
		effectPos.y = 0.0f;

		// A negative playerIndex means there is no controller slot to read points for, so nothing
		// regenerates.
		if(playerIndex < 0)
			return;
		
		// toolInUse is worked out again on each call: cleared here, then set if any tool is found
		// active in the loop below.
		players[playerID].toolInUse = false;
		
		// Points gained since the last call go to every tool's point meter. For example, a stored
		// total of 100 and a current total of 130 add 30. If points drop, the stored total is not
		// lowered, so only gains above the previous highest count.
		currentToolPoints = Get_Player_Points(playerIndex);
		if(currentToolPoints > toolPoints[playerIndex])
		{
			toolPointsPenalty = currentToolPoints - toolPoints[playerIndex];
			toolPoints[playerIndex] = currentToolPoints;
		}
		
		for(i = 0; i < NUM_PLAYER_TOOLS; i++)
		{
			numAvailable = Get_Num_Available_Tools(playerID, (byte)(i));
			
			// Process time-based regeneration
			if(players[playerID].playerTools[i].isActive == false)
			{
				// Time-based regeneration only runs for inactive tools. The countdown drops by
				// frametime each call. When it goes below zero it restarts at the full period and
				// adds one charge, up to maxAvailable.
				if(players[playerID].playerTools[i].timeToRegenerate > 0.0f)
				{
					players[playerID].playerTools[i].currentRegenTime -= frametime;
					if(players[playerID].playerTools[i].currentRegenTime < 0.0f)
					{
						players[playerID].playerTools[i].currentRegenTime = players[playerID].playerTools[i].timeToRegenerate;
						
						if(numAvailable < players[playerID].playerTools[i].maxAvailable)
						{
							numAvailable++;
							Play_Sound_By_Index(18, 1);
							Set_Num_Available_Tools(playerID, (byte)(i), numAvailable);
							Set_Purchase_Tool_Buttons_Status();

							needToSaveGameData = true;
						}
					}
				}
			}
			else
			{
				players[playerID].toolInUse = true;
			}
			
			// Process point-based regeneration
			if(players[playerID].playerTools[i].regenPoints > 0 && numAvailable < players[playerID].playerTools[i].maxAvailable)
			{
				players[playerID].playerTools[i].currentPoints += toolPointsPenalty;
				if(players[playerID].playerTools[i].currentPoints >= players[playerID].playerTools[i].regenPoints)
				{
					players[playerID].playerTools[i].currentPoints = 0;
					numAvailable++;
					Play_Sound_By_Index(18, 1);
					Set_Num_Available_Tools(playerID, (byte)(i), numAvailable);
					Set_Purchase_Tool_Buttons_Status();

					// The particle burst goes above the regenerated tool's icon. With one active
					// player the icons sit at the shared UI offset; otherwise they sit relative to
					// that player's board. The y value is negated when passed to the particle
					// call.
					if(numActivePlayers == 1)
					{
						switch(i)
						{
							case 0:
								effectPos.x = uiToolOffsetX + 25.0f;
								break;
							case 1:
								effectPos.x = uiToolOffsetX + (itemSpacing + itemSpacingHalf + 5.0f);
								break;
							case 2:
								effectPos.x = uiToolOffsetX + 2 * (itemSpacing + itemSpacingHalf) - 60.0f;
								break;
							default:
								effectPos.x = 0.0f;
								break;
						}
						
						effectPos.y = uiToolOffsetY + itemSpacingHalf;
						
						Platform_Play_Explosion_Particle(PARTICLE_EXPLOSION_TOOL, effectPos.x, -effectPos.y, Z_EXPLOSION);
					}
					else
					{
						switch(i)
						{
							case 0:
								effectPos.x = players[playerID].boardStartingX + 40.0f;
								break;
							case 1:
								effectPos.x = players[playerID].boardStartingX + (itemSpacing + itemSpacingHalf + 5.0f) + 36.0f;
								break;
							case 2:
								effectPos.x = players[playerID].boardStartingX + 2 * (itemSpacing + itemSpacingHalf) + 36.0f;
								break;
							default:
								effectPos.x = 0.0f;
								break;
						}
						
						effectPos.y = players[playerID].screenBottom + itemSpacingHalf;
						
						Platform_Play_Explosion_Particle(PARTICLE_EXPLOSION_TOOL, effectPos.x, -effectPos.y, Z_EXPLOSION);
					}

					needToSaveGameData = true;
				}
			}
			// Writes the count back even when it is unchanged, and updates the energy bar with the
			// meter as a fraction of regenPoints.
			Set_Num_Available_Tools(playerID, (byte)(i), numAvailable);
			Platform_Update_Energy_Bar(playerID, (byte)(i), players[playerID].playerTools[i].currentPoints / (float)players[playerID].playerTools[i].regenPoints);
		}
	}
	public void Set_Current_Tool(byte playerID)
	{
		if(showTutorial)
			return;
		
		bool prevStatus;
		byte i;
		byte tempItem;
		byte numAvailable;
		
		// The mouse position is shifted by toolSelectAdjustX/Y before it is tested against each
		// tool's select rectangle. Tools with no charges cannot be picked.
		int xMouse = globalMousePositionX[playerID] - toolSelectAdjustX;
		int yMouse = globalMousePositionY[playerID] - toolSelectAdjustY;
		
		for(i = 0; i < NUM_PLAYER_TOOLS; i++)
		{
			numAvailable = Get_Num_Available_Tools(playerID, i);
			
			if(numAvailable > 0 && xMouse >= players[playerID].playerTools[i].selectTopX && xMouse <= players[playerID].playerTools[i].selectBottomX && yMouse >= players[playerID].playerTools[i].selectTopY && yMouse <= players[playerID].playerTools[i].selectBottomY)
			{
				players[playerID].currentTool = i;

				// Clicking a tool saves its old active state, turns all tools off, then sets the
				// clicked tool to the opposite state. Clicking the active tool turns it off;
				// clicking another tool switches to it.
				prevStatus = players[playerID].playerTools[i].isActive;
				// This reuses the outer loop's counter. It only works because the method returns
				// right after, so the outer loop never continues.
				for(i = 0; i < NUM_PLAYER_TOOLS; i++)
				{
					players[playerID].playerTools[i].isActive = false;
				}
				players[playerID].playerTools[players[playerID].currentTool].isActive = !prevStatus;
				
				// Changing tools drops any half-finished swap: the first-selected item goes back
				// to its board space's coordinates and toolItemX/Y are cleared.
				if(players[playerID].toolItemX > -1 && players[playerID].toolItemX < BOARD_WIDTH && players[playerID].toolItemY > -1 && players[playerID].toolItemY < BOARD_HEIGHT && players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].type != BOARD_SPACE_TYPE_NULL)
				{
					tempItem = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].curItem;
					
					if(tempItem < numBoardItems)
					{
						players[playerID].items[tempItem].posX = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posX;
						players[playerID].items[tempItem].posY = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posY;
					}
				}

				players[playerID].toolItemX = -1;
				players[playerID].toolItemY = -1;
				
				Game_Game_Play_Sound(SOUND_BUTTON);
				return;
			}
		}
	}
	public void Activate_Player_Tool(byte playerID, byte toolID)
	{
		if(showTutorial)
			return;
		
		bool prevStatus;
		byte tempItem;
		
		// This is the direct-index version of Set_Current_Tool, with the same toggle and swap
		// reset. A tool with no charges plays sound 19 instead.
		byte numAvailable = Get_Num_Available_Tools(playerID, toolID);
		
		if(numAvailable > 0)
		{
			players[playerID].currentTool = toolID;
			
			prevStatus = players[playerID].playerTools[toolID].isActive;
			// toolID is reused as the loop counter after its value is saved in currentTool, so the
			// code below must read currentTool, not toolID.
			for(toolID = 0; toolID < NUM_PLAYER_TOOLS; toolID++)
			{
				players[playerID].playerTools[toolID].isActive = false;
			}
			
			players[playerID].playerTools[players[playerID].currentTool].isActive = !prevStatus;
			
			if(players[playerID].toolItemX > -1 && players[playerID].toolItemX < BOARD_WIDTH && players[playerID].toolItemY > -1 && players[playerID].toolItemY < BOARD_HEIGHT && players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].type != BOARD_SPACE_TYPE_NULL)
			{
				tempItem = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].curItem;
				
				if(tempItem < numBoardItems)
				{
					players[playerID].items[tempItem].posX = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posX;
					players[playerID].items[tempItem].posY = players[playerID].boardSpaces[players[playerID].toolItemX, players[playerID].toolItemY].posY;
				}
			}

			players[playerID].toolItemX = -1;
			players[playerID].toolItemY = -1;
			
			Game_Game_Play_Sound(SOUND_BUTTON);
		}
		else
		{
			Play_Sound_By_Index(19, 0);
		}
	}
	public byte Get_Num_Available_Tools(byte playerID, byte toolID)
	{			
		// Single-player and multiplayer keep separate charge counts in each tool, and gameMode
		// picks which one is read. Every counting path in this class goes through here.
		if(gameMode == GAME_MODE_SP)
		{
			return players[playerID].playerTools[toolID].numAvailableSP;
		}
		else
		{
			return players[playerID].playerTools[toolID].numAvailableMP;
		}
		
	}
}
