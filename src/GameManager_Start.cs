/*
 * Sets up every table the game uses before play can begin. It waits for the purchase service and
 * asks for receipts. It then fills per-player state, screen scale factors, text animations, frame
 * dimensions, message boxes, level maps, sound groups, button layouts, toys and tools with fixed
 * values. Saved settings load only after those defaults, and the unlock count read from them
 * decides which gameLevels entries open. Textures, particles and energy bars are created next,
 * then the main menu is shown and loadingComplete is set. Everything lives in fields of the
 * partial GameManager class, so many indices set here must stay in step, such as sound group 7 and
 * the 25 toys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
	/// <summary>
	/// Unity runs this Start as a coroutine, so it can wait across frames for the store before the
	/// rest of the game is set up. Nothing below runs, and loadingComplete stays unset, until the
	/// purchase service reports that it is ready.
	/// </summary>
	IEnumerator Start()
	{	
		// This polls once per frame with no time limit. If the purchase service never finishes
		// starting, the game stays on this loop and never reaches the main menu.
		while (OuyaSDK.isIAPInitComplete() == false) 
		{
	        // Returning null suspends the coroutine for one frame. Unity resumes it at the while
	        // check on the next frame, and other components keep updating in the meantime.
	        yield return null;
		}
		// Receipts are requested only after the purchase service is ready. The results come back
		// later through the IRequestReceiptsListener callbacks, so this call does not block the
		// rest of start-up.
		OuyaSDK.requestReceipts();

		// Strings must load first, because player names, game hints and other text below read from
		// uiStrings.
		Load_Game_Strings();

		Init_Controllers();

		//initialize buttons
		for(ushort i=0; i<4; ++i)
		{
			// Each map gets 15 button slots, the largest numLevels of any map set further down. A
			// map with more levels would need a bigger array here.
			gameMaps[i].buttons = new game_button[15];
		}

		//initialize animations
		for(ushort i=0; i<5; ++i)
		{
			// Eight slots equals the largest numFrames given to these five animations further down
			// (animations 2 and 3). The others use 6 or 7 frames, so every frame count set in this
			// method fits.
			animations[i].textureIDs = new ushort[8];
		}

		//initialize players to max
		byte playerID = 0;
		while(playerID < 2)
		{
			// 81 items is one per cell of the 9 by 9 boardSpaces grid allocated two lines below.
			// Keep both sizes in step if the board size changes.
			players[playerID].items = new board_item[81];
			// Six conveyor slots per player. Unlike items and boardSpaces, this size is not tied
			// to any other count set in this method.
			players[playerID].conveyorBeltItems = new board_item[6];
			players[playerID].boardSpaces = new board_space[9,9];
			// The tool setup loop near the end writes playerTools[0] to playerTools[2] for both
			// players. This three-slot array must therefore be allocated here first, or those
			// writes would fail on a null array.
			players[playerID].playerTools = new tool[3];
			// levelToysMade and levelToyUnavailable share a length of 3, so one index can address
			// both arrays.
			players[playerID].levelToysMade = new byte[3];
			players[playerID].levelToyUnavailable = new bool[3];

			// Every timer, flag and motion counter below starts cleared, so both players begin
			// from the same state.
			players[playerID].reshuffleTimer = 0.0f;
			players[playerID].attackTimer = 0.0f;
			players[playerID].needToRemoveItems = false;
			players[playerID].checkForCollisions = false;
			players[playerID].toolInUse = false;
			players[playerID].itemsCountingDownToBeRemoved = false;
			players[playerID].itemOnConveyorBelt = false;
			// okToCreateToy is the only flag in this block that starts true.
			players[playerID].okToCreateToy = true;
			players[playerID].boardInMotion = 0;
			players[playerID].pointsMultiplier = 0;
			players[playerID].boardWasInMotion = 0;
			players[playerID].hasReshuffled = false;
			players[playerID].inReshuffleMode = false;
			players[playerID].hasStartedReshuffleAnimation = false;
			players[playerID].noPossibleMovesRemain = false;
			players[playerID].currentToyIndex = 0;
			players[playerID].levelComplete = false;
			players[playerID].backKeyPressed = false;
			// pointsCountingMultiplier starts at 1 while pointsMultiplier starts at 0. They are
			// separate fields, and neither is derived from the other here.
			players[playerID].pointsCountingMultiplier = 1;
			// Produces names such as uiStrings[STRING_PLAYER] followed by " 1" for player 0 and " 2" for
			// player 1, because the shown number is playerID plus one.
			players[playerID].playerName = uiStrings[STRING_PLAYER] + " " + (playerID+1).ToString();
			// -1 lies outside any real texture index, so it means no icon is set yet.
			players[playerID].curIconTextureID = -1;
			// 255 lies outside the three playerTools slots (0 to 2), so no tool starts selected.
			players[playerID].currentTool = (byte)PlayerToolType.NONE;
			players[playerID].currentPaintBrushColor = 0;
			players[playerID].playingConveyorSound = false;

			// frameX and frameY are indexed by playerID, so they need at least two entries.
			frameX[playerID] = 0;
			frameY[playerID] = 0;

			// playerID is a byte and the loop stops at 2. The same variable is set back to 0 and
			// reused by the tool setup loop further down.
			++playerID;
		}

		// Sprite depths count down from the total sprite count, so the background sits deepest and
		// each later layer sits 10 nearer. For example, with 500 sprites the depths are 500, 490,
		// 480 and 470. The casts are to ushort, so a sprite count below 30 would wrap the tool
		// depth around to a very large value.
		UNITY_spriteDepthBackground = UNITY_numSprites;
		UNITY_spriteDepthBoard = (ushort)(UNITY_spriteDepthBackground - 10);
		UNITY_spriteDepthUI = (ushort)(UNITY_spriteDepthBoard - 10);
		UNITY_spriteDepthTools = (ushort)(UNITY_spriteDepthUI - 10);
		
		// The screen size is stored as ushort. Every scale factor below is taken from this width.
		pixelWdith = (ushort)Screen.width;
		pixelHeight = (ushort)Screen.height;
		boardAspectAdjustment = 0.0f;
		// Orientation 0 scales against a 1080-pixel reference width, and any other orientation
		// against 1920. For example, a 1280-wide screen in the second case gives globalToLocal
		// 0.667 and localToGlobal 1.5. The two factors are always reciprocals of each other.
		if(currentBoardOrientation == 0)
		{
			globalToLocal = pixelWdith / 1080.0f;
			localToGlobal = 1080.0f / pixelWdith;
		}
		else
		{
			globalToLocal = pixelWdith / 1920.0f;
			localToGlobal = 1920.0f / pixelWdith;
		}
		// gameLevel starts at 0, the first entry of gameLevels. Level 0 is also the one level that
		// is unlocked whatever the saved settings hold.
		gameLevel = 0;
		
		// The safe area is a 5 percent margin on each axis. At 1920 by 1080 this is 96 by 54
		// pixels.
		safeX = 0.05f * pixelWdith;
		safeY = 0.05f * pixelHeight;

		// The camera is centred on a 1920 by 1080 layout. Y is negated, so layout y grows downward
		// into negative world y.
		Camera.main.transform.position = new Vector3(1920/2, -(1080.0f/2), -10.0f);
		// An identity rotation leaves the camera looking along the positive z axis from z = -10.
		// Layout x and negated layout y therefore land directly on world x and y.
		Camera.main.transform.rotation = Quaternion.identity;
		maxPlayers = Get_Max_Players();

		// The same value, 42, is also the buttonID given to most of the message boxes set up
		// below.
		buttonPressed = 42;
		
		// The orientation matrix is built before Set_Board_Spacing, which runs right after it and
		// again later, once the board scale is set.
		Platform_ComputeOrientationMatrix(screenOrientation);
		
		Set_Board_Spacing();
		
		// mapScreenXOffset is set to -200 here, and set again to the same value after the board
		// setup further down.
		mapScreenXOffset = -200.0f;
		
		// Hint 0 takes STRING_HINT1, and so on up to hint 3 with STRING_HINT4. gameHints needs at
		// least four entries, and uiStrings must already be loaded.
		gameHints[0].hintText = uiStrings[STRING_HINT1];
		gameHints[1].hintText = uiStrings[STRING_HINT2];
		gameHints[2].hintText = uiStrings[STRING_HINT3];
		gameHints[3].hintText = uiStrings[STRING_HINT4];
		
		// Each box value doubles the one before it up to 560, and then steps to 1200.
		pointsPerBox[0] = 70;
		pointsPerBox[1] = 140;
		pointsPerBox[2] = 280;
		pointsPerBox[3] = 560;
		pointsPerBox[4] = 1200;

		// 55 levels covers all four maps: 10 plus three maps of 15. This count must match the
		// level ranges in gameMaps and the unlock clamp further down.
		for(ushort i=0; i<55; ++i)
		{
			gameLevels[i].numMovesPerToyPiece = 5;
			// unlocked is cleared for every level here. After this loop, only level 0 and the
			// levels opened from maxUnlockedLevel near the end become unlocked.
			gameLevels[i].unlocked = false;
		}
		
		//first level is always unlocked
		gameLevels[0].unlocked = true;

		// Entry i holds i + 1, so entry 0 is 1 and entry 4 is 5.
		pointsTextDefinitions[0] = 1;
		pointsTextDefinitions[1] = 2;
		pointsTextDefinitions[2] = 3;
		pointsTextDefinitions[3] = 4;
		pointsTextDefinitions[4] = 5;
		
		//title text def
		screenTextDefinitions[0].fadeIn = 0.15f;
		// fadeOut plus fadeOutLength equals length in every definition. For the title this is 0.25
		// + 0.15 = 0.4. For definitions 1 through 7 it is 0.2 + 0.1 = 0.3.
		screenTextDefinitions[0].fadeOut = 0.25f;
		screenTextDefinitions[0].fadeOutLength = 0.15f;
		screenTextDefinitions[0].goalX = 10.0f;
		screenTextDefinitions[0].goalY = -100.0f;
		screenTextDefinitions[0].length = 0.4f;
		// Velocity is the distance to the goal divided by the duration, so the text arrives
		// exactly when its length runs out. For the title, 10 / 0.4 gives 25 per second across,
		// and -100 / 0.4 gives -250 per second downward.
		screenTextDefinitions[0].velX = screenTextDefinitions[0].goalX / screenTextDefinitions[0].length;
		screenTextDefinitions[0].velY = screenTextDefinitions[0].goalY / screenTextDefinitions[0].length;
		
		// Definitions 1 through 7 hold identical values, and each is written out in full. A change
		// meant for all of them has to be repeated in every block.
		screenTextDefinitions[1].fadeIn = 0.1f;
		screenTextDefinitions[1].fadeOut = 0.2f;
		screenTextDefinitions[1].fadeOutLength = 0.1f;
		screenTextDefinitions[1].goalX = 0.0f;
		screenTextDefinitions[1].goalY = -25.0f;
		screenTextDefinitions[1].length = 0.3f;
		// Here -25 / 0.3 is about -83.3 per second, the same for definitions 1 through 7.
		screenTextDefinitions[1].velX = screenTextDefinitions[1].goalX / screenTextDefinitions[1].length;
		screenTextDefinitions[1].velY = screenTextDefinitions[1].goalY / screenTextDefinitions[1].length;
		
		screenTextDefinitions[2].fadeIn = 0.1f;
		screenTextDefinitions[2].fadeOut = 0.2f;
		screenTextDefinitions[2].fadeOutLength = 0.1f;
		screenTextDefinitions[2].goalX = 0.0f;
		screenTextDefinitions[2].goalY = -25.0f;
		screenTextDefinitions[2].length = 0.3f;
		// With goalX at 0, velX comes out as 0, so definitions 1 through 7 move only vertically.
		screenTextDefinitions[2].velX = screenTextDefinitions[2].goalX / screenTextDefinitions[2].length;
		screenTextDefinitions[2].velY = screenTextDefinitions[2].goalY / screenTextDefinitions[2].length;
		
		screenTextDefinitions[3].fadeIn = 0.1f;
		screenTextDefinitions[3].fadeOut = 0.2f;
		screenTextDefinitions[3].fadeOutLength = 0.1f;
		screenTextDefinitions[3].goalX = 0.0f;
		screenTextDefinitions[3].goalY = -25.0f;
		screenTextDefinitions[3].length = 0.3f;
		screenTextDefinitions[3].velX = screenTextDefinitions[3].goalX / screenTextDefinitions[3].length;
		screenTextDefinitions[3].velY = screenTextDefinitions[3].goalY / screenTextDefinitions[3].length;
		
		screenTextDefinitions[4].fadeIn = 0.1f;
		screenTextDefinitions[4].fadeOut = 0.2f;
		screenTextDefinitions[4].fadeOutLength = 0.1f;
		screenTextDefinitions[4].goalX = 0.0f;
		screenTextDefinitions[4].goalY = -25.0f;
		screenTextDefinitions[4].length = 0.3f;
		screenTextDefinitions[4].velX = screenTextDefinitions[4].goalX / screenTextDefinitions[4].length;
		screenTextDefinitions[4].velY = screenTextDefinitions[4].goalY / screenTextDefinitions[4].length;
		
		screenTextDefinitions[5].fadeIn = 0.1f;
		screenTextDefinitions[5].fadeOut = 0.2f;
		screenTextDefinitions[5].fadeOutLength = 0.1f;
		screenTextDefinitions[5].goalX = 0.0f;
		screenTextDefinitions[5].goalY = -25.0f;
		screenTextDefinitions[5].length = 0.3f;
		screenTextDefinitions[5].velX = screenTextDefinitions[5].goalX / screenTextDefinitions[5].length;
		screenTextDefinitions[5].velY = screenTextDefinitions[5].goalY / screenTextDefinitions[5].length;
		
		screenTextDefinitions[6].fadeIn = 0.1f;
		screenTextDefinitions[6].fadeOut = 0.2f;
		screenTextDefinitions[6].fadeOutLength = 0.1f;
		screenTextDefinitions[6].goalX = 0.0f;
		screenTextDefinitions[6].goalY = -25.0f;
		screenTextDefinitions[6].length = 0.3f;
		screenTextDefinitions[6].velX = screenTextDefinitions[6].goalX / screenTextDefinitions[6].length;
		screenTextDefinitions[6].velY = screenTextDefinitions[6].goalY / screenTextDefinitions[6].length;
		
		screenTextDefinitions[7].fadeIn = 0.1f;
		screenTextDefinitions[7].fadeOut = 0.2f;
		screenTextDefinitions[7].fadeOutLength = 0.1f;
		screenTextDefinitions[7].goalX = 0.0f;
		screenTextDefinitions[7].goalY = -25.0f;
		screenTextDefinitions[7].length = 0.3f;
		screenTextDefinitions[7].velX = screenTextDefinitions[7].goalX / screenTextDefinitions[7].length;
		screenTextDefinitions[7].velY = screenTextDefinitions[7].goalY / screenTextDefinitions[7].length;
		
		
		// These help-screen coordinates are plain layout values. Neither globalToLocal nor
		// localToGlobal is applied to them here.
		helpScreenX = 79;
		helpScreenY = 328;
		helpScreenNextX = 536;
		helpScreenNextY = 523;

		// Only dimensions[0] sets the spacer fields, the back rectangle and buttonXPosX. Entries 1
		// to 4 leave those fields at whatever value they already hold.
		dimensions[0].width = 1994;
		dimensions[0].height = 1064;
		dimensions[0].spacerL = 51;
		dimensions[0].spacerT = 54;
		dimensions[0].spacerR = 165;
		dimensions[0].spacerB = 146;
		dimensions[0].backX = 41;
		dimensions[0].backY = 44;
		dimensions[0].backW = 277;
		dimensions[0].backH = 239;
		dimensions[0].buttonXPosX = 90;
		// In every entry, cornerSpacingX and cornerSpacingY (67) are exactly half of cornerWidth
		// and cornerHeight (134).
		dimensions[0].cornerSpacingX = 67.0f;
		dimensions[0].cornerSpacingY = 67.0f;
		dimensions[0].cornerWidth = 134.0f;
		dimensions[0].cornerHeight = 134.0f;
		// The border tile counts are given as floats and feed straight into the halfWidth product
		// further down.
		dimensions[0].borderHCount = 6.0f;
		dimensions[0].borderVCount = 3.0f;
		dimensions[0].borderHX = 310.0f;
		dimensions[0].borderVY = 310.0f;
		dimensions[0].borderVXoffset = 10.0f;
		dimensions[0].borderVXoffset2 = 30.0f;
		dimensions[0].borderHYoffset = 12.0f;
		dimensions[0].borderHYoffset2 = 32.0f;
		dimensions[0].backTextureIndex = 0;
		// Half of the drawn frame width is two corners plus the horizontal border tiles. Here that
		// is (134*2 + 310*6) / 2 = 1064.
		dimensions[0].halfWidth = ((dimensions[0].cornerWidth*2) + (dimensions[0].borderHX*dimensions[0].borderHCount)) / 2.0f;


		// dimensions[1] is the square frame, 1064 by 1064, with three border tiles on each axis.
		dimensions[1].width = 1064;
		dimensions[1].height = 1064;
		dimensions[1].cornerSpacingX = 67.0f;
		dimensions[1].cornerSpacingY = 67.0f;
		dimensions[1].cornerWidth = 134.0f;
		dimensions[1].cornerHeight = 134.0f;
		dimensions[1].borderHCount = 3.0f;
		dimensions[1].borderVCount = 3.0f;
		dimensions[1].borderHX = 310.0f;
		dimensions[1].borderVY = 310.0f;
		dimensions[1].borderVXoffset = 10.0f;
		dimensions[1].borderVXoffset2 = 30.0f;
		dimensions[1].borderHYoffset = 12.0f;
		dimensions[1].borderHYoffset2 = 32.0f;
		dimensions[1].backTextureIndex = 0;
		// With only 3 border tiles, (268 + 930) / 2 = 599.
		dimensions[1].halfWidth = ((dimensions[1].cornerWidth*2) + (dimensions[1].borderHX*dimensions[1].borderHCount)) / 2.0f;

		
		// dimensions[2] keeps the width and horizontal tiles of entry 0. It has only two vertical
		// tiles, so its height is 754 instead of 1064.
		dimensions[2].width = 1994;
		dimensions[2].height = 754;
		dimensions[2].cornerSpacingX = 67.0f;
		dimensions[2].cornerSpacingY = 67.0f;
		dimensions[2].cornerWidth = 134.0f;
		dimensions[2].cornerHeight = 134.0f;
		dimensions[2].borderHCount = 6.0f;
		dimensions[2].borderVCount = 2.0f;
		dimensions[2].borderHX = 310.0f;
		dimensions[2].borderVY = 310.0f;
		dimensions[2].borderVXoffset = 10.0f;
		dimensions[2].borderVXoffset2 = 30.0f;
		dimensions[2].borderHYoffset = 12.0f;
		dimensions[2].borderHYoffset2 = 32.0f;
		dimensions[2].backTextureIndex = 0;
		// (134*2 + 310*6) / 2 = (268 + 1860) / 2 = 1064, the same halfWidth as entry 0.
		dimensions[2].halfWidth = ((dimensions[2].cornerWidth*2) + (dimensions[2].borderHX*dimensions[2].borderHCount)) / 2.0f;

		
		// dimensions[3] has a single vertical border tile, and its halfWidth comes to 599, the
		// same as entry 1.
		dimensions[3].width = 1064;
		dimensions[3].height = 444;
		dimensions[3].cornerSpacingX = 67.0f;
		dimensions[3].cornerSpacingY = 67.0f;
		dimensions[3].cornerWidth = 134.0f;
		dimensions[3].cornerHeight = 134.0f;
		dimensions[3].borderHCount = 3.0f;
		dimensions[3].borderVCount = 1.0f;
		dimensions[3].borderHX = 310.0f;
		dimensions[3].borderVY = 310.0f;
		dimensions[3].borderVXoffset = 10.0f;
		dimensions[3].borderVXoffset2 = 30.0f;
		dimensions[3].borderHYoffset = 12.0f;
		dimensions[3].borderHYoffset2 = 32.0f;
		dimensions[3].backTextureIndex = 0;
		dimensions[3].halfWidth = ((dimensions[3].cornerWidth*2) + (dimensions[3].borderHX*dimensions[3].borderHCount)) / 2.0f;

		
		dimensions[4].width = 1994;
		dimensions[4].height = 1064;
		dimensions[4].cornerSpacingX = 67.0f;
		dimensions[4].cornerSpacingY = 67.0f;
		dimensions[4].cornerWidth = 134.0f;
		dimensions[4].cornerHeight = 134.0f;
		dimensions[4].borderHCount = 6.0f;
		dimensions[4].borderVCount = 3.0f;
		dimensions[4].borderHX = 310.0f;
		dimensions[4].borderVY = 310.0f;
		dimensions[4].borderVXoffset = 10.0f;
		dimensions[4].borderVXoffset2 = 30.0f;
		dimensions[4].borderHYoffset = 12.0f;
		dimensions[4].borderHYoffset2 = 32.0f;
		// dimensions[4] matches entry 0 in size and tile counts. It uses backTextureIndex 1
		// instead of 0 and leaves the spacer and back fields unset.
		dimensions[4].backTextureIndex = 1;
		dimensions[4].halfWidth = ((dimensions[4].cornerWidth*2) + (dimensions[4].borderHX*dimensions[4].borderHCount)) / 2.0f;

		
		// Message boxes are filled out of index order: 10 first, then 1 to 9, then 0, 11,
		// MESSAGE_BOX_HINT and 13 to 16.
		messageBoxes[10].dimensionsID = 0;
		messageBoxes[10].active = false;
		messageBoxes[10].modal = 1;
		messageBoxes[10].showButtonX = true;
		messageBoxes[10].width = 560;
		messageBoxes[10].height = 210;
		// For box 10, x and y equal xHoriz and yHoriz. Other boxes differ. Boxes 4 and 11 start
		// with x and y equal to their vertical pair, and boxes 1, 8 and 13 start with values that
		// match neither pair.
		messageBoxes[10].x = 771.0f;
		messageBoxes[10].y = 340.0f;
		messageBoxes[10].xHoriz = 771.0f;
		messageBoxes[10].yHoriz = 340.0f;
		messageBoxes[10].xVert = 80.0f;
		messageBoxes[10].yVert = 1180.0f;
		messageBoxes[10].buttonID = 14;
		messageBoxes[10].renderType = 0;
		// The renderScale values set in this method range from 0.3 (boxes 2, 14 and 16) to 0.75
		// (box 6).
		messageBoxes[10].renderScale = 0.52f;
		messageBoxes[10].boundToUser = true;
		messageBoxes[10].waitTimer = 0.0f;
		messageBoxes[10].playerMB = false;
		
		//level help message box
		messageBoxes[1].dimensionsID = 0;
		messageBoxes[1].active = false;
		messageBoxes[1].modal = 1;
		messageBoxes[1].showButtonX = true;
		messageBoxes[1].width = 500;
		messageBoxes[1].height = 520;
		messageBoxes[1].x = 1000.0f;
		messageBoxes[1].y = 180.0f;
		messageBoxes[1].xHoriz = 900.0f;
		messageBoxes[1].yHoriz = 50.0f;
		messageBoxes[1].xVert = 110.0f;
		messageBoxes[1].yVert = 805.0f;
		messageBoxes[1].buttonID = 15;
		// Boxes with renderType 1, here boxes 1 and 13, set spacingWidth to 500 and leave
		// renderScale unset. Every renderType 0 box sets renderScale instead.
		messageBoxes[1].renderType = 1;
		messageBoxes[1].boundToUser = true;
		messageBoxes[1].waitTimer = 0.0f;
		messageBoxes[1].playerMB = false;
		messageBoxes[1].spacingWidth = 500;
		
		// Box 2 and box 16 are given identical values.
		messageBoxes[2].dimensionsID = 0;
		messageBoxes[2].active = false;
		messageBoxes[2].modal = 1;
		messageBoxes[2].showButtonX = false;
		messageBoxes[2].width = 230;
		messageBoxes[2].height = 20;
		messageBoxes[2].x = 1060.0f;
		messageBoxes[2].y = 340.0f;
		messageBoxes[2].xHoriz = 1060.0f;
		messageBoxes[2].yHoriz = 340.0f;
		messageBoxes[2].xVert = 250.0f;
		messageBoxes[2].yVert = 530.0f;
		messageBoxes[2].buttonID = 42;
		// curButton and numButtons are set only on boxes 2, 6, 7, 14, 15 and 16. Box 6 has one
		// button and the others have two.
		messageBoxes[2].curButton = 0;
		messageBoxes[2].numButtons = 2;
		messageBoxes[2].renderType = 0;
		messageBoxes[2].renderScale = 0.3f;
		messageBoxes[2].boundToUser = true;
		messageBoxes[2].waitTimer = 0.0f;
		messageBoxes[2].playerMB = false;
		
		messageBoxes[3].dimensionsID = 0;
		messageBoxes[3].active = false;
		messageBoxes[3].modal = 1;
		messageBoxes[3].showButtonX = false;
		messageBoxes[3].width = 560;
		messageBoxes[3].height = 130;
		messageBoxes[3].x = 460.0f;
		messageBoxes[3].y = 250.0f;
		messageBoxes[3].xHoriz = 460.0f;
		messageBoxes[3].yHoriz = 250.0f;
		messageBoxes[3].xVert = 80.0f;
		messageBoxes[3].yVert = 550.0f;
		messageBoxes[3].buttonID = 42;
		messageBoxes[3].renderType = 0;
		messageBoxes[3].renderScale = 0.4f;
		messageBoxes[3].boundToUser = true;
		messageBoxes[3].waitTimer = 0.0f;
		messageBoxes[3].playerMB = false;
		
		messageBoxes[4].dimensionsID = 0;
		messageBoxes[4].active = false;
		messageBoxes[4].modal = 1;
		messageBoxes[4].showButtonX = false;
		messageBoxes[4].width = 560;
		messageBoxes[4].height = 210;
		// Box 4 starts at its vertical position, (280, 550), while its horizontal pair is (460,
		// 250).
		messageBoxes[4].x = 280.0f;
		messageBoxes[4].y = 550.0f;
		messageBoxes[4].xHoriz = 460.0f;
		messageBoxes[4].yHoriz = 250.0f;
		messageBoxes[4].xVert = 280.0f;
		messageBoxes[4].yVert = 550.0f;
		messageBoxes[4].buttonID = 42;
		messageBoxes[4].renderType = 0;
		messageBoxes[4].renderScale = 0.4f;
		messageBoxes[4].boundToUser = true;
		messageBoxes[4].waitTimer = 0.0f;
		messageBoxes[4].playerMB = false;

		//unlock level message box
		messageBoxes[5].dimensionsID = 0;
		messageBoxes[5].active = false;
		messageBoxes[5].modal = 1;
		messageBoxes[5].showButtonX = false;
		messageBoxes[5].width = 470;
		messageBoxes[5].height = 140;
		// 950 + 20 gives 970, which is used for both x and xHoriz.
		messageBoxes[5].x = 950.0f + 20.0f;
		messageBoxes[5].y = 280.0f;
		messageBoxes[5].xHoriz = 950.0f + 20.0f;
		messageBoxes[5].yHoriz = 280.0f;
		messageBoxes[5].xVert = 130.0f;
		messageBoxes[5].yVert = 470.0f;
		messageBoxes[5].buttonID = 42;
		messageBoxes[5].renderType = 0;
		messageBoxes[5].renderScale = 0.4f;
		messageBoxes[5].boundToUser = true;
		messageBoxes[5].waitTimer = 0.0f;
		messageBoxes[5].playerMB = false;
		
		// Box 6 is the only message box that uses dimensions[1], the square frame.
		messageBoxes[6].dimensionsID = 1;
		messageBoxes[6].active = false;
		messageBoxes[6].modal = 1;
		messageBoxes[6].showButtonX = true;
		messageBoxes[6].width = 507;
		messageBoxes[6].height = 543;
		messageBoxes[6].x = 170.0f;
		messageBoxes[6].y = 105.0f;
		// boardAspectAdjustment was set to 0 above, so this currently adds nothing to the
		// position.
		messageBoxes[6].xHoriz = 990.0f + boardAspectAdjustment * localToGlobal;
		messageBoxes[6].yHoriz = 155.0f;
		messageBoxes[6].xVert = 100.0f;
		messageBoxes[6].yVert = 995.0f + boardAspectAdjustment * localToGlobal;
		messageBoxes[6].buttonID = 42;
		messageBoxes[6].numButtons = 1;
		messageBoxes[6].curButton = 0;
		messageBoxes[6].renderType = 0;
		messageBoxes[6].renderScale = 0.75f;
		messageBoxes[6].boundToUser = true;
		messageBoxes[6].waitTimer = 0.0f;
		messageBoxes[6].playerMB = false;
		
		messageBoxes[7].dimensionsID = 0;
		messageBoxes[7].active = false;
		messageBoxes[7].modal = 1;
		messageBoxes[7].showButtonX = false;
		messageBoxes[7].width = 350;
		messageBoxes[7].height = 80;
		messageBoxes[7].x = 1030.0f;
		messageBoxes[7].y = 260.0f;
		messageBoxes[7].xHoriz = 1030.0f;
		messageBoxes[7].yHoriz = 260.0f;
		messageBoxes[7].xVert = 190.0f;
		messageBoxes[7].yVert = 450.0f;
		messageBoxes[7].buttonID = 42;
		messageBoxes[7].numButtons = 2;
		messageBoxes[7].curButton = 0;
		messageBoxes[7].renderType = 0;
		messageBoxes[7].renderScale = 0.35f;
		messageBoxes[7].boundToUser = true;
		// waitTimer is nonzero only for boxes 7, 14 and 15 (0.2) and for MESSAGE_BOX_HINT (0.25).
		// Every other box starts at 0.
		messageBoxes[7].waitTimer = 0.2f;
		messageBoxes[7].playerMB = false;
		
		messageBoxes[8].dimensionsID = 0;
		messageBoxes[8].active = false;
		messageBoxes[8].modal = 1;
		messageBoxes[8].showButtonX = false;
		messageBoxes[8].width = 370;
		messageBoxes[8].height = 110;
		messageBoxes[8].x = 1020.0f;
		messageBoxes[8].y = 300.0f;
		messageBoxes[8].xHoriz = 960.0f;
		messageBoxes[8].yHoriz = 330.0f;
		messageBoxes[8].xVert = 170.0f;
		messageBoxes[8].yVert = 495.0f;
		messageBoxes[8].buttonID = 42;
		messageBoxes[8].renderType = 0;
		messageBoxes[8].renderScale = 0.35f;
		// boundToUser is false for boxes 8, 9, 0 and MESSAGE_BOX_HINT, and true for every other
		// box.
		messageBoxes[8].boundToUser = false;
		messageBoxes[8].waitTimer = 0.0f;
		messageBoxes[8].playerMB = false;
		
		//thanks for playing message box
		messageBoxes[9].dimensionsID = 0;
		messageBoxes[9].active = false;
		messageBoxes[9].modal = 1;
		messageBoxes[9].showButtonX = true;
		messageBoxes[9].width = 550;
		messageBoxes[9].height = 70;
		messageBoxes[9].x = 870.0f;
		// 320 + 20 gives 340 for both y and yHoriz.
		messageBoxes[9].y = 320.0f + 20.0f;
		messageBoxes[9].xHoriz = 870.0f;
		messageBoxes[9].yHoriz = 320.0f+20.0f;
		messageBoxes[9].xVert = 80.0f;
		messageBoxes[9].yVert = 565.0f;
		// buttonID 5 is the button that Set_Button_Position later stretches across the whole
		// layout. Most other boxes use 42 instead.
		messageBoxes[9].buttonID = 5;
		messageBoxes[9].renderType = 0;
		messageBoxes[9].renderScale = 0.4f;
		messageBoxes[9].boundToUser = false;
		messageBoxes[9].waitTimer = 0.0f;
		messageBoxes[9].playerMB = false;
		
		
		//main menu help
		messageBoxes[0].dimensionsID = 2;
		messageBoxes[0].active = false;
		// modal is 0 only for boxes 0 and 11. Every other box is set to 1.
		messageBoxes[0].modal = 0;
		messageBoxes[0].showButtonX = false;
		messageBoxes[0].width = 600;
		// A height of 0 is set for both main-menu help boxes, 0 and 11.
		messageBoxes[0].height = 0;
		messageBoxes[0].x = 840.0f;
		messageBoxes[0].y = 140.0f;
		messageBoxes[0].xHoriz = 840.0f;
		messageBoxes[0].yHoriz = 140.0f;
		messageBoxes[0].xVert = 58.0f;
		messageBoxes[0].yVert = 332.0f;
		messageBoxes[0].buttonID = 42;
		messageBoxes[0].renderType = 0;
		messageBoxes[0].renderScale = 0.45f;
		messageBoxes[0].boundToUser = false;
		messageBoxes[0].waitTimer = 0.0f;
		messageBoxes[0].playerMB = false;
		
		// Box 11 shares dimensionsID 2 and modal 0 with box 0. Its starting x and y match its
		// vertical pair rather than its horizontal one.
		messageBoxes[11].dimensionsID = 2;
		messageBoxes[11].active = false;
		messageBoxes[11].modal = 0;
		messageBoxes[11].showButtonX = false;
		messageBoxes[11].width = 620;
		messageBoxes[11].height = 0;
		messageBoxes[11].x = 60.0f;
		messageBoxes[11].y = 545.0f;
		messageBoxes[11].xHoriz = 890.0f;
		messageBoxes[11].yHoriz = 310.0f;
		messageBoxes[11].xVert = 60.0f;
		messageBoxes[11].yVert = 545.0f;
		messageBoxes[11].buttonID = 42;
		messageBoxes[11].renderType = 0;
		messageBoxes[11].renderScale = 0.45f;
		messageBoxes[11].boundToUser = true;
		messageBoxes[11].waitTimer = 0.0f;
		messageBoxes[11].playerMB = false;

		// The hint box also uses dimensions[2]. Unlike boxes 0 and 11, it sets modal to 1 and
		// shows the X button.
		messageBoxes[MESSAGE_BOX_HINT].dimensionsID = 2;
		messageBoxes[MESSAGE_BOX_HINT].active = false;
		messageBoxes[MESSAGE_BOX_HINT].modal = 1;
		messageBoxes[MESSAGE_BOX_HINT].showButtonX = true;
		messageBoxes[MESSAGE_BOX_HINT].width = 660;
		messageBoxes[MESSAGE_BOX_HINT].height = 90;
		messageBoxes[MESSAGE_BOX_HINT].x = 810.0f;
		messageBoxes[MESSAGE_BOX_HINT].y = 310.0f;
		messageBoxes[MESSAGE_BOX_HINT].xHoriz = 810.0f;
		messageBoxes[MESSAGE_BOX_HINT].yHoriz = 310.0f;
		messageBoxes[MESSAGE_BOX_HINT].xVert = 30.0f;
		messageBoxes[MESSAGE_BOX_HINT].yVert = 545.0f;
		messageBoxes[MESSAGE_BOX_HINT].buttonID = 42;
		messageBoxes[MESSAGE_BOX_HINT].renderType = 0;
		messageBoxes[MESSAGE_BOX_HINT].renderScale = 0.5f;
		messageBoxes[MESSAGE_BOX_HINT].boundToUser = false;
		messageBoxes[MESSAGE_BOX_HINT].waitTimer = 0.25f;
		messageBoxes[MESSAGE_BOX_HINT].playerMB = false;
		
		// Box 13 repeats every value set for box 1.
		messageBoxes[13].dimensionsID = 0;
		messageBoxes[13].active = false;
		messageBoxes[13].modal = 1;
		messageBoxes[13].showButtonX = true;
		messageBoxes[13].width = 500;
		messageBoxes[13].height = 520;
		messageBoxes[13].x = 1000.0f;
		messageBoxes[13].y = 180.0f;
		messageBoxes[13].xHoriz = 900.0f;
		messageBoxes[13].yHoriz = 50.0f;
		messageBoxes[13].xVert = 110.0f;
		messageBoxes[13].yVert = 805.0f;
		messageBoxes[13].buttonID = 15;
		messageBoxes[13].renderType = 1;
		messageBoxes[13].boundToUser = true;
		messageBoxes[13].waitTimer = 0.0f;
		messageBoxes[13].playerMB = false;
		messageBoxes[13].spacingWidth = 500;
		
		// Box 14 uses 500 for y, yHoriz and yVert alike.
		messageBoxes[14].dimensionsID = 0;
		messageBoxes[14].active = false;
		messageBoxes[14].modal = 1;
		messageBoxes[14].showButtonX = true;
		messageBoxes[14].width = 500;
		messageBoxes[14].height = 520;
		messageBoxes[14].x = 1000.0f;
		messageBoxes[14].y = 500.0f;
		messageBoxes[14].xHoriz = 900.0f;
		messageBoxes[14].yHoriz = 500.0f;
		messageBoxes[14].xVert = 110.0f;
		messageBoxes[14].yVert = 500.0f;
		messageBoxes[14].buttonID = 42;
		messageBoxes[14].curButton = 0;
		messageBoxes[14].numButtons = 2;
		messageBoxes[14].renderType = 0;
		messageBoxes[14].renderScale = 0.3f;
		messageBoxes[14].boundToUser = true;
		messageBoxes[14].waitTimer = 0.2f;
		messageBoxes[14].playerMB = false;
		
		messageBoxes[15].dimensionsID = 0;
		messageBoxes[15].active = false;
		messageBoxes[15].modal = 1;
		messageBoxes[15].showButtonX = false;
		messageBoxes[15].width = 350;
		messageBoxes[15].height = 80;
		messageBoxes[15].x = 500.0f;
		messageBoxes[15].y = 260.0f;
		messageBoxes[15].xHoriz = 500.0f;
		messageBoxes[15].yHoriz = 260.0f;
		messageBoxes[15].xVert = 190.0f;
		messageBoxes[15].yVert = 450.0f;
		messageBoxes[15].buttonID = 42;
		messageBoxes[15].numButtons = 2;
		messageBoxes[15].curButton = 0;
		messageBoxes[15].renderType = 0;
		messageBoxes[15].renderScale = 0.5f;
		messageBoxes[15].boundToUser = true;
		messageBoxes[15].waitTimer = 0.2f;
		// Box 15 is the only message box with playerMB set to true.
		messageBoxes[15].playerMB = true;
		
		messageBoxes[16].dimensionsID = 0;
		messageBoxes[16].active = false;
		messageBoxes[16].modal = 1;
		messageBoxes[16].showButtonX = false;
		messageBoxes[16].width = 230;
		messageBoxes[16].height = 20;
		messageBoxes[16].x = 1060.0f;
		messageBoxes[16].y = 340.0f;
		messageBoxes[16].xHoriz = 1060.0f;
		messageBoxes[16].yHoriz = 340.0f;
		messageBoxes[16].xVert = 250.0f;
		messageBoxes[16].yVert = 530.0f;
		messageBoxes[16].buttonID = 42;
		messageBoxes[16].curButton = 0;
		messageBoxes[16].numButtons = 2;
		messageBoxes[16].renderType = 0;
		messageBoxes[16].renderScale = 0.3f;
		messageBoxes[16].boundToUser = true;
		messageBoxes[16].waitTimer = 0.0f;
		messageBoxes[16].playerMB = false;

	
		// This is a squared distance, one third of a button width, squared. It lets swipe checks
		// skip a square root. For example, a width of 300 gives 100 squared, or 10000.
		mapButtonSwipeDistance = (mapButtonWidth * (1.0f/3.0f)) * (mapButtonWidth * (1.0f/3.0f));


		// Level ranges must stay contiguous and match numLevels: 0 to 9, 10 to 24, 25 to 39, and
		// then a last map of 15 levels that ends at 54.
		gameMaps[0].numLevels = 10;
		gameMaps[0].firstLevel = 0;
		gameMaps[0].lastLevel = 9;
		// purchased is set true for all four maps.
		gameMaps[0].purchased = true;
		
		gameMaps[1].numLevels = 15;
		gameMaps[1].firstLevel = 10;
		gameMaps[1].lastLevel = 24;
		gameMaps[1].purchased = true;
		
		gameMaps[2].numLevels = 15;
		gameMaps[2].firstLevel = 25;
		gameMaps[2].lastLevel = 39;
		gameMaps[2].purchased = true;
		
		gameMaps[3].numLevels = 15;
		// With numLevels 15 and lastLevel 54, this first level must work out to 40 to keep the
		// ranges contiguous.
		gameMaps[3].firstLevel = 40;
		gameMaps[3].lastLevel = 54;
		gameMaps[3].purchased = true;
		
		// The horizontal and vertical positions are identical for every map button. Map y runs
		// more negative for each later map, down to -5728.
		Set_Map_Button_Position(0,0,769,1526, 769,1526, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,1,648,1236, 648,1236, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,2,465,1021, 465,1021, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,3,701,900, 701,900, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,4,1017,753, 1017,753, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,5,755,673, 755,673, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,6,471,615, 471,615, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,7,575,364, 575,364, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(0,8,824,181, 824,181, mapButtonWidth, mapButtonWidth);
		// The last button of map 0 sits at y 1, just above the first button of map 1 at y -187.
		Set_Map_Button_Position(0,9,1057,1, 1057,1, mapButtonWidth, mapButtonWidth);
		
		Set_Map_Button_Position(1,0,804,-187, 804,-187, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,1,572,-344, 572,-344, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,2,646,-520, 646,-520, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,3,839,-618, 839,-618, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,4,1051,-689, 1051,-689, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,5,1121,-862, 1121,-862, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,6,919,-912, 919,-912, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,7,656,-948, 656,-948, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,8,460,-1059, 460,-1059, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,9,545,-1240, 545,-1240, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,10,834,-1298, 834,-1298, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,11,1151,-1326, 1151,-1326, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,12,1315,-1513, 1315,-1513, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,13,1069,-1677, 1069,-1677, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(1,14,958,-1890, 958,-1890, mapButtonWidth, mapButtonWidth);
		
		// Map 2 starts at y -2120, below the last button of map 1 at -1890.
		Set_Map_Button_Position(2,0,1046,-2120, 1046,-2120, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,1,1202,-2331, 1202,-2331, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,2,1309,-2528, 1309,-2528, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,3,1319,-2754, 1319,-2754, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,4,1102,-2802, 1102,-2802, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,5,815,-2775, 815,-2775, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,6,542,-2748, 542,-2748, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,7,261,-2863, 261,-2863, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,8,369,-3036, 369,-3036, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,9,693,-3110, 693,-3110, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,10,987,-3120, 987,-3120, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,11,1284,-3155, 1284,-3155, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,12,1412,-3432, 1412,-3432, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,13,1078,-3578, 1078,-3578, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(2,14,937,-3799, 937,-3799, mapButtonWidth, mapButtonWidth);
		
		// Map 3 starts at y -4041, below the last button of map 2 at -3799.
		Set_Map_Button_Position(3,0,1046,-4041, 1046,-4041, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,1,1150,-4287, 1150,-4287, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,2,620,-4431, 620,-4431, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,3,883,-4525, 883,-4525, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,4,1137,-4578, 1137,-4578, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,5,1415,-4777, 1415,-4777, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,6,1107,-4852, 1107,-4852, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,7,855,-4776, 855,-4776, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,8,501,-4725, 501,-4725, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,9,355,-4913, 355,-4913, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,10,314,-5267, 314,-5267, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,11,964,-5312, 964,-5312, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,12,1321,-5322, 1321,-5322, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,13,1271,-5563, 1271,-5563, mapButtonWidth, mapButtonWidth);
		Set_Map_Button_Position(3,14,938,-5728, 938,-5728, mapButtonWidth, mapButtonWidth);
		
		// Each sounds entry groups numSounds clip indices with a priority, a category, a repeat
		// time and a random factor. The category values used here are 1, 2, 4 and 8, each a single
		// bit.
		sounds[0].priority = 0;
		sounds[0].category = 1;
		sounds[0].numSounds = 1;
		sounds[0].repeatTime = 0.025f;
		sounds[0].randomFactor = 0.0f;
		// The name array is sized from numSounds, so every index written below must stay under
		// that count. The same holds for each sound entry.
		sounds[0].soundName = new byte[sounds[0].numSounds];
		// Get_Sound_Index is called with a clip name, and its result is stored in the byte array.
		sounds[0].soundName[0] = Get_Sound_Index("CrateBreak");
		
		sounds[1].priority = 0;
		sounds[1].category = 2;
		sounds[1].numSounds = 5;
		sounds[1].repeatTime = 0.025f;
		sounds[1].randomFactor = 0.0f;
		sounds[1].soundName = new byte[sounds[1].numSounds];
		// sounds[1] stores five variants, indices 0 to 4, which fills the array sized from
		// numSounds 5 exactly.
		sounds[1].soundName[0] = Get_Sound_Index("BoxStop1");
		sounds[1].soundName[1] = Get_Sound_Index("BoxStop2");
		sounds[1].soundName[2] = Get_Sound_Index("BoxStop3");
		sounds[1].soundName[3] = Get_Sound_Index("BoxStop4");
		sounds[1].soundName[4] = Get_Sound_Index("BoxStop5");
		
		sounds[2].priority = 1;
		sounds[2].category = 4;
		sounds[2].numSounds = 2;
		sounds[2].repeatTime = 0.025f;
		// sounds[2] is the only entry with a nonzero randomFactor, 0.4. Every other entry uses 0.
		sounds[2].randomFactor = 0.4f;
		sounds[2].soundName = new byte[sounds[2].numSounds];
		sounds[2].soundName[0] = Get_Sound_Index("PowerUp1V1");
		sounds[2].soundName[1] = Get_Sound_Index("PowerUp1V2");
		
		sounds[3].priority = 1;
		sounds[3].category = 8;
		sounds[3].numSounds = 2;
		sounds[3].repeatTime = 0.35f;
		sounds[3].randomFactor = 0.0f;
		sounds[3].soundName = new byte[sounds[3].numSounds];
		sounds[3].soundName[0] = Get_Sound_Index("PowerUp2V1");
		sounds[3].soundName[1] = Get_Sound_Index("PowerUp2V2");
		
		sounds[4].priority = 1;
		sounds[4].category = 8;
		sounds[4].numSounds = 1;
		// ButtonPress has a repeatTime of 0.0004. Every other nonzero repeatTime in this method
		// lies between 0.025 and 2.5.
		sounds[4].repeatTime = 0.0004f;
		sounds[4].randomFactor = 0.0f;
		sounds[4].soundName = new byte[sounds[4].numSounds];
		sounds[4].soundName[0] = Get_Sound_Index("ButtonPress");
		
		sounds[5].priority = 1;
		sounds[5].category = 8;
		sounds[5].numSounds = 1;
		sounds[5].repeatTime = 0.35f;
		sounds[5].randomFactor = 0.0f;
		sounds[5].soundName = new byte[sounds[5].numSounds];
		sounds[5].soundName[0] = Get_Sound_Index("Swipe");
		
		sounds[6].priority = 1;
		sounds[6].category = 8;
		sounds[6].numSounds = 1;
		sounds[6].repeatTime = 0.35f;
		sounds[6].randomFactor = 0.0f;
		sounds[6].soundName = new byte[sounds[6].numSounds];
		sounds[6].soundName[0] = Get_Sound_Index("PaintBrush");
		
		sounds[7].priority = 0;
		sounds[7].category = 1;
		// Twenty-five names, which matches numToys, set to 25 further down.
		sounds[7].numSounds = 25;
		sounds[7].repeatTime = 1.5f;
		sounds[7].randomFactor = 0.0f;
		sounds[7].soundName = new byte[sounds[7].numSounds];
		// The toy sound order here must match toys[i].soundIndex, which runs from 0 to 24.
		sounds[7].soundName[0] = Get_Sound_Index("Toy_RaceCar");
		sounds[7].soundName[1] = Get_Sound_Index("Toy_TeddyBear");
		sounds[7].soundName[2] = Get_Sound_Index("Toy_Airplane");
		sounds[7].soundName[3] = Get_Sound_Index("Toy_Boat");
		sounds[7].soundName[4] = Get_Sound_Index("Toy_Caboose");
		sounds[7].soundName[5] = Get_Sound_Index("Toy_Dinosaur");
		sounds[7].soundName[6] = Get_Sound_Index("Toy_Doll");
		sounds[7].soundName[7] = Get_Sound_Index("Toy_Drum");
		sounds[7].soundName[8] = Get_Sound_Index("Toy_DumpTruck");
		sounds[7].soundName[9] = Get_Sound_Index("Toy_Kite");
		sounds[7].soundName[10] = Get_Sound_Index("Toy_FireTruck");
		sounds[7].soundName[11] = Get_Sound_Index("Toy_Helicopter");
		sounds[7].soundName[12] = Get_Sound_Index("Toy_JackInTheBox");
		sounds[7].soundName[13] = Get_Sound_Index("Toy_Locomotive");
		sounds[7].soundName[14] = Get_Sound_Index("Toy_PirateShip");
		sounds[7].soundName[15] = Get_Sound_Index("Toy_RingToss");
		sounds[7].soundName[16] = Get_Sound_Index("Toy_Robot");
		sounds[7].soundName[17] = Get_Sound_Index("Toy_RocketShip");
		sounds[7].soundName[18] = Get_Sound_Index("Toy_SpaceShip");
		sounds[7].soundName[19] = Get_Sound_Index("Toy_Tank");
		sounds[7].soundName[20] = Get_Sound_Index("Toy_Top");
		sounds[7].soundName[21] = Get_Sound_Index("Toy_TrainCar");
		sounds[7].soundName[22] = Get_Sound_Index("Toy_Tricycle");
		sounds[7].soundName[23] = Get_Sound_Index("Toy_Wrecker");
		sounds[7].soundName[24] = Get_Sound_Index("Toy_Xylophone");
		
		sounds[8].priority = 0;
		sounds[8].category = 1;
		sounds[8].numSounds = 1;
		sounds[8].repeatTime = 0.4f;
		sounds[8].randomFactor = 0.0f;
		sounds[8].soundName = new byte[sounds[8].numSounds];
		sounds[8].soundName[0] = Get_Sound_Index("Options_SlideOut");
		
		sounds[9].priority = 0;
		sounds[9].category = 1;
		sounds[9].numSounds = 1;
		sounds[9].repeatTime = 0.3f;
		sounds[9].randomFactor = 0.0f;
		sounds[9].soundName = new byte[sounds[9].numSounds];
		sounds[9].soundName[0] = Get_Sound_Index("Tool_Crane");

		sounds[10].priority = 0;
		sounds[10].category = 1;
		sounds[10].numSounds = 1;
		sounds[10].repeatTime = 0.2f;
		sounds[10].randomFactor = 0.0f;
		sounds[10].soundName = new byte[sounds[10].numSounds];
		sounds[10].soundName[0] = Get_Sound_Index("Toy_Dropped");
		
		sounds[11].priority = 0;
		sounds[11].category = 1;
		sounds[11].numSounds = 5;
		sounds[11].repeatTime = 2.0f;
		sounds[11].randomFactor = 0.0f;
		sounds[11].soundName = new byte[sounds[11].numSounds];
		sounds[11].soundName[0] = Get_Sound_Index("Particle1");
		sounds[11].soundName[1] = Get_Sound_Index("Particle2");
		sounds[11].soundName[2] = Get_Sound_Index("Particle3");
		sounds[11].soundName[3] = Get_Sound_Index("ParticleFire");
		sounds[11].soundName[4] = Get_Sound_Index("ParticleIce");
		
		sounds[12].priority = 0;
		sounds[12].category = 1;
		sounds[12].numSounds = 1;
		sounds[12].repeatTime = 2.0f;
		sounds[12].randomFactor = 0.0f;
		sounds[12].soundName = new byte[sounds[12].numSounds];
		sounds[12].soundName[0] = Get_Sound_Index("Toylicious");
		
		sounds[13].priority = 0;
		sounds[13].category = 1;
		sounds[13].numSounds = 7;
		sounds[13].repeatTime = 2.0f;
		sounds[13].randomFactor = 0.0f;
		sounds[13].soundName = new byte[sounds[13].numSounds];
		sounds[13].soundName[0] = Get_Sound_Index("Blazing2");
		sounds[13].soundName[1] = Get_Sound_Index("Booyah2");
		sounds[13].soundName[2] = Get_Sound_Index("Cosmic2");
		sounds[13].soundName[3] = Get_Sound_Index("Dynamite");
		sounds[13].soundName[4] = Get_Sound_Index("Electric2");
		sounds[13].soundName[5] = Get_Sound_Index("Impressive2");
		sounds[13].soundName[6] = Get_Sound_Index("Supernova");
		
		sounds[14].priority = 0;
		sounds[14].category = 1;
		sounds[14].numSounds = 1;
		sounds[14].repeatTime = 0.5f;
		sounds[14].randomFactor = 0.0f;
		sounds[14].soundName = new byte[sounds[14].numSounds];
		sounds[14].soundName[0] = Get_Sound_Index("BoardShake");
		
		sounds[15].priority = 0;
		sounds[15].category = 1;
		sounds[15].numSounds = 1;
		sounds[15].repeatTime = 2.5f;
		sounds[15].randomFactor = 0.0f;
		sounds[15].soundName = new byte[sounds[15].numSounds];
		sounds[15].soundName[0] = Get_Sound_Index("Toy_Boxed");
		
		sounds[16].priority = 0;
		sounds[16].category = 1;
		sounds[16].numSounds = 1;
		// repeatTime is 0 only for sounds 16 and 20.
		sounds[16].repeatTime = 0.0f;
		sounds[16].randomFactor = 0.0f;
		sounds[16].soundName = new byte[sounds[16].numSounds];
		sounds[16].soundName[0] = Get_Sound_Index("Conveyor");

		sounds[17].priority = 0;
		sounds[17].category = 1;
		sounds[17].numSounds = 4;
		sounds[17].repeatTime = 2.0f;
		sounds[17].randomFactor = 0.0f;
		sounds[17].soundName = new byte[sounds[17].numSounds];
		sounds[17].soundName[0] = Get_Sound_Index("LineBreak");
		sounds[17].soundName[1] = Get_Sound_Index("TapeBreak");
		sounds[17].soundName[2] = Get_Sound_Index("BarricadeBreak");
		sounds[17].soundName[3] = Get_Sound_Index("PalletBreak");
		
		sounds[18].priority = 0;
		sounds[18].category = 1;
		sounds[18].numSounds = 4;
		sounds[18].repeatTime = 0.1f;
		sounds[18].randomFactor = 0.0f;
		sounds[18].soundName = new byte[sounds[18].numSounds];
		sounds[18].soundName[0] = Get_Sound_Index("Message_Box_Close");
		sounds[18].soundName[1] = Get_Sound_Index("PowerUp");
		sounds[18].soundName[2] = Get_Sound_Index("MenuClick");
		sounds[18].soundName[3] = Get_Sound_Index("PlayerSelect");
		
		sounds[19].priority = 0;
		sounds[19].category = 1;
		sounds[19].numSounds = 1;
		sounds[19].repeatTime = 0.45f;
		sounds[19].randomFactor = 0.0f;
		sounds[19].soundName = new byte[sounds[19].numSounds];
		sounds[19].soundName[0] = Get_Sound_Index("Error");
		
		sounds[20].priority = 0;
		sounds[20].category = 1;
		sounds[20].numSounds = 2;
		sounds[20].repeatTime = 0.0f;
		sounds[20].randomFactor = 0.0f;
		sounds[20].soundName = new byte[sounds[20].numSounds];
		sounds[20].soundName[0] = Get_Sound_Index("MapNav1");
		sounds[20].soundName[1] = Get_Sound_Index("MapNav2");
		
		// optionsTrayButtons lists button IDs 0 to 4. These are the same IDs that are positioned
		// first with Set_Button_Position below.
		optionsTrayButtons[0] = 0;
		optionsTrayButtons[1] = 1;
		optionsTrayButtons[2] = 2;
		optionsTrayButtons[3] = 3;
		optionsTrayButtons[4] = 4;
		
		gamePlayButtons[0] = 0;
		// gamePlayButtons pairs button 0 with the three tool buttons 30, 31 and 32.
		gamePlayButtons[1] = 30;
		gamePlayButtons[2] = 31;
		gamePlayButtons[3] = 32;
		
		// helpScreenButtons lists buttons 6 to 9, which get the same coordinates in both layouts
		// below.
		helpScreenButtons[0] = 6;
		helpScreenButtons[1] = 7;
		helpScreenButtons[2] = 8;
		helpScreenButtons[3] = 9;
		
		mainMenuButtons[0] = 10;
		mainMenuButtons[1] = 11;
		// BUTTON_0_ABOUT sits between 11 and 13 in this list. It is later placed at (1420, 640),
		// beside button 10 at (950, 640) and above button 13 at (1420, 780).
		mainMenuButtons[2] = BUTTON_0_ABOUT;
		mainMenuButtons[3] = 13;

		exitGameButtons[0] = 16;
		exitGameButtons[1] = 17;

		mainMenuOptionsButtons[0] = 18;
		mainMenuOptionsButtons[1] = 19;
		mainMenuOptionsButtons[2] = 35;
		mainMenuOptionsButtons[3] = 36;
		
		gamePurchaseMovesButtons[0] = 25;
		gamePurchaseMovesButtons[1] = 26;

		gameRetryButtons[0] = 27;
		gameRetryButtons[1] = 28;
		
		// mapScreenButtons starts with button 34 and then lists buttons 21 to 24.
		mapScreenButtons[0] = 34;
		mapScreenButtons[1] = 21;
		mapScreenButtons[2] = 22;
		mapScreenButtons[3] = 23;
		mapScreenButtons[4] = 24;

		// The positions are given as horizontal x and y, then vertical x and y, then width and
		// height.
		Set_Button_Position(0, 190,120,865,1500, 225,124);
		
		// In the horizontal layout, buttons 1 to 4 form a column at x 687, with y stepping by
		// about 120 (247.5, 366, 486, 606). In the vertical layout they form a row at y 1390, with
		// x stepping by 160 (250, 410, 570, 730).
		Set_Button_Position(1, 687,247.5f,250,1390,125,125);
		Set_Button_Position(2, 687,366,410,1390,125,125);
		Set_Button_Position(3, 687,486,570,1390,125,125);
		Set_Button_Position(4, 687,606,730,1390,125,125);

		// Button 5 spans from -2000 to 2000 on both axes, so it covers the whole 1920 by 1080
		// layout.
		Set_Button_Position(5, -2000,-2000,-2000,-2000, 4000,4000);

		// Buttons 6 to 9 use the same coordinates for both layouts, and button 9 is by far the
		// largest of them at 885 by 885.
		Set_Button_Position(6, 735,-20,735,-20, 135,135);
		Set_Button_Position(7, 590,605,590,605, 208,210);
		Set_Button_Position(8, 590,655,590,655, 208,110);
		Set_Button_Position(9, -15,-20,-15,-20, 885,885);
		
		// Buttons 10, 11, BUTTON_0_ABOUT and 13 form a two-by-two grid of 450 by 135 buttons. The
		// columns are at x 950 and 1420, and the rows at y 640 and 780.
		Set_Button_Position(10, 950,640,950,640, 450,135);
		Set_Button_Position(11, 950,780,950,780, 450,135);
		
		Set_Button_Position(BUTTON_0_ABOUT, 1420,640,1420,640, 450,135);
		Set_Button_Position(13, 1420,780,1420,780, 450,135);
		
		// Buttons 14 and 15 are the buttonIDs given to box 10 and to boxes 1 and 13.
		Set_Button_Position(14, 810,-15,810,-15, 120,120);
		Set_Button_Position(15, 750,-15,750,-15, 120,120);
		
		// Buttons 16 and 17, the exitGameButtons, sit side by side 210 apart at y 170.
		Set_Button_Position(16,120,170,120,170, 170,110);
		Set_Button_Position(17,330,170,330,170, 170,110);

		// Buttons 18 and 19 have a small shift of (4, 7) between their horizontal and vertical
		// positions. The other buttons either keep identical coordinates or move by much more.
		Set_Button_Position(18, 561,354, 565,361, 205,90);
		Set_Button_Position(19, 561,444, 565,451, 205,90);
		Set_Button_Position(20, 561,577, 561,577, 154,87);
		
		// Buttons 35 and 36, the last two mainMenuOptionsButtons, are stacked 146 apart at x 67.
		Set_Button_Position(35, 67,85, 67,85, 117,99);
		Set_Button_Position(36, 67,231, 67,231, 117,99);

		// Buttons 21 to 24 are the map-screen entries after button 34. They form two rows, at y
		// 363 and y 245.
		Set_Button_Position(21, 133,363, 133,363, 270,110);
		Set_Button_Position(22, 598,363, 598,363, 186,110);
		Set_Button_Position(23, 120,245, 120,245, 255,110);
		Set_Button_Position(24, 520,245, 520,245, 256,110);
		// Buttons 25 and 26 are the gamePurchaseMovesButtons, and buttons 27 and 28 the
		// gameRetryButtons.
		Set_Button_Position(25, 95,260, 95,260, 260,100);
		Set_Button_Position(26, 480,260, 480,260, 260,100);
		Set_Button_Position(27, 110,205, 110,205, 170,100);
		Set_Button_Position(28, 440,205, 440,205, 170,100);
		
		Set_Button_Position(29,265,255,265,255, 175,110);
		// Tool buttons 30 to 32 use very different vertical positions, so their two layouts
		// differ.
		Set_Button_Position(30,250,400, 220,1705, 110,100);
		Set_Button_Position(31,380,400, 340,1705, 110,100);
		Set_Button_Position(32,510,400, 470,1705, 110,100);
		
		// Button 34, the first map-screen button, moves from y 830 in the horizontal layout to y
		// 1675 in the vertical one.
		Set_Button_Position(34,40,830, 40,1675, 200,200);
		
		Set_Button_Position(37,550,-20, 550,-20, 490,385);
		// Button 33 is placed at the origin in both layouts.
		Set_Button_Position(33,0,0, 0,0, 110,100);
		// Button 38 and BUTTON_PURCHASE_GAME_YES share the position (110, 205), and buttons 39 and
		// 41 share (385, 205). All four are 490 by 385.
		Set_Button_Position(38,110,205, 110,205, 490,385);
		Set_Button_Position(39,385,205, 385,205, 490,385);
		Set_Button_Position(BUTTON_PURCHASE_GAME_YES,110,205, 110,205, 490,385);
		Set_Button_Position(41,385,205, 385,205, 490,385);

		// This call and the identical one after the settings load both leave the same group of
		// buttons disabled. The second call runs after Load_User_Settings and the board setup.
		Set_Button_Status(0, 41, false);

		// The main-menu group is enabled after the first Set_Button_Status call. The second
		// identical call runs later, before Switch_To_Main_Menu closes out start-up.
		Set_Button_Group_Status(BUTTON_GROUP_MAIN_MENU,true);

		// The two sliders differ only in their second and fourth values, each 145 larger for
		// slider 1 (254 to 399, and 72 to 217).
		Set_Slider_Variables(0, 363,254, 213,72, 529,122, 33, 1);
		Set_Slider_Variables(1, 363,399, 213,217, 529,122, 33, 1);
		
		//init animation instances
		Reset_Animation_Instances();
		
		//init animation lookups
		animations[0].type = 0;
		// Every numFrames set here, from 6 to 8, fits within the eight textureIDs slots allocated
		// at the top of Start.
		animations[0].numFrames = 7;
		animations[0].baseLength = 0.5f;
		animations[0].randomLength = 0.1f;
		animations[0].offsetX = 16;
		animations[0].offsetY = 23;
		
		animations[1].type = 1;
		animations[1].numFrames = 6;
		animations[1].baseLength = 0.25f;
		animations[1].randomLength = 0.0f;
		// Animation 1 is the only entry of type 1. It takes offsetX from ITEM_SPACING_HALF and is
		// the only one that sets originX.
		animations[1].offsetX = ITEM_SPACING_HALF;
		animations[1].offsetY = 52;
		animations[1].originX = 0.0f;
		
		animations[2].type = 0;
		animations[2].numFrames = 8;
		animations[2].baseLength = 0.5f;
		animations[2].randomLength = 0.1f;
		animations[2].offsetX = 16;
		animations[2].offsetY = 23;
		
		animations[3].type = 0;
		animations[3].numFrames = 8;
		animations[3].baseLength = 0.5f;
		animations[3].randomLength = 0.1f;
		animations[3].offsetX = 16;
		animations[3].offsetY = 23;
		
		// Animation 4 has no random length and a zero offset on both axes.
		animations[4].type = 0;
		animations[4].numFrames = 7;
		animations[4].baseLength = 0.5f;
		animations[4].randomLength = 0.0f;
		animations[4].offsetX = 0;
		animations[4].offsetY = 0;
		
		// boxBreakAnimations points at animations 0, 2 and 3. These are the three type 0 entries
		// with offset (16, 23), base length 0.5 and random length 0.1.
		boxBreakAnimations[0] = 0;
		boxBreakAnimations[1] = 2;
		boxBreakAnimations[2] = 3;
		
		
		// numToys bounds the mask loop below, so toys 0 to 24 must all have numPieces set before
		// that loop runs.
		numToys = 25;
		toys[0].numPieces = 3;
		toys[0].currentToy = 0;
		toys[0].currentPiece = 0;
		toys[0].numToysPerLevel = 1;
		// These literal masks are overwritten by the loop after the toy table. Only numPieces
		// decides the final mask.
		toys[0].completeMask = 0x07;
		// Toys 0, 1 and 3 carry 3200, 4500 and 2100 points. Every other toy carries 150.
		toys[0].points = 3200;
		// Every toy sets soundCreate to 7, the index of the 25-name sound group, and each toy's
		// soundIndex equals its own toy index.
		toys[0].soundCreate = 7;
		toys[0].soundIndex = 0;
		
		toys[1].numPieces = 4;
		toys[1].currentToy = 0;
		toys[1].currentPiece = 0;
		toys[1].numToysPerLevel = 1;
		toys[1].completeMask = 0x0F;
		toys[1].points = 4500;
		toys[1].soundCreate = 7;
		toys[1].soundIndex = 1;
		
		toys[2].numPieces = 3;
		toys[2].currentToy = 0;
		toys[2].currentPiece = 0;
		toys[2].numToysPerLevel = 1;
		toys[2].completeMask = 0x07;
		toys[2].points = 150;
		toys[2].soundCreate = 7;
		toys[2].soundIndex = 2;

		toys[3].numPieces = 2;
		toys[3].currentToy = 0;
		toys[3].currentPiece = 0;
		toys[3].numToysPerLevel = 1;
		toys[3].completeMask = 0x03;
		toys[3].points = 2100;
		toys[3].soundCreate = 7;
		toys[3].soundIndex = 3;

		toys[4].numPieces = 3;
		toys[4].currentToy = 0;
		toys[4].currentPiece = 0;
		toys[4].numToysPerLevel = 1;
		toys[4].completeMask = 0x07;
		toys[4].points = 150;
		toys[4].soundCreate = 7;
		toys[4].soundIndex = 4;
		
		toys[5].numPieces = 2;
		toys[5].currentToy = 0;
		toys[5].currentPiece = 0;
		toys[5].numToysPerLevel = 1;
		toys[5].completeMask = 0x03;
		toys[5].points = 150;
		toys[5].soundCreate = 7;
		toys[5].soundIndex = 5;
		
		toys[6].numPieces = 3;
		toys[6].currentToy = 0;
		toys[6].currentPiece = 0;
		toys[6].numToysPerLevel = 1;
		toys[6].completeMask = 0x07;
		toys[6].points = 150;
		toys[6].soundCreate = 7;
		toys[6].soundIndex = 6;

		toys[7].numPieces = 2;
		toys[7].currentToy = 0;
		toys[7].currentPiece = 0;
		toys[7].numToysPerLevel = 1;
		toys[7].completeMask = 0x03;
		toys[7].points = 150;
		toys[7].soundCreate = 7;
		toys[7].soundIndex = 7;
		
		toys[8].numPieces = 3;
		toys[8].currentToy = 0;
		toys[8].currentPiece = 0;
		toys[8].numToysPerLevel = 1;
		toys[8].completeMask = 0x07;
		toys[8].points = 150;
		toys[8].soundCreate = 7;
		toys[8].soundIndex = 8;

		toys[9].numPieces = 2;
		toys[9].currentToy = 0;
		toys[9].currentPiece = 0;
		toys[9].numToysPerLevel = 1;
		toys[9].completeMask = 0x03;
		toys[9].points = 150;
		toys[9].soundCreate = 7;
		toys[9].soundIndex = 9;
		
		toys[10].numPieces = 2;
		toys[10].currentToy = 0;
		toys[10].currentPiece = 0;
		toys[10].numToysPerLevel = 1;
		toys[10].completeMask = 0x03;
		toys[10].points = 150;
		toys[10].soundCreate = 7;
		toys[10].soundIndex = 10;
		
		toys[11].numPieces = 3;
		toys[11].currentToy = 0;
		toys[11].currentPiece = 0;
		toys[11].numToysPerLevel = 1;
		toys[11].completeMask = 0x07;
		toys[11].points = 150;
		toys[11].soundCreate = 7;
		toys[11].soundIndex = 11;

		toys[12].numPieces = 3;
		toys[12].currentToy = 0;
		toys[12].currentPiece = 0;
		toys[12].numToysPerLevel = 1;
		toys[12].completeMask = 0x07;
		toys[12].points = 150;
		toys[12].soundCreate = 7;
		toys[12].soundIndex = 12;
		
		toys[13].numPieces = 4;
		toys[13].currentToy = 0;
		toys[13].currentPiece = 0;
		toys[13].numToysPerLevel = 1;
		toys[13].completeMask = 0x0F;
		toys[13].points = 150;
		toys[13].soundCreate = 7;
		toys[13].soundIndex = 13;

		toys[14].numPieces = 2;
		toys[14].currentToy = 0;
		toys[14].currentPiece = 0;
		toys[14].numToysPerLevel = 1;
		toys[14].completeMask = 0x03;
		toys[14].points = 150;
		toys[14].soundCreate = 7;
		toys[14].soundIndex = 14;

		toys[15].numPieces = 2;
		toys[15].currentToy = 0;
		toys[15].currentPiece = 0;
		toys[15].numToysPerLevel = 1;
		toys[15].completeMask = 0x03;
		toys[15].points = 150;
		toys[15].soundCreate = 7;
		toys[15].soundIndex = 15;

		toys[16].numPieces = 4;
		toys[16].currentToy = 0;
		toys[16].currentPiece = 0;
		toys[16].numToysPerLevel = 1;
		toys[16].completeMask = 0x0F;
		toys[16].points = 150;
		toys[16].soundCreate = 7;
		toys[16].soundIndex = 16;
		
		toys[17].numPieces = 3;
		toys[17].currentToy = 0;
		toys[17].currentPiece = 0;
		toys[17].numToysPerLevel = 1;
		toys[17].completeMask = 0x07;
		toys[17].points = 150;
		toys[17].soundCreate = 7;
		toys[17].soundIndex = 17;

		toys[18].numPieces = 2;
		toys[18].currentToy = 0;
		toys[18].currentPiece = 0;
		toys[18].numToysPerLevel = 1;
		toys[18].completeMask = 0x03;
		toys[18].points = 150;
		toys[18].soundCreate = 7;
		toys[18].soundIndex = 18;
		
		toys[19].numPieces = 3;
		toys[19].currentToy = 0;
		toys[19].currentPiece = 0;
		toys[19].numToysPerLevel = 1;
		toys[19].completeMask = 0x07;
		toys[19].points = 150;
		toys[19].soundCreate = 7;
		toys[19].soundIndex = 19;

		toys[20].numPieces = 3;
		toys[20].currentToy = 0;
		toys[20].currentPiece = 0;
		toys[20].numToysPerLevel = 1;
		toys[20].completeMask = 0x07;
		toys[20].points = 150;
		toys[20].soundCreate = 7;
		toys[20].soundIndex = 20;
		
		toys[21].numPieces = 3;
		toys[21].currentToy = 0;
		toys[21].currentPiece = 0;
		toys[21].numToysPerLevel = 1;
		toys[21].completeMask = 0x07;
		toys[21].points = 150;
		toys[21].soundCreate = 7;
		toys[21].soundIndex = 21;

		toys[22].numPieces = 3;
		toys[22].currentToy = 0;
		toys[22].currentPiece = 0;
		toys[22].numToysPerLevel = 1;
		toys[22].completeMask = 0x07;
		toys[22].points = 150;
		toys[22].soundCreate = 7;
		toys[22].soundIndex = 22;
		
		toys[23].numPieces = 2;
		toys[23].currentToy = 0;
		toys[23].currentPiece = 0;
		toys[23].numToysPerLevel = 1;
		toys[23].completeMask = 0x03;
		toys[23].points = 150;
		toys[23].soundCreate = 7;
		toys[23].soundIndex = 23;
		
		toys[24].numPieces = 4;
		toys[24].currentToy = 0;
		toys[24].currentPiece = 0;
		toys[24].numToysPerLevel = 1;
		toys[24].completeMask = 0x0F;
		toys[24].points = 150;
		toys[24].soundCreate = 7;
		toys[24].soundIndex = 24;
		
		
		//set up complete mask for all toys
		for(ushort i=0; i<numToys; ++i)
		{
			// The per-piece counters are sized from numPieces, so numPieces must be set for all
			// numToys entries before this loop runs.
			toys[i].pieceCount = new byte[toys[i].numPieces];
			// sortedPieceCount gets the same length as pieceCount, one byte per piece.
			toys[i].sortedPieceCount = new byte[toys[i].numPieces];
			// The mask is cleared first because the inner loop only ORs bits in. Without this
			// step, the literal masks written above would survive as the starting value.
			toys[i].completeMask = 0;
			
			ushort bitValue = 1;
			// One bit is set per piece, so 3 pieces give 0x07 and 4 pieces give 0x0F. bitValue is
			// a ushort, so more than 16 pieces would push bits out of range.
			for(ushort j=0; j<toys[i].numPieces; ++j)
			{
				// For numPieces 2, j = 0 ORs in 1 and j = 1 ORs in 2, which gives 0x03.
				toys[i].completeMask |= bitValue;
				bitValue <<= 1;
			}
		}
		
		//setup tools
		playerID = 0;
		// The byte playerID from the first player loop is reset to 0 just above and walks both
		// players again.
		while(playerID < 2)
		{
			// Each tool's select box is offset by (120, 140). Tool 0 spans from (260, 315) to
			// (370, 415), and each tool after it shifts 125 to the right.
			players[playerID].playerTools[0].selectTopX = 140+120;
			// selectTopY and selectBottomY are 315 and 415 for all three tools. Only the x bounds
			// move from tool to tool.
			players[playerID].playerTools[0].selectTopY = 175+140;
			players[playerID].playerTools[0].selectBottomX = 250+120;
			players[playerID].playerTools[0].selectBottomY = 275+140;
			// Across the three tools, regenPoints rise 6000, 10000, 15000 and cost rises 1000,
			// 5000, 15000.
			players[playerID].playerTools[0].regenPoints = 6000;
			players[playerID].playerTools[0].timeToRegenerate = 0.0f;
			players[playerID].playerTools[0].numAvailableSP = 0;
			players[playerID].playerTools[0].numAvailableMP = 0;
			// maxAvailable is 1 for every tool, and both numAvailableSP and numAvailableMP start
			// at 0.
			players[playerID].playerTools[0].maxAvailable = 1;
			players[playerID].playerTools[0].currentPoints = 0;
			players[playerID].playerTools[0].cost = 1000;
			// The regen timer starts from timeToRegenerate, which is 0 for all three tools.
			players[playerID].playerTools[0].currentRegenTime = players[playerID].playerTools[0].timeToRegenerate;
			players[playerID].playerTools[0].offSetX = -46.5f;
			players[playerID].playerTools[0].offSetY = -46.5f;
			// renderX steps 270, 395, 520, the same 125 step as the select boxes, with renderY at
			// 335 for all three tools. All three share an offset of (-46.5, -46.5).
			players[playerID].playerTools[0].renderX = 270;
			players[playerID].playerTools[0].renderY = 335;
			// Only tool 0 has nonzero miscX and miscY, set to (-3, 91).
			players[playerID].playerTools[0].miscX = -3;
			players[playerID].playerTools[0].miscY = 91;
			
			players[playerID].playerTools[1].selectTopX = 265+120;
			players[playerID].playerTools[1].selectTopY = 175+140;
			players[playerID].playerTools[1].selectBottomX = 365+120;
			players[playerID].playerTools[1].selectBottomY = 275+140;
			players[playerID].playerTools[1].regenPoints = 10000;
			players[playerID].playerTools[1].timeToRegenerate = 0.0f;
			players[playerID].playerTools[1].numAvailableSP = 0;
			players[playerID].playerTools[1].numAvailableMP = 0;
			players[playerID].playerTools[1].maxAvailable = 1;
			players[playerID].playerTools[1].currentPoints = 0;
			players[playerID].playerTools[1].cost = 5000;
			players[playerID].playerTools[1].currentRegenTime = players[playerID].playerTools[1].timeToRegenerate;
			players[playerID].playerTools[1].offSetX = -46.5f;
			players[playerID].playerTools[1].offSetY = -46.5f;
			players[playerID].playerTools[1].renderX = 395;
			players[playerID].playerTools[1].renderY = 335;
			players[playerID].playerTools[1].miscX = 0.0f;
			players[playerID].playerTools[1].miscY = 0.0f;
			
			players[playerID].playerTools[2].selectTopX = 390+120;
			players[playerID].playerTools[2].selectTopY = 175+140;
			players[playerID].playerTools[2].selectBottomX = 490+120;
			players[playerID].playerTools[2].selectBottomY = 275+140;
			players[playerID].playerTools[2].regenPoints = 15000;
			players[playerID].playerTools[2].timeToRegenerate = 0.0f;
			players[playerID].playerTools[2].numAvailableSP = 0;
			players[playerID].playerTools[2].numAvailableMP = 0;
			players[playerID].playerTools[2].maxAvailable = 1;
			players[playerID].playerTools[2].currentPoints = 0;
			players[playerID].playerTools[2].cost = 15000;
			players[playerID].playerTools[2].currentRegenTime = players[playerID].playerTools[2].timeToRegenerate;
			players[playerID].playerTools[2].offSetX = -46.5f;
			players[playerID].playerTools[2].offSetY = -46.5f;
			players[playerID].playerTools[2].renderX = 520;
			players[playerID].playerTools[2].renderY = 335;
			players[playerID].playerTools[2].miscX = 0.0f;
			players[playerID].playerTools[2].miscY = 0.0f;
			
			++playerID;
		}

		// Saved settings load only after all defaults above are set, so saved values win.
		// maxUnlockedLevel is read only after this call.
		Load_User_Settings();

		//initialize cursors, input & scores
		for(ushort i=0; i<4; ++i)
		{
			// Every cursor starts at the screen centre, for example (960, 540) on a 1920 by 1080
			// screen.
			consoleMousePositionX[i] = pixelWdith / 2.0f;
			// These use pixelWdith and pixelHeight, stored earlier from Screen.width and
			// Screen.height, so a cursor starts at the screen size captured at that point.
			consoleMousePositionY[i] = pixelHeight / 2.0f;
			// The last global mouse position starts at (0, 0) for every slot, not at the screen
			// centre used for the console cursor.
			lastGlobalMousePositionX[i] = 0;
			lastGlobalMousePositionY[i] = 0;
			
			cursorVisible[i] = false;
			cursorVisibleTimer[i] = 0.0f;
			
			// These input and score arrays are walked for indices 0 to 3, so they need four
			// entries, twice the two players set up above.
			gameButtonPress[i] = 0;
			mouseDown[i] = false;
			mouseButtonLeftReleased[i] = false;
			mouseButtonLeftPressed[i] = false;
			mouseButtonLeft[i] = false;
			// Single-player and multiplayer scores, the starting score and tool points are all
			// cleared for each of the four slots.
			playerScoreSP[i] = 0;
			playerScoreMP[i] = 0;
			playerStartingScoreSP[i] = 0;
			toolPoints[i] = 0;
		}
		
		//unlock levels
		ushort maxLevelToUnlock = maxUnlockedLevel;
		// The unlock count is capped at the 55 levels in gameLevels. Levels 0 up to one below the
		// count get unlocked. A count of 0 still leaves level 0 open, from the earlier setting.
		if(maxLevelToUnlock>55)
		{
			maxLevelToUnlock = 55;
		}
		// For example, a saved maxUnlockedLevel of 12 unlocks levels 0 to 11. A value of 70 is
		// capped to 55 and unlocks every level.
		for(ushort i=0; i<maxLevelToUnlock; ++i)
		{
			gameLevels[i].unlocked = true;
		}
		
		//initialize board spacing & scale
		Set_Board_Scale(1.0f);
		// The game state is set to the main screen only after the board scale, and the second
		// Set_Board_Spacing runs after both.
		toyFactoryGameState = GAME_STATE_MAIN_SCREEN;
		//apply board spacing

		Set_Board_Spacing();
		
		// Initialize_Start_Time runs after the settings, unlocks and board setup, and before the
		// map offsets are set.
		Initialize_Start_Time();
		
		mapScreenXOffset = -200.0f;
		// The map scrolls between -840 and 5760 (6 * 960) and starts at the minimum.
		maxMapOffset = 6*960;
		// maxMapOffset is 6 * 960 = 5760, so the map offset range spans 5760 - (-840) = 6600
		// units.
		minMapOffset = -840;
		
		// mapOffset starts at the minimum of its range.
		mapOffset = minMapOffset;
		currentMatrixOffset = 0.0f;
		currentMatrixOffsetH = 0.0f;
		currentMatrixOffsetV = 0.0f;
		// Set_Matrix_Offset receives index 0 and the offset that was just zeroed. The H and V
		// offsets are zeroed too but are not passed.
		Set_Matrix_Offset(0,currentMatrixOffset);
		
		Set_Button_Status(0, 41, false);

		
		// Textures load before any particle is created, since the particles below are created
		// right after.
		Platform_Load_Textures();
		
		// Particle setup starts only after textures load, and every Platform_Create_Particle call
		// below depends on it.
		Platform_Init_Particles();
		
		// frozenParticleStartIndex counts every particle created in these first groups. Particles
		// of types 4, 5 and 13 are created afterwards without moving it, so they land past that
		// index. Keep this order when adding groups.
		for(ushort i=0; i<40; ++i)
		{
			// Across the ten counted groups, frozenParticleStartIndex grows by 40 + 9 * 10 = 130.
			Platform_Create_Particle(PARTICLE_EXPLOSION_BOX, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_LINE_BREAK, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_ATTACK_RED_FIREBALL, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_ATTACK_BLUE_FIREBALL, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_ATTACK_FROST_METEOR, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_ATTACK_GREEN_FIREBALL, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_ATTACK_PURPLE_FIREBALL, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_EXPLOSION_PALLET, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_EXPLOSION_TAPE, 0,0,0,false);
			frozenParticleStartIndex++;
		}
		for(ushort i=0; i<10; ++i)
		{
			Platform_Create_Particle(PARTICLE_EXPLOSION_BARRICADE, 0,0,0,false);
			frozenParticleStartIndex++;
		}

		for(ushort i=0; i<50; ++i)
		{
			// These 50 frozen particles come right after the 130 counted ones and do not advance
			// frozenParticleStartIndex.
			Platform_Create_Particle(PARTICLE_FROZEN, 0,0,0,false);
		}
		
		for(ushort i=0; i<10; ++i)
		{
			// Ten frozen-break particles follow, and they are not counted either.
			Platform_Create_Particle(PARTICLE_FROZEN_BREAK, 0,0,0,false);
		}

		// One tool explosion particle for each energy bar, which are set up just after them.
		for(ushort i=0; i<MAX_NUM_ENERGY_BARS; ++i)
		{
			// MAX_NUM_ENERGY_BARS sets both this particle count and the number of energy bars
			// built next.
			Platform_Create_Particle(PARTICLE_EXPLOSION_TOOL, 0,0,0,false);
		}
		// The energy bars are set up only after all particles exist, including the tool explosion
		// particles created just above.
		Platform_Init_Energy_Bars();
		
	
		// loadingComplete is set only after the main menu is open, so code that checks it sees a
		// fully built game.
		Switch_To_Main_Menu();
		
		// Any code that waits on loadingComplete sees it become true only here, after every table,
		// texture and particle above is in place.
		loadingComplete = true;
		
		// yield break ends the coroutine here, so nothing in Start runs after loadingComplete is
		// set.
		yield break;
	}
}
