/*
 * Lays out screen positions for the two board orientations, moves the camera, and runs the
 * per-frame animation, sound and cursor-navigation helpers of the game manager. Set_Board_Spacing
 * writes one fixed set of layout values per orientation, then places the main camera through
 * Set_Matrix_Offset and moves the message boxes through
 * Update_Message_Box_Locations_For_Orientation. Sound requests only raise a needToPlay flag;
 * Process_Sounds, run each frame, plays flagged sounds, rotates variants, starts cooldowns and
 * clears every flag. Animations use a fixed pool: Start_Animation claims the first free slot, and
 * Render_Animations advances and draws slots up to the maxPlayingAnimation high-water mark. The
 * cursor helpers scan a player's boardSpaces grid along one row or column, skipping unusable
 * spaces and often wrapping, then call Set_Mouse_To_Selected_Item.
 */
using UnityEngine;

using TMPro;

public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{

	/// <summary>
	/// Every value written here is shared state read by drawing and input code, so this must run
	/// again whenever currentBoardOrientation changes. The tray position is set last from
	/// optionsClosed, so a layout change snaps the tray to its open or closed end.
	/// </summary>
	public void Set_Board_Spacing()
	{


		if (currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
		{
			// The lower map scroll limit differs by orientation: -840 when horizontal, 0 when
			// vertical.
			minMapOffset = -840;
			if (toyFactoryGameState == GAME_STATE_MAP_SCREEN)
			{
				// On the map screen the saved horizontal offset is restored and the maps rebuilt
				// with Set_Maps before the camera is placed below.
				mapOffset = currentMatrixOffsetH;
				currentMatrixOffset = currentMatrixOffsetH;
				Set_Maps();
			}

			trayX = 447;
			trayY = 207;

			trayClosedX = 447;
			trayOpenX = 597;

			trayClosedY = 207;
			trayOpenY = 207;

			// The opening direction is the Sign of open minus closed: 597 - 447 = 150 gives +1 on
			// X and 0 on Y, so here the tray opens along X. In the vertical branch 1307 - 1477 =
			// -170 gives -1 on Y.
			trayOpenDirX = (sbyte)Sign(trayOpenX - trayClosedX);
			trayOpenDirY = (sbyte)Sign(trayOpenY - trayClosedY);

			trayButtonsX = 105;
			trayButtonsY = 53;
			trayButtonSpacing = 120;

			conveyorBeltY = 966;

			paintBarX = 125;
			paintBarY = 85;

			uiMovesX = 413;
			uiMovesY = 756;
			uiScoreX = 259;
			uiScoreY = 35;
			uiToolOffsetX = 271;
			uiToolOffsetY = 296;
			uiToolSpacingX = 44;

			boardSpaceAdjustX = 0;
			boardSpaceAdjustY = 0;

			// The options tray button's hit box swaps width and height between orientations: 225
			// by 125 here, 125 by 225 when vertical.
			gameButtons[BUTTON_OPTIONS_TRAY].width = 225;
			gameButtons[BUTTON_OPTIONS_TRAY].height = 125;

			toolSelectAdjustX = 0;
			toolSelectAdjustY = 0;

			uiToyStartX = 250;
			uiToyStartY = 525;
			uiToyCountStartY = 635;
			uiToySpacing = 130;

			uiTimeX = 428;
			uiTimeY = 666;

			mapScreenExitY = 1080;
			mapScreenCursorAspectAdjY = 0;
			// In this orientation the aspect adjustment shifts the camera along X, while Y follows
			// the current map offset.
			Set_Matrix_Offset(boardAspectAdjustment * localToGlobal, currentMatrixOffset);

			for (byte a = 0; a < MAX_PLAYERS; a++)
			{
				players[a].playerTools[0].miscX = -15;
				players[a].playerTools[0].miscY = -10;
			}
		}
		else
		{
			minMapOffset = 0;
			if (toyFactoryGameState == GAME_STATE_MAP_SCREEN)
			{
				// The stored vertical offset is clamped to maxMapOffset before it becomes the live
				// map offset.
				if (currentMatrixOffsetV > maxMapOffset)
					currentMatrixOffsetV = maxMapOffset;
				mapOffset = currentMatrixOffsetV;
				currentMatrixOffset = currentMatrixOffsetV;
				Set_Maps();
			}

			trayX = 207;
			trayY = 1477;

			trayClosedX = 207;
			trayOpenX = 207;

			trayClosedY = 1477;
			trayOpenY = 1307;

			trayOpenDirX = (sbyte)Sign(trayOpenX - trayClosedX);
			trayOpenDirY = (sbyte)Sign(trayOpenY - trayClosedY);

			trayButtonsX = 55;
			trayButtonsY = 95;
			trayButtonSpacing = 160;

			conveyorBeltY = 1037;

			paintBarX = 205;
			paintBarY = 1335;

			uiMovesX = 653;
			uiMovesY = 16;
			uiScoreX = 249;
			uiScoreY = 72;
			uiToolOffsetX = 271;
			uiToolOffsetY = 296;
			uiToolSpacingX = 44;

			boardSpaceAdjustX = -784;
			boardSpaceAdjustY = 223;

			gameButtons[BUTTON_OPTIONS_TRAY].width = 125;
			gameButtons[BUTTON_OPTIONS_TRAY].height = 225;

			toolSelectAdjustX = -30;
			toolSelectAdjustY = 1305;

			uiToyStartX = 600;
			uiToyStartY = 1625;
			uiToyCountStartY = 1735;
			uiToySpacing = 130;

			uiTimeX = 643;
			uiTimeY = 1516;

			// In this orientation the aspect adjustment shifts along Y instead, so the map exit
			// line and cursor adjustment move down by the same amount.
			mapScreenExitY = 1920 + boardAspectAdjustment * localToGlobal;
			mapScreenCursorAspectAdjY = boardAspectAdjustment * localToGlobal;

			// Off the map screen the camera X offset is zero; on it, mapScreenXOffset is used.
			// Both add the aspect adjustment to Y.
			if (toyFactoryGameState != GAME_STATE_MAP_SCREEN)
				Set_Matrix_Offset(0, currentMatrixOffset + boardAspectAdjustment * localToGlobal);
			else
				Set_Matrix_Offset(mapScreenXOffset, currentMatrixOffset + boardAspectAdjustment * localToGlobal);

			for (byte a = 0; a < MAX_PLAYERS; a++)
			{
				players[a].playerTools[0].miscX = -45;
				players[a].playerTools[0].miscY = 1300;
			}
		}

		if (optionsClosed)
		{
			trayX = trayClosedX;
			trayY = trayClosedY;
		}
		else
		{
			trayX = trayOpenX;
			trayY = trayOpenY;
		}

		//set the message box roations and positions
		Update_Message_Box_Locations_For_Orientation();
	}

	/// <summary>
	/// Counts the set bits among the lowest numPieces bits of the item's mask, one bit per piece of
	/// its toy. Example: numPieces 4 and mask 1011 in binary gives bits 0, 1 and 3, so the result
	/// is 3; bits at or above numPieces are ignored.
	/// </summary>
	public byte Count_Toy_Pieces(byte playerID, ushort curItem)
	{
		byte mask = 1;
		byte count = 0;

		for (ushort a = 0; a < toys[players[playerID].items[curItem].toyID].numPieces; a++)
		{
			if ((players[playerID].items[curItem].mask & mask) != 0)
				count++;
			mask <<= 1;
		}

		return (count);
	}

	/// <summary>
	/// Copies each box's stored vertical or horizontal coordinates into x and y. Because positions
	/// are copied fresh before any shift, repeated calls do not add the shift twice.
	/// </summary>
	public void Update_Message_Box_Locations_For_Orientation()
	{
		switch (currentBoardOrientation)
		{
			case BOARD_ORIENTATION_VERTICAL:
			for (ushort a = 0; a < NUM_MESSAGE_BOXES; a++)
			{
				messageBoxes[a].x = messageBoxes[a].xVert;
				messageBoxes[a].y = messageBoxes[a].yVert;
			}
				break;
			case BOARD_ORIENTATION_HORIZONTAL:
			for (ushort a = 0; a < NUM_MESSAGE_BOXES; a++)
			{
				messageBoxes[a].x = messageBoxes[a].xHoriz;
				messageBoxes[a].y = messageBoxes[a].yHoriz;
			}
				break;
		}

		//if this is a rounded bit, make adjustments.
		if (toyFactoryGameState != GAME_STATE_MAP_SCREEN)
		{
			// Outside the map screen the boxes take the same aspect shift as the camera: along y
			// for any orientation other than horizontal (the default case), along x for
			// horizontal.
			switch (currentBoardOrientation)
			{
			default:
				for (ushort a = 0; a < NUM_MESSAGE_BOXES; a++)
				{
					messageBoxes[a].y += boardAspectAdjustment * localToGlobal;
				}
				break;
			case BOARD_ORIENTATION_HORIZONTAL:
				for (ushort a = 0; a < NUM_MESSAGE_BOXES; a++)
				{
					messageBoxes[a].x += boardAspectAdjustment * localToGlobal;
				}
				break;
			}
		}

	}

	/// <summary>
	/// The offsets are kept for converting screen coordinates and then moved onto the main camera;
	/// with both offsets zero the camera sits at (960, -540, 0).
	/// </summary>
	public void Set_Matrix_Offset(float xOffset, float yOffset)
	{
		screenCoordAdjustX = xOffset;
		screenCoordAdjustY = yOffset;

		Camera.main.transform.position = new Vector3(screenCoordAdjustX + 960, screenCoordAdjustY - 540, 0);
	}

	/// <summary>
	/// Nothing happens while controllingPlayerIndex is negative. The score goes to the controlling
	/// player's slot in the table for the current game mode, while the multiplier comes from
	/// playerID, and that multiplier indexes both pointsPerBox and pointsTextDefinitions.
	/// </summary>
	public void Points_Earned(byte playerID, float posX, float posY)
	{
		if (controllingPlayerIndex < 0)
			return;

		if (gameMode == GAME_MODE_SP)
			playerScoreSP[controllingPlayerIndex] += pointsPerBox[players[playerID].pointsMultiplier];
		else
			playerScoreMP[controllingPlayerIndex] += pointsPerBox[players[playerID].pointsMultiplier];

		Add_Onscreen_Text(posX, posY, pointsTextDefinitions[players[playerID].pointsMultiplier]);
	}

	/// <summary>
	/// Move-limited level types add additionalMoves to the player's numMoves and show text
	/// definition 6; timed types add it to roundCurrentTime and show definition 7. For any other
	/// level type nothing is added, yet the sound is still requested, bypassing randomFactor but
	/// not the cooldown timer.
	/// </summary>
	public void Moves_Earned(byte playerID, float posX, float posY, byte additionalMoves)
	{
		switch (levelType)
		{
			case LEVEL_TYPE_POINTS:
			case LEVEL_TYPE_TOYS:
			case LEVEL_TYPE_TAPE:
				players[playerID].numMoves += additionalMoves;
				Add_Onscreen_Text(posX, posY, 6);
				break;
			case LEVEL_TYPE_TIMED_POINTS:
			case LEVEL_TYPE_TIMED_TOYS:
				roundCurrentTime += additionalMoves;
				Add_Onscreen_Text(posX, posY, 7);
				break;

		}

		Play_Sound_Ignore_Random(GAME_SOUND_TIME);
	}

	/// <summary>
	/// Acts only when the state actually changes. The menu sound plays only for game states 0
	/// through 5; this method sets the flag and never moves the tray itself.
	/// </summary>
	public void Set_Options_Tray_Closed(bool trayClosed, bool playSound)
	{
		
		if (optionsClosed != trayClosed)
		{
			if (playSound)
			{
				switch (toyFactoryGameState)
				{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					Game_Game_Play_Sound(GAME_SOUND_MENU3);
					break;

				}
			}
			
			optionsClosed = trayClosed;
		}
	}

	/// <summary>
	/// Returns -1, 0 or 1; NaN gives 0 because both comparisons are false.
	/// </summary>
	public short Sign(float x)
	{
		return (short)((x > 0) ? 1 : (x < 0) ? -1 : 0);
	}

	/// <summary>
	/// Claims the first inactive slot among numBoardItems; if every slot is active the request is
	/// dropped without notice. Length is baseLength plus a random share of randomLength, for
	/// example 0.5 + 0.4 × 0.25 = 0.6.
	/// </summary>
	public void Start_Animation(float x, float y, float scale1, float scale2, byte boardOrientation, byte animationID)
	{
		for (byte a = 0; a < numBoardItems; a++)
		{
			if (!animationInstances[a].active)
			{
				animationInstances[a].active = true;
				animationInstances[a].animationID = animationID;
				animationInstances[a].curFrame = 0;
				animationInstances[a].curTime = 0;
				animationInstances[a].length = animations[animationID].baseLength + Platform_RandomNumber() * animations[animationID].randomLength;
				animationInstances[a].posX = x;
				animationInstances[a].posY = y;
				animationInstances[a].scale1 = scale1;
				animationInstances[a].scale2 = scale2;
				animationInstances[a].orientation = boardOrientation;

				// Raising the high-water mark makes Render_Animations scan far enough to reach the
				// new slot.
				if (a > maxPlayingAnimation)
					maxPlayingAnimation = a;
				return;
			}
		}
	}

	/// <summary>
	/// Position, scale and length are left stale because Start_Animation overwrites them when a
	/// slot is claimed.
	/// </summary>
	public void Reset_Animation_Instances()
	{
		maxPlayingAnimation = 0;

		for (ushort a = 0, b = numBoardItems; a < b; a++)
		{
			animationInstances[a].active = false;
			animationInstances[a].animationID = 0;
			animationInstances[a].curFrame = 0;
			animationInstances[a].curTime = 0;
		}
	}

	/// <summary>
	/// Must be called once per frame, since each call advances every active animation by frametime.
	/// </summary>
	public void Render_Animations()
	{
		byte animationID;
		byte newMaxAnimation = 0;

		Vector2 position;

		position = new Vector2();

		//we only want to process up until the highest currently active visible element
		for (byte a = 0; a <= maxPlayingAnimation; a++)
		{
			if (animationInstances[a].active)
			{
				animationID = animationInstances[a].animationID;
				animationInstances[a].curTime += frametime;

				// Time is clamped to the length so percentCompleted becomes exactly 1 and the last
				// frame is drawn in this final call. The slot turns inactive and does not count
				// toward newMaxAnimation.
				if (animationInstances[a].curTime >= animationInstances[a].length)
				{
					animationInstances[a].curTime = animationInstances[a].length;
					animationInstances[a].active = false;
				}
				else
				{
					newMaxAnimation = a;
				}

				float percentCompleted = (animationInstances[a].curTime / animationInstances[a].length);

				// Example: 10 frames, curTime 0.3 of length 0.6 gives 0.5 × 9 = 4.5, which
				// Mathf.Round takes to the even 4.
				animationInstances[a].curFrame = (byte)Mathf.Round(percentCompleted * (animations[animationID].numFrames - 1));

				// The board space adjustments are added so positions stored in board space line up
				// in either orientation.
				position.x = animationInstances[a].posX + animations[animationID].offsetX + boardSpaceAdjustX;
				position.y = animationInstances[a].posY + animations[animationID].offsetY + boardSpaceAdjustY;

				switch (animations[animationID].type)
				{
					case ANIMATION_TYPE_JUST_PLAY:
						Platform_Sprite_Draw(animations[animationID].textureIDs[animationInstances[a].curFrame], position, Color.white);
						break;
					// The same frame is drawn twice, rotated half a turn apart: 270 and 90 degrees
					// when not vertical, 0 and PI when vertical, with scale1 and scale2 stretching
					// each copy along X separately.
					case ANIMATION_TYPE_DOUBLE:
						if (animationInstances[a].orientation != BOARD_ORIENTATION_VERTICAL)
						{
							Platform_Sprite_Draw_Scaled_Rotated(animations[animationID].textureIDs[animationInstances[a].curFrame], position, Color.white, RAD_270DEG, new Vector2(animations[animationID].originX, animations[animationID].originY), new Vector2(animationInstances[a].scale1, 1));
							Platform_Sprite_Draw_Scaled_Rotated(animations[animationID].textureIDs[animationInstances[a].curFrame], position, Color.white, PI_OVER_2, new Vector2(animations[animationID].originX, animations[animationID].originY), new Vector2(animationInstances[a].scale2, 1));
						}
						else
						{
							Platform_Sprite_Draw_Scaled_Rotated(animations[animationID].textureIDs[animationInstances[a].curFrame], position, Color.white, 0, new Vector2(animations[animationID].originX, animations[animationID].originY), new Vector2(animationInstances[a].scale1, 1));
							Platform_Sprite_Draw_Scaled_Rotated(animations[animationID].textureIDs[animationInstances[a].curFrame], position, Color.white, PI, new Vector2(animations[animationID].originX, animations[animationID].originY), new Vector2(animationInstances[a].scale2, 1));
						}
						break;
				}
			}
		}

		// The mark only shrinks here, to the highest slot still running, so finished slots at the
		// end are skipped next frame.
		if (maxPlayingAnimation > newMaxAnimation)
			maxPlayingAnimation = newMaxAnimation;

	}


	/// <summary>
	/// Only records a request. A randomFactor of 0 always passes; otherwise the request passes when
	/// the random number is at most randomFactor. Requests are ignored while the sound's timer is
	/// positive.
	/// </summary>
	public void Game_Game_Play_Sound(byte soundID)
	{
		if (sounds[soundID].timer <= 0)
		{
			if (sounds[soundID].randomFactor == 0 || Platform_RandomNumber() <= sounds[soundID].randomFactor)
				sounds[soundID].needToPlay = true;
		}
	}

	/// <summary>
	/// Like Game_Game_Play_Sound, but also chooses which variant Process_Sounds plays next.
	/// </summary>
	public void Play_Sound_By_Index(byte soundID, byte soundIndex)
	{
		if (sounds[soundID].timer <= 0)
		{
			if (sounds[soundID].randomFactor == 0 || Platform_RandomNumber() <= sounds[soundID].randomFactor)
			{
				sounds[soundID].needToPlay = true;
				sounds[soundID].curSound = soundIndex;
			}
		}
	}

	public void Play_Sound_Ignore_Random(byte soundID)
	{
		if (sounds[soundID].timer <= 0)
			sounds[soundID].needToPlay = true;

	}

	/// <summary>
	/// Flags are cleared every frame whether or not they played, so a request blocked by the timer
	/// is dropped, not queued. With sound disabled, curSound and timer still advance as if the
	/// sound had played.
	/// </summary>
	public void Process_Sounds()
	{
		for (ushort i = 0; i < 21; i++)
		{
			if (sounds[i].timer > 0)
			{
				sounds[i].timer -= frametime;
			}

			if ((sounds[i].needToPlay) && (sounds[i].timer <= 0))
			{
				if (gameSoundEnabled)
				{
					_AudioSource.PlayOneShot(gameSounds[sounds[i].soundName[sounds[i].curSound]]);
				}

				// Variants cycle in order; with numSounds 3 the index runs 0, 1, 2, 0.
				if (++sounds[i].curSound >= sounds[i].numSounds)
					sounds[i].curSound = 0;

				// repeatTime becomes the cooldown that blocks new requests for this sound.
				sounds[i].timer = sounds[i].repeatTime;
			}

			sounds[i].needToPlay = false;
		}
	}



	/// <summary>
	/// The clip is the sound's current variant, and curSound is not advanced. Nothing plays while
	/// game sound is disabled, and other type values are ignored.
	/// </summary>
	public void Play_Continual_Sound(ushort soundID, byte continualSoundID, byte type)
	{
		//type: 0 = System, 1 = player
		if(gameSoundEnabled)
		{
			switch (type)
			{
				case 0:
					continualSound[continualSoundID].clip = gameSounds[sounds[soundID].soundName[sounds[soundID].curSound]];
					continualSound[continualSoundID].Play();
					break;
				case 1:
					playersContinualSound[continualSoundID].clip = gameSounds[sounds[soundID].soundName[sounds[soundID].curSound]];
					playersContinualSound[continualSoundID].Play();
					break;
			}
			
		}
	}

	/// <summary>
	/// Does not check gameSoundEnabled, so a looping sound can still be stopped after sound is
	/// turned off.
	/// </summary>
	public void Stop_Continual_Sound(byte continualSoundID, byte type)
	{
		//type: 0 = System, 1 = player
		switch(type)
		{
			case 0:
				continualSound[continualSoundID].Stop();
				break;
			case 1:
				playersContinualSound[continualSoundID].Stop();
				break;
		}
		
	}

	/// <summary>
	/// Clears pending requests and cooldowns for the same entries Process_Sounds walks; curSound is
	/// kept.
	/// </summary>
	public void Reset_Sounds()
	{
		for (ushort a = 0; a < 21; a++)
		{
			sounds[a].needToPlay = false;
			sounds[a].timer = 0;
		}
	}

	/// <summary>
	/// True restarts curMusicTrack from its start, looping at musicVolume, so Set_Music_Track must
	/// be called before this to change tracks.
	/// </summary>
	public void Set_Music_Status(bool status)
	{
		if (status)
		{
			musicAudioSource.Stop ();
			musicAudioSource.clip = gameMusic [curMusicTrack];
			musicAudioSource.volume = musicVolume;
			musicAudioSource.loop = true;
			musicAudioSource.Play ();
			musicEnabled = true;
		} else
		{
			musicAudioSource.Stop ();
			musicEnabled = false;
		}
	}

	public void Set_Music_Track(byte trackID)
	{
		curMusicTrack = trackID;
	}

	/// <summary>
	/// Stops playback without changing musicEnabled.
	/// </summary>
	public void Stop_Music()
	{
		musicAudioSource.Stop ();
	}

	public void Load_Game_Strings()
	{
		byte index = 0;

		for(index = 0; index < NUM_GAME_STRINGS; index++)
		{
			uiStrings [index] = OuyaSDK.getStringResource (gameStringKeys [index]);
		}
		// byte.Parse throws if the language resource is not a whole number from 0 to 255; the
		// value then picks the text prefab per language.
		currentLanguage = byte.Parse(OuyaSDK.getStringResource("app_language"), System.Globalization.NumberStyles.Any);

		// A new pool array is built on every call, with every text object created inactive and
		// word wrapping on.
		textBoxes = new GameObject[TEXT_POOL_MAX_SIZE];

		for (ushort a = 0; a < TEXT_POOL_MAX_SIZE; a++) 
		{
			textBoxes [a] = Instantiate (textMeshPrefab [currentLanguage]) as GameObject;
			textBoxes[a].GetComponent<TextMeshPro>().enableWordWrapping = true;
			textBoxes [a].SetActive (false);
		}
	}
		

	/// <summary>
	/// Returns a value from start to end inclusive. Example: start 2, end 5 and random 0.5 give 2 +
	/// floor(0.5 × 4) = 4. If the random number were exactly 1 the sum would be 6, and the check
	/// takes it back to 5.
	/// </summary>
	public ushort Random_Ushort(ushort start, ushort end)
	{
		ushort result = (ushort)(start + (ushort)Mathf.Floor(Platform_RandomNumber() * ((end - start) + 1)));

		//We want to clamp the max value at end
		if (result > end)
			result--;
		return result;
	}

	/// <summary>
	/// Moves the frameX/frameY selection by at most one direction per call, vertical taking
	/// priority. A target space must have type other than 2 and curItem below numBoardItems. While
	/// the mouse is down only the adjacent space is tried; otherwise the scan runs to the edge and
	/// then wraps from the far edge. Note that left &lt; 0 raises X and left &gt; 0 lowers it.
	/// </summary>
	public void Move_Board_Frame(byte playerID, sbyte playerIndex, sbyte up, sbyte left)
	{
		int curScanY;
		int curScanX;
		ushort maxNumBoardItems = numBoardItems;

		// A negative playerIndex has no input slot, and mouseDown and cursorVisible are indexed by
		// it.
		if (playerIndex < 0)
			return;

		if (mouseDown[playerIndex])
		{
			if (up < 0)
			{
				curScanY = frameY[playerID] - 1;
				// The bounds test comes first, so the grid is never read at -1.
				if ((curScanY > -1) && (players[playerID].boardSpaces[frameX[playerID], curScanY].type != 2))
				{
					maxNumBoardItems = players[playerID].boardSpaces[frameX[playerID], curScanY].curItem;
					if (maxNumBoardItems < numBoardItems)
					{
						frameY[playerID] = (ushort)curScanY;
						cursorVisible[playerIndex] = false;
						Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
					}
				}
			}
			else if (up > 0)
			{
				curScanY = frameY[playerID] + 1;
				if ((curScanY < BOARD_HEIGHT) && (players[playerID].boardSpaces[frameX[playerID], curScanY].type != 2))
				{
					maxNumBoardItems = players[playerID].boardSpaces[frameX[playerID], curScanY].curItem;
					if (maxNumBoardItems < numBoardItems)
					{
						frameY[playerID] = (ushort)curScanY;
						cursorVisible[playerIndex] = false;
						Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
					}
				}
			}
			else if (left < 0)
			{
				curScanX = frameX[playerID] + 1;
				if ((curScanX < BOARD_WIDTH) && (players[playerID].boardSpaces[curScanX, frameY[playerID]].type != 2))
				{
					maxNumBoardItems = players[playerID].boardSpaces[curScanX, frameY[playerID]].curItem;
					if (maxNumBoardItems < numBoardItems)
					{
						frameX[playerID] = (ushort)curScanX;
						cursorVisible[playerIndex] = false;
						Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
					}
				}
			}
			else if (left > 0)
			{
				curScanX = frameX[playerID] - 1;
				if ((curScanX > -1) && (players[playerID].boardSpaces[curScanX, frameY[playerID]].type != 2))
				{
					maxNumBoardItems = players[playerID].boardSpaces[curScanX, frameY[playerID]].curItem;
					if (maxNumBoardItems < numBoardItems)
					{
						frameX[playerID] = (ushort)curScanX;
						cursorVisible[playerIndex] = false;
						Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
					}
				}
			}
		}
		else
		{
			//select up
			if (up < 0)
			{
				//check the current column from the
				//currently selected index and work down
				for (curScanY = (frameY[playerID] - 1); curScanY > -1; curScanY--)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[frameX[playerID], curScanY].type != 2)
					{
						//this assignment is necessary to exit the loop if
						//we're at the end. If we used curScanY for this
						//we'd get a positive result incorrectly
						maxNumBoardItems = players[playerID].boardSpaces[frameX[playerID], curScanY].curItem;
						if (maxNumBoardItems < numBoardItems)
						{
							frameY[playerID] = (ushort)curScanY;

							cursorVisible[playerIndex] = false;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
							break;
						}
					}
				}

				// curScanY only reaches -1 when the upward scan ended without a break; the wrap
				// then scans up from the bottom row, stopping short of the current row.
				if (curScanY <= -1)
				{
					maxNumBoardItems = numBoardItems;
					for (curScanY = (BOARD_HEIGHT - 1); curScanY > frameY[playerID]; curScanY--)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[frameX[playerID], curScanY].type != 2)
						{
							//this assignment is necessary to exit the loop if
							//we're at the end. If we used curScanY for this
							//we'd get a positive result incorrectly
							maxNumBoardItems = players[playerID].boardSpaces[frameX[playerID], curScanY].curItem;
							if (maxNumBoardItems < numBoardItems)
							{
								frameY[playerID] = (ushort)curScanY;

								cursorVisible[playerIndex] = false;
								Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
								break;
							}
						}
					}
				}
			}
			//select down
			else if (up > 0)
			{
				//check the current column from the
				//currently selected index and work down
				for (curScanY = (frameY[playerID] + 1); curScanY < BOARD_HEIGHT; curScanY++)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[frameX[playerID], curScanY].type != 2)
					{
						//this assignment is necessary to exit the loop if
						//we're at the end. If we used curScanY for this
						//we'd get a positive result incorrectly
						maxNumBoardItems = players[playerID].boardSpaces[frameX[playerID], curScanY].curItem;
						if (maxNumBoardItems < numBoardItems)
						{
							frameY[playerID] = (ushort)curScanY;

							cursorVisible[playerIndex] = false;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
							break;
						}
					}
				}

				// Likewise, only a scan that ran off the bottom wraps, scanning down from row 0
				// and stopping before the current row.
				if (curScanY >= BOARD_HEIGHT)
				{
					maxNumBoardItems = numBoardItems;

					for (curScanY = 0; curScanY < frameY[playerID]; curScanY++)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[frameX[playerID], curScanY].type != 2)
						{
							//this assignment is necessary to exit the loop if
							//we're at the end. If we used curScanY for this
							//we'd get a positive result incorrectly
							maxNumBoardItems = players[playerID].boardSpaces[frameX[playerID], curScanY].curItem;
							if (maxNumBoardItems < numBoardItems)
							{
								frameY[playerID] = (ushort)curScanY;

								cursorVisible[playerIndex] = false;
								Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
								break;
							}
						}
					}
				}
			}
			//select left
			else if (left < 0)
			{
				// Here left < 0 scans toward higher X, wrapping from column 0 if nothing
				// qualifies.
				for (curScanX = (frameX[playerID] + 1); curScanX < BOARD_WIDTH; curScanX++)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curScanX, frameY[playerID]].type != 2)
					{
						maxNumBoardItems = players[playerID].boardSpaces[curScanX, frameY[playerID]].curItem;
						if (maxNumBoardItems < numBoardItems)
						{
							frameX[playerID] = (ushort)curScanX;

							cursorVisible[playerIndex] = false;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
							break;
						}
					}
				}

				if (curScanX >= BOARD_WIDTH)
				{
					maxNumBoardItems = numBoardItems;

					for (curScanX = 0; curScanX < frameX[playerID]; curScanX++)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[curScanX, frameY[playerID]].type != 2)
						{
							maxNumBoardItems = players[playerID].boardSpaces[curScanX, frameY[playerID]].curItem;
							if (maxNumBoardItems < numBoardItems)
							{
								frameX[playerID] = (ushort)curScanX;

								cursorVisible[playerIndex] = false;
								Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
								break;
							}
						}
					}
				}
			}
			//select right
			else if (left > 0)
			{
				// Here left > 0 scans toward lower X, wrapping from the last column.
				for (curScanX = (frameX[playerID] - 1); curScanX > -1; curScanX--)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curScanX, frameY[playerID]].type != 2)
					{
						maxNumBoardItems = players[playerID].boardSpaces[curScanX, frameY[playerID]].curItem;
						if (maxNumBoardItems < numBoardItems)
						{
							frameX[playerID] = (ushort)curScanX;

							cursorVisible[playerIndex] = false;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
							break;
						}
					}
				}

				if (curScanX <= -1)
				{
					maxNumBoardItems = numBoardItems;
					for (curScanX = (BOARD_WIDTH - 1); curScanX > frameX[playerID]; curScanX--)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[curScanX, frameY[playerID]].type != 2)
						{
							maxNumBoardItems = players[playerID].boardSpaces[curScanX, frameY[playerID]].curItem;
							if (maxNumBoardItems < numBoardItems)
							{
								frameX[playerID] = (ushort)curScanX;

								cursorVisible[playerIndex] = false;
								Set_Mouse_To_Selected_Item(playerID, playerIndex, frameX[playerID], frameY[playerID]);
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Works from the mouse position rather than frameX/frameY and only moves the cursor off spaces
	/// of type BOARD_SPACE_TYPE_NULL. Every scan starts on the current cell, so a usable current
	/// cell breaks the loop at once and nothing moves. Vertical and horizontal snapping can both
	/// happen in one call.
	/// </summary>
	public void Move_Cursor_To_Valid_Space(byte playerID, sbyte playerIndex, sbyte up, sbyte left)
	{
		int curFrameX, curFrameY, curScanY, curScanX;
		ushort maxNumBoardItems = numBoardItems;

		if (playerIndex < 0)
			return;

		// If we're not changing anything, exit.
		if ((up == 0) && (left == 0))
			return;

		// Converts the global mouse position to a grid cell; positions outside the board end the
		// method.
		Get_Selected_Item(playerID, globalMousePositionX[playerIndex], globalMousePositionY[playerIndex], out curFrameX, out curFrameY);

		if ((curFrameX < 0) || (curFrameX >= BOARD_WIDTH) || (curFrameY < 0) || (curFrameY >= BOARD_HEIGHT))
			return;

		if (mouseDown[playerIndex])
		{
			if (up > 0)
			{
				// With the mouse held, up > 0 scans toward lower Y and up < 0 toward higher Y,
				// without wrapping.
				for (curScanY = curFrameY; curScanY > -1; curScanY--)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curFrameX, curScanY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanY != curFrameY)
						{
							curFrameY= curScanY;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curFrameX, curFrameY);
						}

						break;
					}
				}
			}
			else if (up < 0)
			{
				for (curScanY = curFrameY; curScanY < BOARD_HEIGHT; curScanY++)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curFrameX, curScanY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanY != curFrameY)
						{
							curFrameY = curScanY;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curFrameX, curFrameY);
						}

						break;
					}
				}
			}

			// The horizontal scan uses curFrameY, which the vertical step may just have changed,
			// so diagonal input snaps both axes.
			if (left > 0)
			{
				for (curScanX = curFrameX; curScanX < BOARD_WIDTH; curScanX++)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curScanX, curFrameY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanX != curFrameX)
						{
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curScanX, curFrameY);
						}

						break;
					}
				}
			}
			else if (left < 0)
			{
				for (curScanX = curFrameX; curScanX > -1; curScanX--)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curScanX, curFrameY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanX != curFrameX)
						{
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curScanX, curFrameY);
						}

						break;
					}
				}
			}
		}
		else
		{
			if (up < 0)
			{
				//check the current column from the
				//currently selected index and work down
				for (curScanY = curFrameY; curScanY > -1; curScanY--)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curFrameX, curScanY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanY != curFrameY)
						{
							curFrameY = curScanY;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curFrameX, curFrameY);
							}

						break;
					}
				}

				//Wrap selection
				if (curScanY <= -1)
				{
					maxNumBoardItems = numBoardItems;
					for (curScanY = (BOARD_HEIGHT - 1); curScanY > curFrameY; curScanY--)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[curFrameX, curScanY].type != BOARD_SPACE_TYPE_NULL)
						{
							if (curScanY != curFrameY)
							{
								curFrameY = curScanY;
								Set_Mouse_To_Selected_Item(playerID, playerIndex, curFrameX, curFrameY);
							}

							break;
						}
					}
				}
			}
			//select down
			else if (up > 0)
			{
				//check the current column from the
				//currently selected index and work down
				for (curScanY = curFrameY; curScanY < BOARD_HEIGHT; curScanY++)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curFrameX, curScanY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanY != curFrameY)
						{
							curFrameY = curScanY;
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curFrameX, curFrameY);
						}

						break;
					}
				}

				//Wrap selection
				if (curScanY >= BOARD_HEIGHT)
				{
					maxNumBoardItems = numBoardItems;

					for (curScanY = 0; curScanY < curFrameY; curScanY++)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[curFrameX, curScanY].type != BOARD_SPACE_TYPE_NULL)
						{
							if (curScanY != curFrameY)
							{
								curFrameY = curScanY;
								Set_Mouse_To_Selected_Item(playerID, playerIndex, curFrameX, curFrameY);
							}
							
							break;
						}
					}
				}
			}
			//select left
			if (left < 0)
			{
				for (curScanX = curFrameX; curScanX < BOARD_WIDTH; curScanX++)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curScanX, curFrameY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanX != curFrameX)
						{
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curScanX, curFrameY);
						}

						break;
					}
				}

				//Wrap selection
				if (curScanX >= BOARD_WIDTH)
				{
					maxNumBoardItems = numBoardItems;

					for (curScanX = 0; curScanX < curFrameX; curScanX++)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[curScanX, curFrameY].type != BOARD_SPACE_TYPE_NULL)
						{
							if (curScanX != curFrameX)
							{
								Set_Mouse_To_Selected_Item(playerID, playerIndex, curScanX, curFrameY);
							}

							break;
						}
					}
				}
			}
			//select right
			else if (left > 0)
			{
				for (curScanX = curFrameX; curScanX > -1; curScanX--)
				{
					//skip any dead UI spaces
					if (players[playerID].boardSpaces[curScanX, curFrameY].type != BOARD_SPACE_TYPE_NULL)
					{
						if (curScanX != curFrameX)
						{
							Set_Mouse_To_Selected_Item(playerID, playerIndex, curScanX, curFrameY);
						}

						break;
					}
				}

				//Wrap selection
				if (curScanX <= -1)
				{
					maxNumBoardItems = numBoardItems;
					for (curScanX = (BOARD_WIDTH - 1); curScanX > curFrameX; curScanX--)
					{
						//skip any dead UI spaces
						if (players[playerID].boardSpaces[curScanX, curFrameY].type != BOARD_SPACE_TYPE_NULL)
						{
							if (curScanX != curFrameX)
							{
								Set_Mouse_To_Selected_Item(playerID, playerIndex, curScanX, curFrameY);
							}

							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Accepts a swipe only if it matches the scripted move for curTutorialStep; for example step 0
	/// needs the player's item at (4, 3) swiped to (3, 3). A match in steps 0 and 1 advances both
	/// step and message and resets tutorialA to 0 and tutorialB to 1.25; step 2 closes the tutorial
	/// box instead. Any other step or move returns false.
	/// </summary>
	public bool Handle_Tutorial(byte playerID, int swipedX, int swipedY)
	{
		switch(curTutorialStep)
		{
			case 0:
				if ((swipedX == 3) && (players[playerID].curItemX == 4) && (swipedY == 3) && (players[playerID].curItemY == 3))
				{
					curTutorialStep++;
					curTutorialMessage++;
					tutorialA = 0;
					tutorialB = 1.25f;
					return (true);
				}
				break;
			case 1:
				if ((swipedX == 2) && (players[playerID].curItemX == 3) && (swipedY == 1) && (players[playerID].curItemY == 1))
				{
					curTutorialStep++;
					curTutorialMessage++;
					tutorialA = 0;
					tutorialB = 1.25f;
					return (true);
				}
				break;
			case 2:
				if ((swipedX == 3) && (players[playerID].curItemX == 4) && (swipedY == 0) && (players[playerID].curItemY == 0))
				{
					Close_Message_Box(MESSAGE_BOX_TUTORIAL);
					return (true);
				}
				break;
		}

		return (false);
	}
}
