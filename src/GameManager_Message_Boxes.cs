/*
 * Drives screen switches, floating onscreen text, the sound and music sliders, and a set of
 * message boxes indexed by ID in messageBoxes. curMessageBox names the box that receives input,
 * with NUM_MESSAGE_BOXES meaning none. Show_Message_Box records the box that was current in
 * previousMessageBox so Close_Message_Box can hand focus back. messageBoxRenderingOrder keeps the
 * most recently shown box first. Each frame Handle_Message_Boxes recomputes the modal flag and
 * routes back, click and d-pad input to the current box, and the navigation and click handlers
 * turn a selection into Handle_Button_Press IDs.
 */
using UnityEngine;
using static OuyaSDK;

public partial class GameManager: MonoBehaviour, IRequestReceiptsListener, IRequestPurchaseListener
{
	#region SCREEN METHODS
	
	/// <summary>
	/// Leaves only button 34 enabled and keeps the map scroll position separately for each
	/// orientation; currentMatrixOffsetH and currentMatrixOffsetV are seeded from minMapOffset only
	/// on the first entry, while mapOffsetChanged is false.
	/// </summary>
	public void Switch_To_Map_Screen(){
		dpadStickRepeat=true;
		mapAutoScrollDistance = 0;
		Stop_Music();
		
		Set_Button_Status(0, 41, false);
		Set_Button_Status(34, 34, true);
		
		toyFactoryGameState=GAME_STATE_MAP_SCREEN;
		Set_Options_Tray_Closed(true,false);
		
		if(!mapOffsetChanged){
			mapOffset = minMapOffset;
			currentMatrixOffsetH=mapOffset;
			currentMatrixOffsetV=mapOffset;
			mapOffsetChanged=true;
		}
		
		// In orientation 1 the aspect adjustment goes on the x axis and the map offset on y;
		// otherwise mapScreenXOffset sets x and the adjustment is added to the map offset on y.
		if(currentBoardOrientation==1){
			mapOffset = currentMatrixOffsetH;
			currentMatrixOffset=currentMatrixOffsetH;
			Set_Matrix_Offset(boardAspectAdjustment*localToGlobal, mapOffset);
		}
		else{
			mapOffset = currentMatrixOffsetV;
			currentMatrixOffset=currentMatrixOffsetV;
			Set_Matrix_Offset(mapScreenXOffset, mapOffset+boardAspectAdjustment*localToGlobal);
		}
		
		// Message boxes are cleared before scrolling and rebuilding the map, so no box from the
		// previous screen stays current or modal.
		Reset_Message_Boxes();
		Scroll_Map_To_Current_Level();
		Set_Maps();
		
		// Clears the pointer flags of all four input slots so a press or release already recorded
		// on the old screen is not handled again here.
		for(byte u=0; u<4; u++){
			mouseButtonLeftReleased[u]=false;
			mouseButtonLeftPressed[u]=false;
			mouseDown[u]=false;
		}
		
		Platform_Clear_Particles();
		Deactivate_Energy_Bars();
		
		screenChangeWaitTimer = SCREEN_CHANGE_WAIT_TIME;
		Deactivate_TextBoxes();
	}
	
	/// <summary>
	/// Leaves only button 5 enabled, snaps the options tray to its closed coordinates and zeroes
	/// the scroll offset; only the aspect adjustment remains on the orientation's axis.
	/// </summary>
	public void Switch_To_Game_Screen(){
		dpadStickRepeat=false;
		Set_Button_Status(0, 41, false);
		
		Set_Button_Status(5, 5, true);
		toyFactoryGameState=GAME_STATE_NORMAL_PLAY;
		Set_Options_Tray_Closed(true,false);
		trayX=trayClosedX;
		trayY=trayClosedY;
		currentMatrixOffset=0;
		
		if(currentBoardOrientation==1){
			Set_Matrix_Offset(boardAspectAdjustment*localToGlobal,0);
		}
		else{
			Set_Matrix_Offset(0, boardAspectAdjustment*localToGlobal);
		}
		
		// The reset must come first, because it does not touch positions; box 6 then gets its
		// gameplay coordinates for both orientations, and
		// Update_Message_Box_Locations_For_Orientation picks the pair for the current orientation.
		Reset_Message_Boxes();
		messageBoxes[6].xHoriz = 170;
		messageBoxes[6].yHoriz = 105;
		messageBoxes[6].xVert = 110;
		messageBoxes[6].yVert = 275;
		Update_Message_Box_Locations_For_Orientation();
		
		for(byte u=0; u<4; u++){
			mouseButtonLeftReleased[u]=false;
			mouseButtonLeftPressed[u]=false;
			mouseDown[u]=false;
		}
		
		screenChangeWaitTimer = SCREEN_CHANGE_WAIT_TIME;
		Deactivate_TextBoxes();
	}
	
	/// <summary>
	/// Music track 4 is selected every time, but playback is started only when musicEnabled is set.
	/// </summary>
	public void Switch_To_Main_Menu(){
		Set_Music_Track(4);
		if(musicEnabled){
			Set_Music_Status(true);
		}
		
		dpadStickRepeat=true;

		// Every button from 0 to 41 is disabled before the main menu group is enabled, so buttons
		// from other screens cannot stay clickable.
		Set_Button_Status(0, 41, false);
		
		Set_Button_Group_Status(BUTTON_GROUP_MAIN_MENU, true);
		toyFactoryGameState=GAME_STATE_MAIN_SCREEN;
		Set_Options_Tray_Closed(true,false);
		
		currentMatrixOffset=0;

		if(currentBoardOrientation==1){
			Set_Matrix_Offset(boardAspectAdjustment*localToGlobal, 0);
		}
		else{
			Set_Matrix_Offset(0, boardAspectAdjustment*localToGlobal);
		}
		
		Reset_Message_Boxes();
		// Box 6 gets main menu coordinates, which differ from the ones Switch_To_Game_Screen
		// assigns, so the same box appears at a different place on each screen.
		messageBoxes[6].xHoriz = 990;
		messageBoxes[6].yHoriz = 155;
		messageBoxes[6].xVert = 100;
		messageBoxes[6].yVert = 995;
		Update_Message_Box_Locations_For_Orientation();
		
		for(byte u=0; u<4; u++){
			mouseButtonLeftReleased[u]=false;
			mouseButtonLeftPressed[u]=false;
			mouseDown[u]=false;
		}
		
		Platform_Create_Particle(PARTICLE_SMOKE, 1212.5f, -256.5f, 660f, true);
		Platform_Create_Particle(PARTICLE_SMOKE, 1163.4f, -297.3f, 660f, true);
		Platform_Create_Particle(PARTICLE_SMOKE, 1355.3f, -64.3f, 660f, true);
		Platform_Create_Particle(PARTICLE_SMOKE, 1478.7f, -23.9f, 660f, true);
		Platform_Create_Particle(PARTICLE_SMOKE, 1644f, -165.8f, 660f, true);
		Platform_Create_Particle(PARTICLE_SMOKE, 1706.2f, -194.2f, 660f, true);
		
		screenChangeWaitTimer = SCREEN_CHANGE_WAIT_TIME;
		Deactivate_TextBoxes();
	}
	
	#endregion
	public void Update_Rejuvenation_Timer(){
	}
	
	#region ONSCREEN TEXT METHODS
	/// <summary>
	/// A timer of -1 and all 15 slots inactive mean no text is showing; the ring cursor restarts at
	/// slot 0.
	/// </summary>
	public void Reset_Onscreen_Text(){
		onscreenTextTimer = -1;
		curOnscreenText=0;
		for(ushort i=0; i<15; i++){
			screenText[i].active = false;
		}
	}
	
	/// <summary>
	/// Picks a slot in the 15-entry screenText ring. It first searches for an inactive slot from
	/// curOnscreenText up to 14, then from 0 up to the cursor, and if all 15 are active it
	/// overwrites the slot at the cursor. For example, with the cursor at 13, slots 13 and 14
	/// active and slot 2 free, the text goes into slot 2.
	/// </summary>
	public void Add_Onscreen_Text(float posX, float posY, byte defintionID){
		ushort prevPos;
		// 15 is one past the last slot and means "no free slot found yet".
		ushort newPos = 15;
		
		prevPos=curOnscreenText;
		for(; prevPos<15; prevPos++){
			if(!screenText[prevPos].active){
				newPos = prevPos;
				break;
			}
		}
		
		if(newPos==15){
			prevPos=0;
			for(; prevPos<curOnscreenText; prevPos++){
				if(!screenText[prevPos].active){
					newPos = prevPos;
					break;
				}
			}
		}
		
		// Every slot is active, so the entry at the cursor is reused.
		if(newPos==15){
			newPos=curOnscreenText;
		}
		
		screenText[newPos].active = true;
		screenText[newPos].curTime = 0.0f;
		screenText[newPos].x = posX;
		screenText[newPos].y = posY;
		screenText[newPos].definitionID = defintionID;
		onscreenTextTimer = 0.5f;

		// The cursor advances by one whatever slot was used, wrapping from 14 to 0; in the example
		// above it moves to 14, not to 3.
		if(++curOnscreenText>=15){
			curOnscreenText=0;
		}
	}
	#endregion
	
	#region SLIDER METHODS
	/// <summary>
	/// Stores a slider's geometry relative to the origin of message box mbID. Handle_Sliders reads
	/// the _h positions when currentBoardOrientation is 1 and the _v positions otherwise, while
	/// width and height are shared by both.
	/// </summary>
	public void Set_Slider_Variables(byte sliderID, float x_h, float y_h, float x_v, float y_v, float width, float height, float imageHalfWidth, ushort mbID){
		gameSliders[sliderID].posX_h = x_h;
		gameSliders[sliderID].posY_h = y_h;
		gameSliders[sliderID].posX_v = x_v;
		gameSliders[sliderID].posY_v = y_v;
		gameSliders[sliderID].width = width;
		gameSliders[sliderID].height = height;
		gameSliders[sliderID].imageHalfWidth = imageHalfWidth;
		gameSliders[sliderID].mbID = mbID;
	}
	
	/// <summary>
	/// The range is inclusive, so (0, 1) changes both sliders.
	/// </summary>
	public void Set_Sliders_Status(ushort startID, ushort endID, bool status){
		for(ushort i=startID; i<=endID; i++){
			gameSliders[i].enabled = status;
		}
	}
	
	/// <summary>
	/// value is a fraction of the slider's width. For example, with width 200, 0.75 gives a
	/// position of 150, and 1.0000001 would give just over 200 and is clamped to 200.
	/// </summary>
	public void Set_Sliders_Value(ushort sliderID, float value){
		if(value<0){ //fix floating point error
			value = 0;
		}
		gameSliders[sliderID].curPosition = gameSliders[sliderID].width * value;
		
		//fix floating point error
		if(gameSliders[sliderID].curPosition > gameSliders[sliderID].width){
			gameSliders[sliderID].curPosition = gameSliders[sliderID].width;
		}
	}
	
	/// <summary>
	/// Converts the pointer to coordinates local to each slider's message box and tests sliders 0
	/// and 1 in order. The first enabled slider whose rectangle contains the point takes the new
	/// position and reports it, and the method returns. For example, with posX_h 40, width 200 and
	/// a local x of 140, curPosition becomes 100 and Slider_Moved gets 0.5.
	/// </summary>
	public void Handle_Sliders(float x1, float y1){
		float sliderX, sliderY;
		ushort i;
		
		if(currentBoardOrientation==1){
			for(i=0; i<2; i++){
				if(gameSliders[i].enabled){
					// Only y is corrected by screenCoordAdjustY here; the box's x is subtracted
					// unchanged.
					sliderX = x1-messageBoxes[gameSliders[i].mbID].x;
					sliderY = y1-(messageBoxes[gameSliders[i].mbID].y-screenCoordAdjustY);
					if(sliderX>= gameSliders[i].posX_h){
						if(sliderY>= gameSliders[i].posY_h){
							if(sliderX <= gameSliders[i].posX_h + gameSliders[i].width ){
								if(sliderY <= gameSliders[i].posY_h + gameSliders[i].height ){
									gameSliders[i].curPosition = sliderX-gameSliders[i].posX_h;
									if(gameSliders[i].curPosition<0){
										gameSliders[i].curPosition=0;
									}
									else if(gameSliders[i].curPosition>gameSliders[i].width){
										gameSliders[i].curPosition = gameSliders[i].width;
									}
									Slider_Moved(i, gameSliders[i].curPosition/gameSliders[i].width);
									return;
								}
							}
						}
					}
				}
			}
		}
		else{
			// Same hit test, using the positions for the other orientation.
			for(i=0; i<2; i++){
				if(gameSliders[i].enabled){
					sliderX = x1-messageBoxes[gameSliders[i].mbID].x;
					sliderY = y1-(messageBoxes[gameSliders[i].mbID].y-screenCoordAdjustY);
					if(sliderX>= gameSliders[i].posX_v){
						if(sliderY>= gameSliders[i].posY_v){
							if(sliderX <=gameSliders[i].posX_v + gameSliders[i].width ){
								if(sliderY <= gameSliders[i].posY_v + gameSliders[i].height ){
									gameSliders[i].curPosition = sliderX-gameSliders[i].posX_v;
									if(gameSliders[i].curPosition<0){
										gameSliders[i].curPosition=0;
									}
									else if(gameSliders[i].curPosition>gameSliders[i].width){
										gameSliders[i].curPosition = gameSliders[i].width;
									}
									Slider_Moved(i, gameSliders[i].curPosition/gameSliders[i].width);
									return;
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Slider 0 sets the sound volume and slider 1 the music volume. A fraction below 0.01 turns
	/// that channel off, but the volume is still stored.
	/// </summary>
	public void Slider_Moved(ushort sliderID, float percent){
		switch(sliderID){
			case 0: //sounds
				gameSoundEnabled=true;
				if(percent<0.01f){
					gameSoundEnabled=false;
				}
				prevSoundSliderValue = percent;
				soundVolume = percent;
				Set_Sounds_To_Current_Volume();
				break;
			case 1: //music
				musicAudioSource.volume = percent;
				musicVolume = percent;
				// Set_Music_Status is called only when the on or off state flips. Dragging from
				// 0.3 to 0.005 stops the music once, and dragging from 0.005 to 0.2 starts it
				// again.
				bool prevMusicEnabled = musicEnabled;
				musicEnabled=true;
				
				if(percent<0.01f){
					musicEnabled=false;
				}
				
				if(prevMusicEnabled!=musicEnabled){
					Set_Music_Status(musicEnabled);
				}
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Steps the slider by a fraction of its width, then clamps and reports it. For example, with
	/// width 200, position 190 and +0.1, the position becomes 210, is clamped to 200, and
	/// Slider_Moved receives 1.0.
	/// </summary>
	public void Move_Slider(ushort sliderID, float percent){
		gameSliders[sliderID].curPosition += gameSliders[sliderID].width*percent;
		
		if(gameSliders[sliderID].curPosition>gameSliders[sliderID].width){
			gameSliders[sliderID].curPosition = gameSliders[sliderID].width;
		}
		else if(gameSliders[sliderID].curPosition<0){
			gameSliders[sliderID].curPosition = 0;
		}
		
		Slider_Moved(sliderID, gameSliders[sliderID].curPosition/gameSliders[sliderID].width);
	}
	
	/// <summary>
	/// The loop covers only continualSound[0]; after it the main sound source gets the same volume.
	/// </summary>
	public void Set_Sounds_To_Current_Volume(){
		for(ushort i=0; i<1; i++){
			continualSound[i].volume = soundVolume;
		}
		_AudioSource.volume = soundVolume;
	}
	#endregion
	
	#region MESSAGE BOX METHODS
	/// <summary>
	/// First pass: adopts the first active box as current if none is set, and rebuilds
	/// messageBoxOnScreen from the modal values of the active boxes. Boxes that a player is
	/// currently showing as a player box are left out. Second pass: feeds input to the current box
	/// only once its wait time has run out.
	/// </summary>
	public void Handle_Message_Boxes(bool usingMouse){
		messageBoxOnScreen=0;
		bool skipMessageBox;
		byte i;
		sbyte playerIndex;
		ushort j, k;
		
		for(j=0; j<NUM_MESSAGE_BOXES; j++){
			if(messageBoxes[j].active){
				// With no current box (NUM_MESSAGE_BOXES), the first active box becomes
				// current.
				if(curMessageBox >= NUM_MESSAGE_BOXES){
					curMessageBox = j;
				}
				skipMessageBox = false;
				// A box whose ID matches an active player box belongs to that player, and
				// Handle_Player_Message_Box handles it.
				for(k=0; k<2; k++){
					if(players[k].curMessageBoxID==j && players[k].messageBox.active){
						skipMessageBox = true;
						break;
					}
				}
				if(!skipMessageBox){
					messageBoxOnScreen |= messageBoxes[j].modal;
				}
			}
		}
		
		if(curMessageBox<NUM_MESSAGE_BOXES){
			for(j=0; j<2; j++){
				if(players[j].curMessageBoxID == curMessageBox && players[j].messageBox.active){
					//skip current message box & handle the player based message box only
					return;
				}
			}

			// Input is ignored while the box's time builds up. For example, with waitTimer 0.5 and
			// frames of 0.016 s, about 32 frames pass before input is accepted.
			if(messageBoxes[curMessageBox].curWaitTime<messageBoxes[curMessageBox].waitTimer){
				messageBoxes[curMessageBox].curWaitTime += frametime;
			}
			else{
				// A box bound to a user reads one player only. A negative playerIndex falls back
				// to the primary player, then the secondary player, then index 0.
				if(messageBoxes[curMessageBox].boundToUser){
					playerIndex = messageBoxes[curMessageBox].playerIndex;
					if(playerIndex<0){
						if(primaryPlayerIndex>-1){
							playerIndex=primaryPlayerIndex;
						}
						else if(secondaryPlayerIndex>-1){
							playerIndex=secondaryPlayerIndex;
						}
						else{ //bug fix: if no players current exist (when in the options menu)
							playerIndex=0;
						}
					}

					// Input is taken in priority order: back (the back key or the B-released bit),
					// then a released left click, then d-pad navigation, so one frame triggers at
					// most one action.
					if(players[Get_Player_ID(playerIndex, 0)].backKeyPressed || (gameButtonPress[playerIndex]&(BUTTON_BIT_B_RELEASED))>0){
						Hardware_Back_Button_Pressed(playerIndex, curMessageBox);
					}
					else if(mouseButtonLeftReleased[playerIndex]){
						// With a mouse, the pointer is converted into box-local coordinates and
						// hit-tested against the buttons. Without one, the box's current selection
						// is clicked.
						if(usingMouse){
							Handle_Button_Press(playerIndex, Get_Button(-1,
							                                            globalMousePositionX[playerIndex]-(messageBoxes[curMessageBox].x-screenCoordAdjustX),  
						     	                   							globalMousePositionY[playerIndex]-(messageBoxes[curMessageBox].y-screenCoordAdjustY) ) );
						}
						else{
							Handle_Message_Box_Button_Click(curMessageBox);
						}
					}
					else if(DPadNavigation[playerIndex]){
						Handle_Message_Box_Button_Navigation(curMessageBox);
					}
					// The click flags are cleared after handling so that the same release is not
					// used again on the next frame.
					mouseButtonLeftReleased[playerIndex]=false;	
					mouseButtonLeftPressed[playerIndex]=false;	
				}
				else{
					// An unbound box accepts input from each of the two player slots that maps to
					// a valid index, so both players can act on it in one frame.
					for(i=0; i<2; i++){
						if((playerIndex = Get_Player_Index(i))>-1){
							if(players[Get_Player_ID(playerIndex, 0)].backKeyPressed || (gameButtonPress[playerIndex]&(BUTTON_BIT_B_RELEASED))>0){
								Hardware_Back_Button_Pressed(playerIndex, curMessageBox);
							}
							else if(mouseButtonLeftReleased[playerIndex]){
								if(usingMouse){
									Handle_Button_Press(playerIndex, Get_Button(-1, 
								    	                                        globalMousePositionX[playerIndex]-(messageBoxes[curMessageBox].x-screenCoordAdjustX),  
										                                		globalMousePositionY[playerIndex]-(messageBoxes[curMessageBox].y-screenCoordAdjustY) ) );
								}
								else{
									Handle_Message_Box_Button_Click(curMessageBox);
								}
							}
							else if(DPadNavigation[playerIndex]){
								Handle_Message_Box_Button_Navigation(curMessageBox);
							}
							mouseButtonLeftReleased[playerIndex]=false;	
							mouseButtonLeftPressed[playerIndex]=false;		
						}
					}
				}
			}
		}
	}
	#endregion
	
	#region USER MESSAGE BOXES METHODS
	/// <summary>
	/// Routes input for the box a player owns, with the same timer and input order as the shared
	/// boxes. Unlike Handle_Message_Boxes, it reacts to mouseButtonLeftPressed rather than to a
	/// release.
	/// </summary>
	public void Handle_Player_Message_Box(byte playerID, sbyte playerIndex, bool usingMouse){
		ushort mbID = players[playerID].curMessageBoxID;
		
		if(messageBoxes[mbID].curWaitTime<messageBoxes[mbID].waitTimer){
			messageBoxes[mbID].curWaitTime += frametime;
		}
		else{
			if(players[playerID].backKeyPressed || (gameButtonPress[playerIndex]&(BUTTON_BIT_B_RELEASED))>0){
				Hardware_Back_Button_Pressed(playerIndex, players[playerID].curMessageBoxID);
			}
			else if(mouseButtonLeftPressed[playerIndex]){
				if(usingMouse){
					Handle_Button_Press(playerIndex, Get_Button(-1, 
				                                     			globalMousePositionX[playerIndex]-(messageBoxes[mbID].x-screenCoordAdjustX),  
						                             			globalMousePositionY[playerIndex]-(messageBoxes[mbID].y-screenCoordAdjustY) ) );
				}
				else{
					Handle_Message_Box_Button_Click(players[playerID].curMessageBoxID);
				}
			}
			else if(DPadNavigation[playerIndex]){
				Handle_Message_Box_Button_Navigation(players[playerID].curMessageBoxID);
			}
			
			mouseButtonLeftReleased[playerIndex]=false;	
			mouseButtonLeftPressed[playerIndex]=false;	
		}
	}
	#endregion
	
	#region MESSAGE BOX BUTTON HANDLING METHODS
	/// <summary>
	/// Moves the selection inside the box that has focus, playing sound 18 on each call. Only the
	/// box's own playerIndex is read, so a box with a negative playerIndex does not react. A d-pad
	/// direction matches only when it is the sole bit in gameButtonPress, while stick presses are
	/// checked on their own.
	/// </summary>
	public void Handle_Message_Box_Button_Navigation(ushort messageBox){		
		Play_Sound_By_Index(18, 2);
		
		switch(messageBox){
			case 2: //pause menu
				// Declared in the first case but in scope for the whole switch; each case assigns
				// it before reading it.
				sbyte playerIndex;
				if((playerIndex=messageBoxes[2].playerIndex)>-1){
					if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_RIGHT) || stickRightPressed[playerIndex]){
						// Boxes with two buttons toggle 0 and 1. Left on button 0 goes to 1
						// through the ternary, and (1-1)%2 gives 0.
						messageBoxes[2].curButton = (byte)((messageBoxes[2].curButton+1)%2);
					}
					else if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_LEFT) || stickLeftPressed[playerIndex]){
						messageBoxes[2].curButton = (byte)(messageBoxes[2].curButton>0 ? (messageBoxes[2].curButton-1)%2 : 1);
					}
				}
				break;
			case 16: //confirm exit message box
				if((playerIndex=messageBoxes[16].playerIndex)>-1){
					if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_RIGHT) || stickRightPressed[playerIndex]){
						messageBoxes[16].curButton = (byte)((messageBoxes[16].curButton+1)%2);
					}
					else if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_LEFT) || stickLeftPressed[playerIndex]){
						messageBoxes[16].curButton = (byte)(messageBoxes[16].curButton>0 ? (messageBoxes[16].curButton-1)%2 : 1);
					}
				}
				break;
			case 7: //credits menu
				if((playerIndex=messageBoxes[7].playerIndex)>-1){
					if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_RIGHT) || stickRightPressed[playerIndex]){
						messageBoxes[7].curButton = (byte)((messageBoxes[7].curButton+1)%2);
					}
					else if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_LEFT) || stickLeftPressed[playerIndex]){
						messageBoxes[7].curButton = (byte)(messageBoxes[7].curButton>0 ? (messageBoxes[7].curButton-1)%2 : 1);
					}
				}
				break;
			case 15: //reset message box
				if((playerIndex=messageBoxes[15].playerIndex)>-1){
					if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_RIGHT) || stickRightPressed[playerIndex]){
						messageBoxes[15].curButton = (byte)((messageBoxes[15].curButton+1)%2);
					}
					else if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_LEFT) || stickLeftPressed[playerIndex]){
						messageBoxes[15].curButton = (byte)(messageBoxes[15].curButton>0 ? (messageBoxes[15].curButton-1)%2 : 1);
					}
				}
				break;
			// Up and down switch uiOptionsCurItem between sound (0) and music (1). Right and left
			// move that item's slider by 10% of its width through Move_Slider.
			case 1: //options menu
				if((playerIndex=messageBoxes[1].playerIndex) >-1){
					if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_UP) || stickUpPressed[playerIndex]){
						uiOptionsCurItem = (byte)(uiOptionsCurItem>0 ? (uiOptionsCurItem-1)%2 : 1);
					}
					else if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_DOWN) || stickDownPressed[playerIndex]){
						uiOptionsCurItem = (byte)((uiOptionsCurItem+1)%2);
					}
					else if((gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_RIGHT) || stickRightPressed[playerIndex]){
						switch(uiOptionsCurItem){
						case 0:
							Move_Slider(0, .1f);
							break;
						case 1:
							Move_Slider(1, .1f);
							break;
						}
					}
					else if((gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_LEFT) || stickLeftPressed[playerIndex]){
						switch(uiOptionsCurItem){
						case 0:
							Move_Slider(0, -.1f);
							break;
						case 1:
							Move_Slider(1, -.1f);
							break;
						}
					}
				}
				break;
			case 13: //main menu
				if((playerIndex=messageBoxes[13].playerIndex)>-1){
					if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_UP) || stickUpPressed[playerIndex]){
						// The four menu items wrap around: up from 0 goes to 3, and down from 3
						// goes to 0.
						uiMainMenuCurItem = (byte)(uiMainMenuCurItem>0 ? (uiMainMenuCurItem-1)%4 : 3);
					}
					else if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_DOWN) || stickDownPressed[playerIndex]){
						uiMainMenuCurItem = (byte)((uiMainMenuCurItem+1)%4);
					}
				}
				break;
			case 14: //confirm reset message box
				if((playerIndex=messageBoxes[14].playerIndex)>-1){
					// Both buttons can be reached only when var2 equals 1; otherwise any
					// navigation forces the selection to button 1.
					if(messageBoxes[14].var2 == 1f){
						if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_RIGHT) || stickRightPressed[playerIndex]){
							messageBoxes[14].curButton = (byte)((messageBoxes[14].curButton+1)%2);
						}
						else if( (gameButtonPress[playerIndex] == BUTTON_BIT_DPAD_LEFT) || stickLeftPressed[playerIndex]){
							messageBoxes[14].curButton = (byte)(messageBoxes[14].curButton>0 ? (messageBoxes[14].curButton-1)%2 : 1);
						}
					}
					else{
							messageBoxes[14].curButton = 1;
					}
				}
				break;
			default: break;
		}
	}
	
	/// <summary>
	/// Turns the focused box's current selection into an action, mostly by passing a fixed button
	/// ID to Handle_Button_Press on behalf of the box's player.
	/// </summary>
	public void Handle_Message_Box_Button_Click(ushort messageBox){
		sbyte playerIndex = messageBoxes[messageBox].playerIndex;
		switch(messageBox){
			case 2://pause menu
				switch(messageBoxes[2].curButton){
				case 0: //quit to map
					Handle_Button_Press(playerIndex, 16);
					break;
				case 1: //quit toy factory
					Handle_Button_Press(playerIndex, 17);
					break;
				default: break;
				}
				break;
			case 16://confirm exit message box
				// Button 0 asks the app to quit; either button then closes the box.
				if(messageBoxes[16].curButton == 0){
					needToQuit = true;
				}
				Close_Message_Box(MESSAGE_BOX_EXIT_APPLICATION);
				break;
			case 14: //confirm reset message box
				switch(messageBoxes[14].curButton){
				case 0: //confirm
					Handle_Button_Press(playerIndex, 38);
					break;
				case 1: //cancel
					Handle_Button_Press(playerIndex, 39);
					break;
				default: break;
				}
				break;
			case 6: //help menu
				// While curHelpScreen is below 2, a click goes to the next help page; on the last
				// page it closes help.
				if(curHelpScreen<2){ //if we're on the first two, move to the next screen
					Handle_Button_Press(playerIndex, 7);
				}
				else{ //otherwise close the message box
					Handle_Button_Press(playerIndex, 8);
				}
				break;
			case 1: //options menu
				switch(uiOptionsCurItem){
				case 0: //credits
					Handle_Button_Press(playerIndex, 35);
					break;
				case 1: //back
					Handle_Button_Press(playerIndex, 36);
					break;
				default: break;
				}
				break;
			case 13: //main menu
				switch(uiMainMenuCurItem){
				case 0: //resume
					Close_Message_Box(MESSAGE_BOX_MENU);
					break;
				case 1://options
					Close_Message_Box(MESSAGE_BOX_MENU);
					Show_Message_Box(playerIndex, MESSAGE_BOX_OPTIONS, false);
					break;
				case 2://help
					Close_Message_Box(MESSAGE_BOX_MENU);
					Show_Message_Box(playerIndex, MESSAGE_BOX_HELP, false);
					break;
				// The confirmation box opens on top of the menu without closing it, so the menu
				// becomes its previousMessageBox and regains focus if the confirmation is closed.
				case 3://quit
					Show_Message_Box(playerIndex, MESSAGE_BOX_QUIT_TO_MAP_SCREEN, false);
					break;
				default:
					break;
				}
				break;
			case 0: //tutorial prompt message box
				Handle_Button_Press(playerIndex, 37);
				break;
			case 10: //level complete message box
				Handle_Button_Press(playerIndex, 14);
				break;
			case 8: //game complete message box
				Handle_Button_Press(playerIndex, 29);
				break;
		 	case 9: //level failed message box
				Handle_Button_Press(playerIndex, 5);
				break;
			case 7: //credits menu
				switch(messageBoxes[7].curButton){
					case 0: //open studio website button
						Handle_Button_Press(playerIndex, 27);
						break;
					case 1://open logo animation website button
						Handle_Button_Press(playerIndex, 28);
						break;
					default: break;
				}
				break;
			case 15: //reset message box
				switch(messageBoxes[15].curButton){
					case 0: //yes button
						Handle_Button_Press(playerIndex, BUTTON_PURCHASE_GAME_YES);
						break;
					case 1: //no button
						Handle_Button_Press(playerIndex, 41);
						break;
					default: break;
				}
				break;
			case 12: //restore purchases failed
				// Closes whichever box is current, not the messageBox argument.
				Close_Message_Box(curMessageBox);
				break;
			default:
				break;
		}
		
	}
	#endregion
	
	#region MESSAGE BOX OPEN/CLOSE METHODS
	/// <summary>
	/// Does nothing for an out-of-range or already active ID, so a box is never entered twice in
	/// the rendering order. Otherwise the box takes focus, remembers the box it took focus from,
	/// goes to the front of the rendering order and enables its buttons.
	/// </summary>
	public void Show_Message_Box(sbyte playerIndex, ushort mbID, bool showCloseButton){
		if(mbID>= NUM_MESSAGE_BOXES || messageBoxes[mbID].active){
			return;
		}
		messageBoxes[mbID].playerIndex = playerIndex;
		messageBoxes[mbID].curWaitTime = 0;
		messageBoxes[mbID].previousMessageBox = NUM_MESSAGE_BOXES;

		// A box never records itself as its own previous box; with no current box it keeps
		// NUM_MESSAGE_BOXES.
		if(curMessageBox<NUM_MESSAGE_BOXES && curMessageBox != mbID){
			messageBoxes[mbID].previousMessageBox = curMessageBox;
		}	
		
		curMessageBox = mbID;
		
		Set_Message_Box_Rendering(mbID, true);
		
		messageBoxes[mbID].active = true;
		messageBoxOnScreen |= messageBoxes[mbID].modal;

		messageBoxes[mbID].showButtonX = showCloseButton;
		
		// Only IDs below 42 are real buttons, matching the 0 to 41 range the screen switches
		// disable.
		if(messageBoxes[mbID].buttonID< 42){
			Set_Button_Status(messageBoxes[mbID].buttonID, messageBoxes[mbID].buttonID, true);
		}
		
		switch(mbID){
			case 1:
				Set_Sliders_Status(0, 1, true);
				// A disabled channel shows its slider at 0 while the stored volume is kept.
				if(gameSoundEnabled){
					Set_Sliders_Value(0, soundVolume);
				}
				else{
					Set_Sliders_Value(0, 0);
				}
				if(musicEnabled){
					Set_Sliders_Value(1, musicVolume);
				}
				else{
					Set_Sliders_Value(1, 0);
				}
				Set_Button_Group_Status(BUTTON_GROUP_MAIN_MENU_OPTIONS, true);
				break;
			case 2: //pause menu
				Set_Button_Group_Status(BUTTON_GROUP_GAMEPLAY, false);
				Set_Button_Group_Status(BUTTON_GROUP_EXIT_GAME, true);
				break;
			case 4: //onscreen renderablemessage box
				break;
			case 5: //unlock prompt
				Set_Button_Group_Status(BUTTON_GROUP_GAMEPLAY, false);
				Set_Button_Group_Status(BUTTON_GROUP_GAME_PURCHASE_MOVES, true);
				break;
			case 6: //help menu
				curHelpScreen=0;
				Set_Button_Group_Status(BUTTON_GROUP_HELP_SCREEN, true);
				Set_Button_Status(8, 8, false);
				break;
			case 7: //credits menu
				Set_Button_Group_Status(BUTTON_GROUP_GAMEPLAY, false);
				Set_Button_Group_Status(BUTTON_GROUP_GAME_RETRY, true);
				break;
			case 8:
				Set_Button_Group_Status(BUTTON_GROUP_GAMEPLAY, false);
				enableLevelCompleteNextButton = false;
				break;
			case 9: //level failed
				Set_Button_Status(5, 5, true);
				break;
			case 3://store message box
				Set_Button_Status(23, 23, true);
				Set_Button_Status(24, 24, true);
				break;
			case 12: //restore purchases failed
				Set_Button_Status(37, 37, true);
				break;
		}
		
	}
	
	/// <summary>
	/// Marks the box inactive and rebuilds the modal flag from every box still active, this time
	/// without leaving out player boxes. It then restores focus, removes the box from the rendering
	/// order and undoes the button setup for that box.
	/// </summary>
	public void Close_Message_Box(ushort mbID){
		ushort i;
		ushort modal = 1;
		if(mbID>= NUM_MESSAGE_BOXES){
			return;
		}
		
		messageBoxes[mbID].active = false;
		
		messageBoxOnScreen=0;
		for(i=0; i<NUM_MESSAGE_BOXES;i++){
			if(messageBoxes[i].active){
				messageBoxOnScreen |= messageBoxes[i].modal;
			}
		}
		
		// The current box returns to whichever was current when this one opened, or to
		// NUM_MESSAGE_BOXES if none.
		curMessageBox = messageBoxes[mbID].previousMessageBox;
		Set_Message_Box_Rendering(mbID, false);
		
		if(messageBoxes[mbID].buttonID< 42){
			Set_Button_Status(messageBoxes[mbID].buttonID, messageBoxes[mbID].buttonID, false);
		}
		
		switch(mbID){
			case 1: //options menu
				Set_Button_Group_Status(BUTTON_GROUP_MAIN_MENU_OPTIONS, false);
				Set_Sliders_Status(0, 1, false);
				Save_User_Settings();
				Play_Sound_By_Index(18, 0);
				break;
			case 2: //pause menu
				Set_Button_Group_Status(BUTTON_GROUP_EXIT_GAME, false);
				break;
			case 5: //unlock prompt
				Set_Button_Group_Status(BUTTON_GROUP_GAME_PURCHASE_MOVES, false);
				Set_Purchase_Tool_Buttons_Status();
				Set_Button_Status(0, 0, true);
				break;
			case 6: //help menu
				if(toyFactoryGameState==GAME_STATE_MAIN_SCREEN){
					Set_Button_Status(10, BUTTON_0_ABOUT, true);
				}
				else{
					Set_Purchase_Tool_Buttons_Status();
					Set_Button_Status(0, 0, true);
				}
				Set_Button_Group_Status(BUTTON_GROUP_HELP_SCREEN, false);
				Play_Sound_By_Index(18, 0);
				break;
			case 7: //credits menu
				Set_Button_Group_Status(BUTTON_GROUP_GAME_RETRY, false);
				Set_Purchase_Tool_Buttons_Status();
				Set_Button_Status(0, 0, true);
				break;
			case 8:
				Set_Button_Status(29, 29, false);
				break;
			case 9: //level failed
				Set_Button_Status(5, 5, false);
				
				// After a level fails, a pending tutorial takes priority. Otherwise hint numbers 0
				// to 3 are each shown once. For example, hintToShow 2 shifts the local modal value
				// from 1 to 4; if bit 4 is not yet in shownHints, it is set and the hint box opens
				// with a close button.
				if(showTutorial){ //when the user has quit the game mid-level
					Show_Message_Box(messageBoxes[mbID].playerIndex, MESSAGE_BOX_TUTORIAL, false);
				}
				else if(hintToShow<4){
					modal<<=hintToShow;
					
					if((modal & shownHints)==0){
						shownHints |= modal;
						Show_Message_Box(messageBoxes[mbID].playerIndex, MESSAGE_BOX_HINT, true);
					}
				}
				
				Set_Purchase_Tool_Buttons_Status();
				
				Play_Sound_By_Index(18, 0);
				break;
			case 0://tutorial prompt
				showTutorial = false;
				break;
			case 11: //temp animation1 box
				break;
			
			case 3://store message box
				Set_Button_Status(23, 23, false);
				Set_Button_Status(24, 24, false);
				break;
			case 10://level complete
			case 12: //restore purchases failed
			case 13:
				Play_Sound_By_Index(18, 0);
				break;
		}
	}
	
	/// <summary>
	/// Showing shifts entries 0 to 15 into 1 to 16 and puts mbID at index 0, so the array needs at
	/// least 17 entries and whatever was at index 16 is dropped.
	/// </summary>
	public void Set_Message_Box_Rendering(ushort mbID, bool activeRendering){
		ushort i, j;
		
		if(activeRendering){
			i = 16;
			j = 15;
			while(i > 0){
				messageBoxRenderingOrder[i] = messageBoxRenderingOrder[j];
				i-=1;
				j-=1;
			}
			messageBoxRenderingOrder[0] = mbID;
		}
		else{
			// Closing removes the entry by shifting the rest left and filling the last slot with
			// NUM_MESSAGE_BOXES.
			for(i = 0; i<NUM_MESSAGE_BOXES; i++){
				// After a match the shift takes i to the last index, so the outer loop ends and
				// only the first occurrence is removed.
				if(messageBoxRenderingOrder[i]==mbID){
					j = (ushort)(i+1);
					
					while(j<NUM_MESSAGE_BOXES){
						//shift 
						messageBoxRenderingOrder[i] = messageBoxRenderingOrder[j];
						i++;
						j++;
					}
					
					messageBoxRenderingOrder[i] = NUM_MESSAGE_BOXES;
				}
			}		
		}
	}
	
	/// <summary>
	/// Clears every shared box, the focus and the rendering order, and resets both players' boxes.
	/// Button states are left alone, so callers disable buttons themselves.
	/// </summary>
	public void Reset_Message_Boxes(){
		messageBoxOnScreen = 0;
		// NUM_MESSAGE_BOXES stands for "no box" in curMessageBox, previousMessageBox and the
		// rendering order.
		curMessageBox=NUM_MESSAGE_BOXES;
		ushort i;
		for(i=0; i<NUM_MESSAGE_BOXES; i++){
			messageBoxes[i].active = false;
			messageBoxes[i].previousMessageBox=NUM_MESSAGE_BOXES;
			messageBoxRenderingOrder[i] = NUM_MESSAGE_BOXES;
		}
		
		for(i=0; i<2; i++){
			// A player box ID of 0 is harmless here, because the skip checks in
			// Handle_Message_Boxes also require the player's box to be active.
			players[i].curMessageBoxID=0;
			players[i].messageBox.active = false;
			players[i].messageBox.previousMessageBox=NUM_MESSAGE_BOXES;
		}
	}
	
	/// <summary>
	/// Writes the player's private box fields into the shared slot named by that player's
	/// curMessageBoxID, replacing whatever that slot held. boundToUser is not among the copied
	/// fields, so the slot keeps its own value.
	/// </summary>
	public void Copy_Player_Message_Box_To_MessageBoxes(byte playerID){
		ushort messageBoxID = players[playerID].curMessageBoxID;
		messageBoxes[messageBoxID].active = players[playerID].messageBox.active;
		messageBoxes[messageBoxID].buttonID = players[playerID].messageBox.buttonID;
		messageBoxes[messageBoxID].curButton = players[playerID].messageBox.curButton;
		messageBoxes[messageBoxID].curWaitTime = players[playerID].messageBox.curWaitTime;
		messageBoxes[messageBoxID].dimensionsID = players[playerID].messageBox.dimensionsID;
		messageBoxes[messageBoxID].height = players[playerID].messageBox.height;
		messageBoxes[messageBoxID].modal = players[playerID].messageBox.modal;
		messageBoxes[messageBoxID].numButtons = players[playerID].messageBox.numButtons;
		messageBoxes[messageBoxID].playerIndex = players[playerID].messageBox.playerIndex;
		messageBoxes[messageBoxID].previousMessageBox = players[playerID].messageBox.previousMessageBox;
		messageBoxes[messageBoxID].renderScale = players[playerID].messageBox.renderScale;
		messageBoxes[messageBoxID].renderType = players[playerID].messageBox.renderType;
		messageBoxes[messageBoxID].showButtonX = players[playerID].messageBox.showButtonX; 
		messageBoxes[messageBoxID].var1 = players[playerID].messageBox.var1;
		messageBoxes[messageBoxID].var2 = players[playerID].messageBox.var2;
		messageBoxes[messageBoxID].waitTimer = players[playerID].messageBox.waitTimer;
		messageBoxes[messageBoxID].width = players[playerID].messageBox.width;
		messageBoxes[messageBoxID].x = players[playerID].messageBox.x;
		messageBoxes[messageBoxID].xHoriz = players[playerID].messageBox.xHoriz;
		messageBoxes[messageBoxID].xVert = players[playerID].messageBox.xVert;
		messageBoxes[messageBoxID].y = players[playerID].messageBox.y;
		messageBoxes[messageBoxID].yHoriz = players[playerID].messageBox.yHoriz;
		messageBoxes[messageBoxID].yVert = players[playerID].messageBox.yVert;
	}
	#endregion
}
