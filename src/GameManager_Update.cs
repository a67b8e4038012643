/*
 * Runs one frame once loading completes: hides every sprite, reads mouse and controller input,
 * quits after a right-click, then branches on configFileStatus. Status 0 runs play, 1 starts
 * reading the board config and moves to 2, 3 opens the map and 4 starts a game; rendering follows
 * every branch.
 */
using static OuyaSDK;
using System;
using UnityEngine;

public partial class GameManager : MonoBehaviour, IRequestPurchaseListener, IRequestReceiptsListener
{
	void Update()
	{
		if (!loadingComplete)
			return;

		UNITY_curSprite = 0;
		UNITY_curSpriteDepth = UNITY_numSprites;

		// First, reset sprites
		for (UInt16 i = 0; i < UNITY_numSprites; i++)
		{
			// Sprites stay hidden unless they are re-enabled while this frame is processed.
			gameSprites[i].gameObject.SetActive(false);
		}

		// Only one button event is handled per frame; a left press or release outranks a right
		// press.
		if (GetMouseButtonDown(0))
		{
			Set_Mouse_Button_Status(0, true);
		}
		else if (GetMouseButtonUp(0))
		{
			Set_Mouse_Button_Status(0, false);
		}
		else if (GetMouseButtonDown(1))
		{
			needToQuit = true;
		}

		// Poll controller input
		Controller_Update(); 

		Platform_Set_Mouse_Positions(Get_Position_X(), Get_Position_Y());
		
		if(needToQuit)
		{
			needToQuit = false;
			Application.Quit();
		}

		screenOrientation = 1; 
		byte boardToCheck = 0; 

		switch(configFileStatus)
		{
			case 0: // Make sure we have loaded all file data, then start game

				if(changeGameState)
				{
					changeGameState = false; 
					toyFactoryGameState = toyFactoryNewGameState; 
				}
				if(screenOrientation < 2)
				{
					boardToCheck = 1; 
				}

				// screenOrientation is 1, so boardToCheck is 1 and the layout is recomputed only
				// when the stored orientation differs from 1.
				if(currentBoardOrientation != boardToCheck)
				{
					currentBoardOrientation = boardToCheck; 
					Platform_ComputeOrientationMatrix(screenOrientation);
					Set_Board_Spacing();
				}

				frametime = Time.deltaTime; 

				Handle_Input();

				// Handle_Input may change the status; if it does, the boards skip processing this
				// frame.
				if(configFileStatus != 0)
					break; 	

				for (UInt16 i = 0; i < numActivePlayers; i++)
				{
					Process_Board((byte)i);
				}

				if(toyFactoryGameState != GAME_STATE_NORMAL_PLAY)
					break; 

				// The round timer pauses while a message box is shown and stops at zero.
				if(messageBoxOnScreen == 0)
				{
					roundCurrentTime -= frametime;
					if(roundCurrentTime < 0.0f)
					{
						roundCurrentTime = 0.0f;
					}
				}

				for(UInt16 i = 0; i < numActivePlayers; i++)
				{
					if(players[i].attackTimer > 0.0f)
					{
						players[i].attackTimer -= frametime; 
					}
				}

				Platform_Process_Particles(); 

				break;
			case 1: // Load file if necessary before starting
				// Status 2 has no case, so later frames only render while it holds.
				configFileStatus = 2;
				StartCoroutine(Game_Read_Board_Config_Contents());
				break;
			case 3: // Set up for menu
				Switch_To_Map_Screen();
				break;
			case 4: // Start game using current settings
				Switch_To_Game_Screen();
				Game_Load_Board_Config();
				Game_Reset_Board();
				break;
		}

		Platform_Render(); 
	}

	#region Input helpers
		private float Get_Position_X()
		{
			return Input.mousePosition.x;
		}

		private float Get_Position_Y()
		{
			return Input.mousePosition.y;
		}

		public bool GetMouseButtonDown(byte buttonID)
		{
			return Input.GetMouseButtonDown(buttonID);
		}

		private bool GetMouseButtonUp(byte buttonID)
		{
			return Input.GetMouseButtonUp(buttonID);
		}
	#endregion 
}
