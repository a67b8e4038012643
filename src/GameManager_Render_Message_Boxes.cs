/*
 * Draws every in-game message box and a few helpers for numbers and toy images. Render_Message_Box
 * works out the box's left edge and draws its frame. It then draws the text, sprites and
 * controller-button icons that belong to that box ID. Frames come either from Render_Box_Frame,
 * which tiles corner and border sprites counted in a dimensions entry, or from a modular layout of
 * messageBoxTextures stretched to the box's width and height. Layout reads shared GameManager
 * state such as messageBoxes, dimensions, players and menu selections. The tutorial box also
 * writes its arrow-animation fields, which advance by frametime on each call.
 */
using UnityEngine;

public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
	/// <summary>
	/// Draws one message box by ID in three stages. It first chooses adjustX, the left edge, from
	/// the screen state and the ID. It then draws the frame chosen by renderType, and finally the
	/// ID's contents. Text widths returned by the string renderers are reused to place controller
	/// icons right after labels. An ID with no case in the last switch gets a frame only.
	/// </summary>
	public void Render_Message_Box(ushort messageBoxID)
	{
		sbyte playerIndex;
		byte playerPairIDA;
		int j;
		int k;
		int numP;
		int dex;
		float adjustX;
		float startX;
		float rectVal;
		float nudgeBtn;
		float str1Scale;
		float str2Scale;
		float remainAlpha;
		float purchaseAlpha;
		float scoreLocationX;
		// The box's y is shifted into screen space by subtracting screenCoordAdjustY, and every
		// content offset below is relative to this value.
		float messageBoxY = messageBoxes [messageBoxID].y - screenCoordAdjustY;

		playerIndex = messageBoxes [messageBoxID].playerIndex;

		// Pair ID 0 of the box's owner indexes players[] for board motion, screenBottom and tools
		// in the contents below.
		playerPairIDA = Get_Player_ID (playerIndex, 0);

		// On the map and main screens the stored x is used as is, shifted into screen space.
		// Elsewhere x is computed per box, so the box sits over a board or at the screen centre.
		if (toyFactoryGameState == GAME_STATE_MAP_SCREEN || toyFactoryGameState == GAME_STATE_MAIN_SCREEN) {
			adjustX = messageBoxes [messageBoxID].x - screenCoordAdjustX;
		} else {
			switch (messageBoxID) {
			// Boxes 11, 14 and 2 are centred on the owner's board: the board centre minus half the
			// scaled box width. Example: boardStartingX 100, boardHalfWidth 400, halfWidth 300 and
			// renderScale 1 give adjustX 200.
			case 11:    

			case 14:    

			case 2:
				{
					adjustX = players [Get_Player_ID (messageBoxes [messageBoxID].playerIndex, 0)].boardStartingX + boardHalfWidth - dimensions [messageBoxes [messageBoxID].dimensionsID].halfWidth * messageBoxes [messageBoxID].renderScale;
				}
				break;

			case 8:
				{
					// The level-complete box starts centred on x 960 and moves over the board of a
					// player whose level is complete. It returns to 960 when both players
					// completed, and stays there when neither did.
					adjustX = 960f - dimensions [messageBoxes [messageBoxID].dimensionsID].halfWidth * messageBoxes [messageBoxID].renderScale;
					k = 0;
					numP = 0;

					while (k < 2) {
						if (players [k].levelComplete) {
							adjustX = players [k].boardStartingX + boardHalfWidth - dimensions [messageBoxes [messageBoxID].dimensionsID].halfWidth * messageBoxes [messageBoxID].renderScale;
							numP++;
						}
					    k++;
					}
					if (numP > 1) {
						adjustX = 960f - dimensions [messageBoxes [messageBoxID].dimensionsID].halfWidth * messageBoxes [messageBoxID].renderScale;
					}
				}
				break;

			case 13:    

			case 1:

				// The options and main-menu boxes use spacingWidth as the distance from x 960 to
				// their left edge instead of the scaled half width.
				adjustX = 960f - messageBoxes [messageBoxID].spacingWidth;
				break;

			default:

				// Any other ID is centred on x 960 using its scaled half width.
				adjustX = 960f - dimensions [messageBoxes [messageBoxID].dimensionsID].halfWidth * messageBoxes [messageBoxID].renderScale;
				break;
			}
		}

		Vector2 pos = new Vector2 ();

		// renderType 0 tiles a frame through Render_Box_Frame and 1 builds a stretchable frame
		// from messageBoxTextures. Any other value draws no frame, only the contents below.
		switch (messageBoxes [messageBoxID].renderType) {
		case 0:	//Simple, one-piece.

			Render_Box_Frame (messageBoxes [messageBoxID].dimensionsID, 
				messageBoxes [messageBoxID].renderScale, 
				adjustX, 
				messageBoxY);

			break;
		case 1:	//New, modular.
			{
				byte id = messageBoxes [messageBoxID].dimensionsID;

				pos.x = adjustX;
				pos.y = messageBoxY;

				// Rectangle coordinates are rounded to the nearest whole pixel with Floor(x +
				// 0.5), so 10.5 becomes 11 and 10.4 becomes 10. The background is drawn first so
				// the edges and corners cover its border, and it is one unit wider and taller than
				// backW and backH plus the box size.
				Rectangle rectangle = new Rectangle ();

				rectangle.X = (int)Mathf.Floor (pos.x + dimensions [id].backX + 0.5f);
				rectangle.Y = (int)Mathf.Floor (pos.y + dimensions [id].backY + 0.5f);
				rectangle.Width = dimensions [id].backW + messageBoxes [messageBoxID].width + 1;
				rectangle.Height = dimensions [id].backH + messageBoxes [messageBoxID].height + 1;

				Platform_Sprite_Draw_Scaled (
					messageBoxTextures [8], 
					rectangle,
					Color.white);

				// The top-left corner goes at the box origin, and the left edge below it is
				// stretched to the box's inner height.
				Platform_Sprite_Draw (
					messageBoxTextures [0], 
					pos,
					Color.white);

				// Here dimensions height and width act as the corner size. The left edge starts
				// under the corner, and the bottom row starts one inner height lower.
				pos.y += dimensions [id].height;

				rectangle.X = (int)Mathf.Floor (pos.x + 0.5f);
				rectangle.Y = (int)Mathf.Floor (pos.y + 0.5f);
				rectangle.Width = dimensions [id].spacerL;
				rectangle.Height = messageBoxes [messageBoxID].height;

				Platform_Sprite_Draw_Scaled (
					messageBoxTextures [1], 
					rectangle,
					Color.white);

				pos.y += messageBoxes [messageBoxID].height;

				Platform_Sprite_Draw (
					messageBoxTextures [2], 
					pos,
					Color.white);

				// The bottom edge starts right of the corner and stretches to the inner width. The
				// top edge below reuses the same X and Width and changes only Y and Height, so
				// both edges line up.
				pos.x += dimensions [id].width;

				rectangle.X = (int)Mathf.Floor (pos.x + 0.5f);
				rectangle.Y = (int)Mathf.Floor (pos.y + 0.5f);
				rectangle.Width = messageBoxes [messageBoxID].width;
				rectangle.Height = dimensions [id].spacerB;

				Platform_Sprite_Draw_Scaled (
					messageBoxTextures [3], 
					rectangle,
					Color.white);

				pos.y = messageBoxY;
				rectangle.Y = (int)Mathf.Floor (pos.y + 0.5f);
				rectangle.Height = dimensions [id].spacerT;

				Platform_Sprite_Draw_Scaled (
					messageBoxTextures [4], 
					rectangle,
					Color.white);

				// The right column starts with the top-right corner at the end of the top edge.
				pos.x += messageBoxes [messageBoxID].width;

				Platform_Sprite_Draw (
					messageBoxTextures [5], 
					pos,
					Color.white);

				// The optional button sprite is offset only in x from the top-right corner, and
				// that offset is undone afterwards so the right edge and bottom-right corner stay
				// aligned with the corner.
				if (messageBoxes [messageBoxID].showButtonX) {
					pos.x += dimensions [id].buttonXPosX;

					Platform_Sprite_Draw (
						messageBoxTextures [9], 
						pos,
						Color.white);

					pos.x -= dimensions [id].buttonXPosX;
				}

				pos.y += dimensions [id].height;

				rectangle.X = (int)Mathf.Floor (pos.x + 0.5f);
				rectangle.Y = (int)Mathf.Floor (pos.y + 0.5f);
				rectangle.Width = dimensions [id].spacerR;
				rectangle.Height = messageBoxes [messageBoxID].height;

				Platform_Sprite_Draw_Scaled (
					messageBoxTextures [6], 
					rectangle,
					Color.white);

				pos.y += messageBoxes [messageBoxID].height;

				Platform_Sprite_Draw (
					messageBoxTextures [7], 
					pos,
					Color.white);

			}
			break;
		}

		// Contents per ID, drawn at fixed offsets from adjustX and messageBoxY.
		switch (messageBoxID) {
		case 10:    //Credits

			Game_Render_String (uiStrings [STRING_TTF] + "\n" + uiStrings [STRING_VERSION] + "\nBluefinch Interactive\n" + uiStrings [STRING_FOR_SUPPORT],
				adjustX + 84,
				messageBoxY + 24, 
				0.46f, -1, 0.0f);

			// The returned width of the Close label places the controller icon 20 units past the
			// label's start plus that width, so the icon follows the end of the label whatever its
			// length.
			rectVal = Game_Render_String (
				uiStrings [STRING_CLOSE],
				adjustX + 755, 
				messageBoxY + 430, 
				0.52f, 
				-1, 
				0.0f);

			Platform_Sprite_Draw_Scaled_Rotated (
				UI_Button_Controller_2, 
				adjustX + 775 + rectVal, 
				messageBoxY + 502, Color.white, 
				0, new Vector2 (1f, 1f));

			break;

		case 1:     //Options

			Platform_Sprite_Draw (
				texMessageBoxMainMenu, 
				adjustX, 
				messageBoxY, 
				Color.white);

			// Each toggle is drawn as its outlined variant when uiOptionsCurItem selects it, 0 for
			// sound and 1 for music. The outline sprites take small negative offsets so they
			// surround the normal icon position.
			Game_Render_String (uiStrings [STRING_OPTIONS], adjustX + 455, messageBoxY, 0.66f, -1, 0);
			pos.x = adjustX + 220;
			pos.y = messageBoxY + 267;

			if (gameSoundEnabled) {
				if (uiOptionsCurItem == 0) {
					Platform_Sprite_Draw (
						texMessageBoxOptionsSoundOnOutline, 
						pos.x - 6, 
						pos.y - 8, 
						Color.white);
				} else {
					Platform_Sprite_Draw (
						texUI_Sound_On, 
						pos.x, 
						pos.y, 
						Color.white);
				}
			} else {
				if (uiOptionsCurItem == 0) {
					Platform_Sprite_Draw (
						texMessageBoxOptionsSoundOffOutline, 
						pos.x - 7, 
						pos.y - 9, 
						Color.white);
				} else {
					Platform_Sprite_Draw (
						texUI_Sound_Off, 
						pos.x, 
						pos.y, 
						Color.white);
				}
			}

			// The slider bar sits 143 right of and 40 below the sound icon. The knob is drawn 53
			// above the bar and centred on gameSliders[0].curPosition by subtracting its half
			// width.
			pos.x = pos.x + 143;
			pos.y = pos.y + 40;

			Platform_Sprite_Draw (
				texUI_Slider_Bar, 
				pos, 
				Color.white);

			pos.x = pos.x + gameSliders [0].curPosition - gameSliders [0].imageHalfWidth;
			pos.y = pos.y - 53;

			Platform_Sprite_Draw (
				texUI_Slider_Button, 
				pos, 
				Color.white);

			// This undoes the bar and knob offsets to return to the icon column. The net y change
			// is +40 - 53 + 158 = +145, so the music row sits 145 below the sound row, at
			// messageBoxY + 412.
			pos.x = pos.x - 143 - gameSliders [0].curPosition + gameSliders [0].imageHalfWidth;
			pos.y = pos.y + 158;       

			if (musicEnabled) {
				if (uiOptionsCurItem == 1) {
					Platform_Sprite_Draw (
						texMessageBoxOptionsMusicOnOutline, 
						pos.x - 8,  
						pos.y - 1, 
						Color.white);
				} else {
					Platform_Sprite_Draw (
						texUI_Music_On, 
						pos.x,  
						pos.y, 
						Color.white);
				}
			} else {
				if (uiOptionsCurItem == 1) {
					Platform_Sprite_Draw (
						texMessageBoxOptionsMusicOffOutline, 
						pos.x - 8,  
						pos.y - 7 , 
						Color.white);
				} else {
					Platform_Sprite_Draw (
						texUI_Music_Off, 
						pos.x,  
						pos.y, 
						Color.white);
				}
			}

			pos.x = pos.x + 143;
			pos.y = pos.y + 40;

			Platform_Sprite_Draw (
				texUI_Slider_Bar, 
				pos, 
				Color.white);

			pos.x = pos.x + gameSliders [1].curPosition - gameSliders [1].imageHalfWidth;
			pos.y = pos.y - 53;

			Platform_Sprite_Draw (
				texUI_Slider_Button, 
				pos, 
				Color.white);

			// After the music slider this lands at adjustX + 203 and messageBoxY + 544. Close is
			// therefore drawn at adjustX + 648, messageBoxY + 734.
			pos.x = pos.x - 160 - gameSliders [1].curPosition + gameSliders [1].imageHalfWidth;
			pos.y = pos.y + 145;  

			rectVal = Game_Render_String (
				uiStrings [STRING_CLOSE],
				pos.x + 445, 
				pos.y + 190, 
				0.52f, 
				-1, 
				0.0f);

			Platform_Sprite_Draw_Scaled_Rotated (
				UI_Button_Controller_2, 
				pos.x + 465 + rectVal, 
				pos.y + 262, Color.white, 
				0, new Vector2 (1f, 1f));
			break;

		case 2:     //Map Leaving // Try again

		case 16:
			// curButton 1 selects the second label and any other value selects the first. The
			// selected label has mapExitButtonScale multiplied into its 0.52 size and gets 0.30 as
			// the last argument, while the other keeps 0.52 and 0.
			if (messageBoxes [messageBoxID].curButton == 1) {

				str1Scale = 0.0f;
				str2Scale = 0.30f;
				remainAlpha = 1.0f;
				purchaseAlpha = mapExitButtonScale;

			} else {
				str1Scale = 0.30f;
				str2Scale = 0.0f;
				remainAlpha = mapExitButtonScale;
				purchaseAlpha = 1.0f;
			}

			Game_Render_String_Centered (
				uiStrings [STRING_EXIT_GAME], 
				adjustX + 322, 
				messageBoxY + 2, 
				0.52f, 
				-1, 
				0.0f);

			Game_Render_String (
				uiStrings [STRING_NEXT], 
				adjustX + 150, 
				messageBoxY + 125, 
				remainAlpha * 0.52f, 
				-1, 
				str1Scale);

			Game_Render_String (
				uiStrings [STRING_NO], 
				adjustX + 387, 
				messageBoxY + 125, 
				purchaseAlpha * 0.52f, 
				-1, 
				str2Scale);

			break;

		case 3:             //Purchase map 1

			// Fixed English strings are drawn here rather than uiStrings entries. The answer row
			// sits 165 below the question, and the second answer sits 400 to the right of the
			// first.
			pos.x = adjustX + 150;
			pos.y = messageBoxY + 95;

			Game_Render_String (
				"Unlock the next set of levels?", 
				pos.x, 
				pos.y, 
				0.46f, 
				-1, 
				0.0f);

			pos.x += -20;
			pos.y += 165;

			Game_Render_String (
				"Yes $0.99", 
				pos.x, 
				pos.y, 
				0.46f, 
				-1, 
				0.0f);

			pos.x += 400;

			Game_Render_String (
				"No Thanks", 
				pos.x, 
				pos.y, 
				0.46f, 
				-1, 
				0.0f);

			break;

		case 4:             //Purchase map 2

			// Box 4 draws only its frame.
			break;

		case 5:             //Purchase more moves or time

			pos.x = adjustX + 170;
			pos.y = messageBoxY + 105;

			// The heading depends on levelType: 0, 1 and 4 mention moves, and 2 and 3 mention
			// time. Any other type leaves the heading out, while the answers are still drawn.
			switch (levelType) {
			case 0:
			case 1:
			case 4:
				Game_Render_String ("Out of Moves\nPurchase More?", 
					pos.x, 
					pos.y, 
					0.52f, 
					-1, 
					0.0f);
				break;

			case 2:
			case 3:
				Game_Render_String ("Out of Time\nPurchase More?", 
					pos.x, 
					pos.y, 
					0.52f, 
					-1, 
					0.0f);
				break;
			}

			pos.x += -65;
			pos.y += 170;

			Game_Render_String (
				"Yes $0.99", 
				pos.x, 
				pos.y, 
				0.46f, 
				-1, 
				0.0f);

			pos.x += 385;

			Game_Render_String (
				uiStrings [STRING_END_GAME], 
				pos.x, 
				pos.y, 
				0.46f, 
				-1, 
				0.0f);

			break;

		case 6:             //How To Play - Three Screens

			// The help image is positioned by helpScreenX and helpScreenY, and the third screen's
			// image is raised 37 units. A curHelpScreen outside 0 to 2 draws no image or title.
			pos.x = adjustX + helpScreenX;
			pos.y = messageBoxY + helpScreenY;

			switch (curHelpScreen) {
			case 0:
				Platform_Sprite_Draw (texUI_Help_Screens [curHelpScreen], 
					pos, Color.white);
				Game_Render_String_Centered (
					uiStrings [STRING_SWAP_CRATES], 
					adjustX + 447,
					messageBoxY + 33, 
					0.575f, 
					-1, 
					0.0f);

				break;
			case 1:
				Platform_Sprite_Draw (texUI_Help_Screens [curHelpScreen], 
					pos, Color.white);
				Game_Render_String_Centered (
					uiStrings [STRING_SWAP_PARTS], 
					adjustX + 447,
					messageBoxY + 33, 
					0.575f, 
					-1, 
					0.0f);

				break;
			case 2:
				pos.y -= 37;
				Platform_Sprite_Draw (texUI_Help_Screens [curHelpScreen], 
					pos, Color.white);
				Game_Render_String_Centered (
					uiStrings [STRING_MOVE_COMPLETED], 
					adjustX + 447,
					messageBoxY + 33, 
					0.575f, 
					-1, 
					0.0f);

				break;
			}

			pos.x += helpScreenNextX;
			pos.y += helpScreenNextY;

			// Screens 0 and 1 show Next and any later screen shows Close, both starting at the
			// same point, with the icon placed after the label's returned width.
			if (curHelpScreen < 2) {   
				rectVal = Game_Render_String_Centered (
					uiStrings [STRING_NEXT], 
					adjustX + 565, 
					messageBoxY + 643, 
					0.575f, 
					-1, 
					0.0f);
			} else {
				rectVal = Game_Render_String_Centered (
					uiStrings [STRING_CLOSE], 
					adjustX + 565, 
					messageBoxY + 643, 
					0.575f, 
					-1, 
					0.0f);
			}
			
			Platform_Sprite_Draw_Scaled_Rotated (
				UI_Button_Controller_1, 
				adjustX + 585 + rectVal, 
				messageBoxY + 733, Color.white, 
				0, new Vector2 (1f, 1f));

			break;

		case 7:     //Level Exit

			// This uses the same focus scheme as boxes 2 and 16. The heading mentions time for
			// level types 2 and 3 and moves for every other type.
			if (messageBoxes [messageBoxID].curButton == 1) {
				str1Scale = 0.0f;
				str2Scale = 0.30f;
				remainAlpha = 1.0f;
				purchaseAlpha = mapExitButtonScale;
			} else {
				str1Scale = 0.30f;
				str2Scale = 0.0f;
				remainAlpha = mapExitButtonScale;
				purchaseAlpha = 1.0f;
			}

			switch (levelType) {
			case 2:
			case 3:
				Game_Render_String (uiStrings [STRING_OUT_OF_TIME], adjustX + 161,
					messageBoxY, 
					0.52f, 
					-1, 
					0.0f);
				break;

			default:
				Game_Render_String (uiStrings [STRING_OUT_OF_MOVES], 
					adjustX + 161,
					messageBoxY, 
					0.52f, 
					-1, 
					0.0f);
				break;
			}

			pos.x = adjustX + 182;
			pos.y = messageBoxY + 185;

			Game_Render_String (
				uiStrings [STRING_NEXT],
				pos.x, 
				pos.y, 
				remainAlpha * 0.52f,
				-1,
				str1Scale);

			pos.x += 275;

			Game_Render_String (
				uiStrings [STRING_NO],
				pos.x, 
				pos.y, 
				purchaseAlpha * 0.52f,
				-1,
				str2Scale);
			break;

		case 8: //new Level Complete 
			
			// This is the centre line for the level-complete contents, 375 units right of the
			// box's left edge.
			scoreLocationX = adjustX + 375f;

			// In gameMode 0 the single-player score is shown: the label is right-justified against
			// the centre line, and the number starts 15 * boardScale to its right.
			if (gameMode == 0) {
				
				Game_Render_String_Centered (
					uiStrings [STRING_LEVEL_COMPLETE], 
					scoreLocationX, 
					messageBoxY, 
					0.52f, 
					-1,
					0.0f);

				Game_Render_String_Right_Justified (
					uiStrings [STRING_SCOREBOARD], 
					scoreLocationX, 
					messageBoxY + 95, 
					0.52f, 
					-1f, 
					0);

				Game_Render_Number (playerScoreSP [controllingPlayerIndex], 
					scoreLocationX + 15 * boardScale, 
					messageBoxY + 95, 
					0.52f);
				
			} else {

				// In other modes the completed players are counted again. Two gives the tie
				// message, one gives that player's name over the win text, and none gives no
				// heading.
				numP = 0;

				for (k = 0; k < 2; k++) {
					if (players [k].levelComplete) {
						numP++;
					}
				}

				if (numP > 1) {
					Game_Render_String_Centered (
						uiStrings [STRING_TIE_GAME],
						scoreLocationX, 
						messageBoxY + 2,
						0.52f,
						-1,
						0);

				} else {
					for (k = 0; k < 2; k++) {
						if (players [k].levelComplete) {

							Game_Render_String_Centered (
								players [k].playerName + "\n" + uiStrings [STRING_WINS],
								scoreLocationX, 
								messageBoxY + 2,
								0.52f,
								-1,
								0);

							break;
						}
					}
				}
			}

			// Next and its icon appear only while enableLevelCompleteNextButton is set.
			if (enableLevelCompleteNextButton) {
				pos.y = messageBoxY + 195;

				rectVal =  Game_Render_String_Centered (uiStrings [STRING_NEXT], scoreLocationX, pos.y,
					0.52f, 
					-1,
					0.0f);

				Platform_Sprite_Draw_Scaled_Rotated (
					UI_Button_Controller_1, 
					scoreLocationX + rectVal + 15, 
					pos.y + 77, Color.white, 
					0, new Vector2 (1f, 1f));
			}

			break;

		case 9: //Pregame

			pos.x = adjustX + 125;
			pos.y = messageBoxY + 26;

			Game_Render_String (
				uiStrings [STRING_LEVEL_OBJECTIVE], 
				pos.x, 
				pos.y, 
				0.44f, 
				-1, 
				0.0f);

			// The objective text for each levelType is chained left to right by adding each
			// returned width to pos.x. Numbers are offset 10 right and 11 down from the label
			// position.
			switch (levelType) {
			case 0:

				pos.y += 85;

				pos.x += Game_Render_String (
					uiStrings [STRING_SCORE], 
					pos.x, 
					pos.y,
					0.44f,
					-1,
					0.0f);

				pos.x += Game_Render_Number (
					pointsToClearLevel, 
					pos.x + 10, 
					pos.y + 11, 
					0.4f);

				Game_Render_String (
					uiStrings [STRING_POINTS], 
					pos.x, 
					pos.y,
					0.44f, 
					-1, 
					0.0f);

				break;

			case 1:

				startX = pos.x;

				pos.y += 85;

				pos.x += Game_Render_String (
					uiStrings [STRING_MAKE_TOYS], 
					pos.x, 
					pos.y,
					0.44f,
					-1,
					0.0f);

				pos.x = startX;
				pos.y += 120;

				// Each level toy is drawn by stacking all of its part sprites at one point, and
				// the next toy starts uiToySpacing to the right. With zero level toys, no toy is
				// drawn.
				for (j = 0; j < numLevelToys; j++) {
					dex = levelToys [j];                                                           

					for (k = 0; k < toys [dex].numPieces; k++) {
						Platform_Sprite_Draw (
							toyPart [dex, k],
							pos, 
							Color.white);
					}
					pos.x += uiToySpacing;
				}
				break;

			case 2:

				startX = pos.x;

				pos.y += 85;

				pos.x += Game_Render_String (
					uiStrings [STRING_SCORE], 
					pos.x, 
					pos.y,
					0.44f,
					-1,
					0.0f);

				pos.x += Game_Render_Number (
					pointsToClearLevel, 
					pos.x + 10, 
					pos.y + 11, 
					0.4f);

				Game_Render_String (
					uiStrings [STRING_POINTS], 
					pos.x, 
					pos.y,
					0.44f, 
					-1, 
					0.0f);

				// The time line appears only in gameMode 0. It starts back at startX, 77 below the
				// score line, with the number 10 past the end of the label.
				if (gameMode == 0) {

					pos.y += 77;

					pos.x = startX + Game_Render_String (
						uiStrings [STRING_IN], 
						startX, 
						pos.y,
						0.44f,
						-1,
						0.0f) + 10;

					pos.x += Game_Render_Number (timeToClearLevel, 
						pos.x, 
						pos.y + 11, 
						0.4f);

					Game_Render_String (
						uiStrings [STRING_SECONDS], 
						pos.x, 
						pos.y,
						0.44f, 
						-1, 
						0.0f);

				}             
				break;

			case 3:

				startX = pos.x;

				pos.y += 85;

				pos.x += Game_Render_String (
					uiStrings [STRING_MAKE_TOYS], 
					pos.x, 
					pos.y,
					0.44f,
					-1,
					0.0f);

				// In gameMode 0 the time line is inserted and the toy row ends up 85 + 77 + 118 =
				// 280 below the objective. Otherwise the row sits 85 + 185 = 270 below it.
				if (gameMode == 0) { 

					Game_Render_String (
						uiStrings [STRING_IN], 
						pos.x, 
						pos.y,
						0.44f,
						-1,
						0.0f);

					pos.x = startX;
					pos.y += 77;
							
					pos.x += Game_Render_Number (
						timeToClearLevel, 
						pos.x, 
						pos.y + 9, 
						0.4f);

					Game_Render_String (
						uiStrings [STRING_SECONDS], 
						pos.x, 
						pos.y,
						0.44f, 
						-1, 
						0.0f);

					pos.y += 118;  

				} else {

					pos.y += 185;  
				}

				pos.x = startX;

				for (j = 0; j < numLevelToys; j++) {
					dex = levelToys [j];                                                           

					for (k = 0; k < toys [dex].numPieces; k++) {
						Platform_Sprite_Draw (
							toyPart [dex, k],
							pos, 
							Color.white);
					}
					pos.x += uiToySpacing;
				}
				break;

			case 4:

				// The stripes text is centred 300 right of the objective's x. The tape sprite then
				// sits 25 right of that start plus the text's returned value, 220 lower.
				pos.x += 300;
				pos.y += 105;

				pos.x += Game_Render_String_Centered (
					uiStrings [STRING_CLEAR_STRIPES], 
					pos.x, 
					pos.y,
					0.44f,
					-1,
					0.0f);

				pos.x -= 275;

				pos.y += 220;

				Platform_Sprite_Draw (
					tex_BoardSpace_Tape0, 
					pos,
					Color.white);

				break;
			}

			// Every pregame variant shares this Close label, with its icon 20 units past the
			// label's start plus its width.
			nudgeBtn = Game_Render_String(
				uiStrings[STRING_CLOSE],
				adjustX + 540, 
				messageBoxY + 284, 
				0.52f,
				-1, 
				0.0f);

			Platform_Sprite_Draw_Scaled_Rotated(
				UI_Button_Controller_2, 
				adjustX + 560 + nudgeBtn, 
				messageBoxY + 356, 
				Color.white, 
				0, 
				new Vector2(1f, 1f));

			break;

		case 0: //Tutorial Forward or Continue

			// This is the bouncing arrow offset: tutorialA moves by tutorialB * itemSpacing per
			// unit of frametime. Reaching itemSpacing clamps it and starts a pause of 1.0 in
			// tutorialC. After the pause, tutorialB becomes -3.5 to pull the arrow back. Going
			// below zero reflects the overshoot and sets the slower outward speed of 1.25.
			// Example: itemSpacing 100, frametime 0.02 and tutorialB 1.25 add 2.5 per call.
			if (arrowTimer <= 0) {

				if (tutorialC > 0) {
					tutorialC -= frametime;
					tutorialB = -3.5f;
				} else {
					tutorialA = tutorialA + frametime * itemSpacing * tutorialB;
					
					if (tutorialA > itemSpacing) {
						tutorialA = itemSpacing;
						tutorialC = 1.0f;
					} else if (tutorialA < 0) {
						tutorialA *= -1;
						tutorialB = 1.25f;
					}
				}
			} 

			// The arrow appears only after the owner's board has stopped moving for long enough.
			// Motion resets arrowTimer to 0.15, and still calls count it down by frametime until
			// it reaches zero.
			if (players [playerPairIDA].boardInMotion == 0) {

				if (arrowTimer <= 0) {

					switch (curTutorialStep) {
					case 0:

						pos.x = adjustX + 480;
						pos.y = messageBoxY + 155;

						Game_Render_String_Centered(
							uiStrings[STRING_SWAP_CRATES],
							pos.x,
							pos.y,
							0.52f,
							-1,
							0);

						// The arrow's x subtracts tutorialA, so the bounce moves it left. Step 0
						// uses players[0] with offsets scaled by boardScale, while steps 1 and 2
						// use BOARD_STARTING_X and unscaled offsets from the owner's screenBottom.
						pos.x = players[0].boardStartingX + boardSpaceAdjustX + 545 * boardScale - tutorialA * boardScale;
						pos.y = players[0].screenBottom - 466 * boardScale;

						Platform_Sprite_Draw(tex_Arrow_Left, pos, Color.white); 

						break;
					case 1:

						pos.x = adjustX + 480;
						pos.y = messageBoxY + 155;

						Game_Render_String_Centered(
							uiStrings[STRING_SWAP_PARTS],
							pos.x,
							pos.y,
							0.52f,
							-1,
							0);

						pos.x = BOARD_STARTING_X + boardSpaceAdjustX + 452 - tutorialA;
						pos.y = players[playerPairIDA].screenBottom - 226;

						Platform_Sprite_Draw(tex_Arrow_Left, pos, Color.white); 

						break;
					case 2:

						pos.x = adjustX + 480;
						pos.y = messageBoxY + 155;

						Game_Render_String_Centered(
							uiStrings[STRING_GET_TOYS],
							pos.x,
							pos.y,
							0.52f,
							-1,
							0);
						
						pos.x = BOARD_STARTING_X + boardSpaceAdjustX + 556 - tutorialA;
						pos.y = players[playerPairIDA].screenBottom - 111;

						Platform_Sprite_Draw(tex_Arrow_Left, pos, Color.white); 

						break;
					}
				} else {
					arrowTimer -= frametime;
				}
			} else {
				arrowTimer = 0.15f;
			}

			break;

		case 11:    //Out of moves, try again

			Game_Render_String_Centered (
				uiStrings [STRING_RESHUFFLING],
				adjustX + 480, 
				messageBoxY + 66, 
				0.52f, 
				-1, 
				0.0f);

			// The second line appears only while the owner's board has no possible moves left.
			if (players [playerPairIDA].noPossibleMovesRemain) {
				Game_Render_String_Centered (
					uiStrings [STRING_NO_POSSIBLE],
					adjustX + 480, 
					messageBoxY + 192, 
					0.45f, 
					-1, 
					0.0f);
			}
			break;

		case 12:    //Hint Messages

			pos.x = adjustX + 119;                 
			pos.y = messageBoxY + 18;                

			// Hint 0 shows all three tools for both players, six sprites in all. Hints 1 to 3 show
			// only the owner's tool at index hintToShow - 1. Tool sprites sit at their render
			// positions shifted by -151 and -36 from the box origin. Other hint numbers draw only
			// the Close label.
			switch (hintToShow) {
			case 0:
				Game_Render_String (
					gameHints [hintToShow].hintText, 
					pos.x, 
					pos.y, 
					0.381f,
					900.0f,
					0.0f);

				for (j = 0; j < 3; j++) {
					for (k = 0; k < 2; k++) {
						pos.x = adjustX - 151 + players[k].playerTools[j].renderX;
						pos.y = messageBoxY - 36 + players[k].playerTools[j].renderY;

						Platform_Sprite_Draw (
							players [k].playerTools [j].tex1,
							pos, 
							Color.white);
					}
				}
				break;

			case 1:
				Game_Render_String (
					gameHints [hintToShow].hintText, 
					pos.x, 
					pos.y, 
					0.381f,
					900.0f,
					0.0f);

				pos.x = adjustX - 151 + players[playerPairIDA].playerTools[0].renderX;
				pos.y = messageBoxY - 36 + players[playerPairIDA].playerTools[0].renderY;

				Platform_Sprite_Draw (
					players [playerPairIDA].playerTools [0].tex1,
					pos, 
					Color.white);

				break;

			case 2:
				Game_Render_String (
					gameHints [hintToShow].hintText, 
					pos.x, 
					pos.y, 
					0.381f,
					900.0f,
					0.0f);

				pos.x = adjustX - 151 + players [playerPairIDA].playerTools [1].renderX;
				pos.y = messageBoxY - 36 + players [playerPairIDA].playerTools [1].renderY;

				Platform_Sprite_Draw (
					players [playerPairIDA].playerTools [1].tex1,
					pos, 
					Color.white); 

				break;

			case 3:
				Game_Render_String (
					gameHints [hintToShow].hintText, 
					pos.x, 
					pos.y, 
					0.381f,
					900.0f,
					0.0f);

				pos.x = adjustX - 151 + players [playerPairIDA].playerTools [2].renderX;
				pos.y = messageBoxY - 36 + players [playerPairIDA].playerTools [2].renderY;

				Platform_Sprite_Draw (
					players [playerPairIDA].playerTools [2].tex1,
					pos, 
					Color.white); 

				break;
			}

			rectVal = Game_Render_String(
				uiStrings[STRING_CLOSE],
				adjustX + 730, 
				messageBoxY + 240, 
				0.52f,
				-1, 
				0.0f);

			Platform_Sprite_Draw_Scaled_Rotated(
				UI_Button_Controller_2, 
				adjustX + 750 + rectVal, 
				messageBoxY + 312, 
				Color.white, 
				0, 
				new Vector2(1f, 1f)); 

			break;

		case 13: //New Main Menu

			Platform_Sprite_Draw(
				texMessageBoxMainMenu, 
				adjustX, 
				messageBoxY, 
				Color.white);

			Game_Render_String(
				uiStrings[STRING_RESUME_GAME],
				adjustX + 292,
				messageBoxY + 161,
				0.57f,
				-1,
				0);

			Game_Render_String(
				uiStrings[STRING_OPTIONS],
				adjustX + 292,
				messageBoxY + 281,
				0.57f,
				-1,
				0);

			Game_Render_String(
				uiStrings[STRING_HELP],
				adjustX + 292,
				messageBoxY + 401,
				0.57f,
				-1,
				0);

			Game_Render_String(
				uiStrings[STRING_END_GAME],
				adjustX + 292,
				messageBoxY + 521,
				0.57f,
				-1,
				0);

			pos.x = adjustX + 208;
			// The gear marks the selected item. Labels are 120 apart starting at messageBoxY +
			// 161, and the gear sits 76 below its label, so item 2 puts it at messageBoxY + 477.
			pos.y = messageBoxY + 237 + uiMainMenuCurItem * 120;

			Platform_Sprite_Draw(texUI_GearGolden, pos.x, pos.y, Color.white);

			break;

		case 14:    //Buy More Tools

			// These contents are drawn only when playerIndex is not negative; otherwise only the
			// frame shows. curButton 1 highlights Done and any other value highlights the first
			// button. The highlighted one uses mapExitButtonScale as its text size and frame
			// factor, while the other uses 1.0.
			if (playerIndex > -1) {
				if (messageBoxes [messageBoxID].curButton == 1) {
					str1Scale = 1.0f;
					nudgeBtn = mapExitButtonScale;
				} else {
					str1Scale = mapExitButtonScale;
					nudgeBtn = 1.0f;
				}


				pos.x = adjustX + 35;
				pos.y = messageBoxY + 35;

				Game_Render_String ("Purchase Tool?", 
					pos.x, 
					pos.y, 
					boardScale, 
					-1, 
					0);

				// var1 is cast to ushort to pick the tool shown and priced. Available points come
				// from playerScoreSP in gameMode 0 and playerScoreMP otherwise, indexed by
				// playerIndex rather than the pair ID.
				Game_Render_String (
					players [playerPairIDA].playerTools [(ushort)messageBoxes [messageBoxID].var1].cost.ToString () + " points", 
					pos.x, 
					pos.y + 80 * boardScale, 
					boardScale, 
					-1, 
					0);

				if (gameMode == 0) {
					Game_Render_String (
						playerScoreSP [playerIndex].ToString () + " available", 
						pos.x, 
						pos.y + 160 * boardScale, 
						boardScale, 
						-1, 
						0);
				} else {
					Game_Render_String (
						playerScoreMP [playerIndex].ToString () + " available", 
						pos.x, 
						pos.y + 160 * boardScale, 
						boardScale, 
						-1, 
						0);
				}

				pos.x = adjustX + 600 * boardScale;

				Platform_Sprite_Draw (players [playerPairIDA].playerTools [(ushort)messageBoxes [messageBoxID].var1].tex1, 
					pos,
					Color.white);

				// The first button, placed from gameButtons[38], is drawn only when var2 equals 1,
				// while Done from gameButtons[39] is always drawn. Each button frame is
				// Render_Box_Frame item 4 at 0.075 times that button's scale.
				if (messageBoxes [messageBoxID].var2 == 1f) {
					pos.x = adjustX + gameButtons [38].posX_v + 15;
					pos.y = messageBoxY + gameButtons [38].posY_v + 15;

					Render_Box_Frame (4, 0.075f * str1Scale, pos.x - 10, pos.y - 4);

					Game_Render_String (
						uiStrings[STRING_NEXT],
						pos.x + 15,
						pos.y,
						str1Scale,
						-1,
						0f);
				}

				pos.x = adjustX + gameButtons [39].posX_v + 15;
				pos.y = messageBoxY + gameButtons [39].posY_v + 15;

				Render_Box_Frame (4, 0.075f * nudgeBtn, pos.x - 10, pos.y - 4);

				Game_Render_String ("Done",
					pos.x + 32, 
					pos.y, 
					nudgeBtn, 
					-1, 
					0);
			}
			break;

		case 15:    //Out of purchases

			// This uses the same focus scheme as boxes 2 and 16, with the pulse factor raised by
			// 10 percent. The heading switches when more than one player is active.
			if (messageBoxes [messageBoxID].curButton == 1) {

				str1Scale = 0.0f;
				str2Scale = 0.30f;
				remainAlpha = 1.0f;
				purchaseAlpha = mapExitButtonScale * 1.1f;
			} else {
				str1Scale = 0.30f;
				str2Scale = 0.0f;
				remainAlpha = mapExitButtonScale * 1.1f;
				purchaseAlpha = 1.0f;
			}

			if (numActivePlayers > 1) {
				Game_Render_String_Centered (
					uiStrings [STRING_MUTLIPLAYER], 
					adjustX + 536, 
					messageBoxY + 20, 
					0.52f, 
					-1, 
					0.0f);
			} else {
				Game_Render_String_Centered (
					uiStrings [26], 
					adjustX + 536,
					messageBoxY + 20, 
					0.52f, 
					-1, 
					0.0f);
			}

			pos.x = adjustX + 242;
			pos.y = messageBoxY + 325;

			Game_Render_String (
				uiStrings [STRING_NEXT],
				pos.x, 
				pos.y,
				remainAlpha * 0.52f, 
				-1, 
				str1Scale);

			pos.x += 465;

			Game_Render_String (
				uiStrings [STRING_NO],
				pos.x, 
				pos.y,
				purchaseAlpha * 0.52f, 
				-1, 
				str2Scale);

			break;
		}
	}

	/// <summary>
	/// Draws a toy by layering all of its part sprites at one point, unrotated and scaled equally
	/// on both axes.
	/// </summary>
	public void Game_Render_Toy (ushort toyID, float posX, float posY, float scale)
	{
		for (int k = 0; k < toys [toyID].numPieces; k++) {
			Platform_Sprite_Draw_Scaled_Rotated (
				toyPart [toyID, k], 
				posX, posY, 
				Color.white, 
				0, 
				new Vector2 (scale, scale));
		}
	}


	/// <summary>
	/// Draws number as digit glyphs with a comma every three digits, starting at x. Each glyph
	/// advances by its returned width plus 5 * boardScale. Returns the total advance truncated to
	/// int, including the spacing after the last glyph, so callers can add it to their x to
	/// continue the line.
	/// </summary>
	public int Game_Render_Number (float number, float x, float y, float scale)
	{
		int j, k;
		float spacing;

		Vector2 pos = new Vector2 ();

		pos.x = x;
		pos.y = y;

		// Mathf.RoundToInt rounds to the nearest integer, sending .5 to the even neighbour.
		// Get_Digit_Indexes fills the shared digits and numDigits that the loop below reads.
		Get_Digit_Indexes (Mathf.RoundToInt(number));

		// k is the size of the leading group: 7 digits give 1, 5 give 2, and 6 give 0, which is
		// turned into 3.
		k = numDigits % 3;

		if (k == 0) {
			k = 3;
		}

		spacing = 5 * boardScale;

		// Digits are stored least significant first, so j walks from the highest index down. k
		// counts how many digits remain before the next comma, so k reaching zero emits a
		// separator and restarts the group at 2, because this digit is drawn straight after the
		// comma. Example: 1234567 has 7 digits, so k starts at 1 and draws 1,234,567.
		for (j = numDigits - 1; j > -1; j--) {
			if (k-- == 0) {
				pos.x = pos.x + Game_Render_String (",", pos.x, pos.y, scale, -1, 0) + spacing;
				k = 2;
			}
			pos.x = pos.x + Game_Render_String (digitsString [digits [j]], pos.x, pos.y, scale, -1, 0) + spacing;
		}

		return (int)(pos.x - x);
	}

	/// <summary>
	/// Tiles a frame for dimensions entry curItem at x, y: a scaled back, four corners, and border
	/// runs of borderVCount and borderHCount tiles. Each corner is placed where the run before it
	/// ends, so the frame size follows the counts times vY or hX, all scaled by mbRenderScale.
	/// Example: cornerHeight 30, vY 40, a count of 3 and scale 1 put left tiles at y + 30, 70 and
	/// 110 and the bottom-left corner at y + 150.
	/// </summary>
	public void Render_Box_Frame (byte curItem,
		float mbRenderScale,
		float x,
		float y)
	{

		int i, j;
		float cW;
		float cH;
		float vOff;
		float hOff;
		float vOff2;
		float hX;
		float vY;

		cW = dimensions [curItem].cornerWidth * mbRenderScale;
		cH = dimensions [curItem].cornerHeight * mbRenderScale;       
		vOff = dimensions [curItem].borderVXoffset * mbRenderScale;
		hOff = dimensions [curItem].borderHYoffset * mbRenderScale;
		vOff2 = dimensions [curItem].borderVXoffset2 * mbRenderScale;
		hX = dimensions [curItem].borderHX * mbRenderScale;;
		vY = dimensions [curItem].borderVY * mbRenderScale;;

		Vector2 pos = new Vector2 ();

		pos.x = x;
		pos.y = y;

		// The back is inset by cornerSpacingX and cornerSpacingY and drawn first, so the borders
		// and corners cover its edges.
		Platform_Sprite_Draw_Scaled (
			texFrameBack [dimensions [curItem].backTextureIndex], 
			pos.x + dimensions [curItem].cornerSpacingX * mbRenderScale, 
			pos.y + dimensions [curItem].cornerSpacingY * mbRenderScale,
			dimensions [curItem].width * mbRenderScale, 
			dimensions [curItem].height * mbRenderScale,
			Color.white);

		Platform_Sprite_Draw_Scaled (
			texFrameCornerTL, 
			pos.x, 
			pos.y, 
			mbRenderScale, 
			mbRenderScale,
			Color.white);

		pos.y += cH;

		for (i = 0, j = (int)dimensions [curItem].borderVCount; i < j; i++) {

			Platform_Sprite_Draw_Scaled (
				texFrameBorderV, 
				pos.x + vOff, 
				pos.y, 
				mbRenderScale, 
				mbRenderScale,
				Color.white);

			pos.y += vY;
		}

		Platform_Sprite_Draw_Scaled (
			texFrameCornerBL, 
			pos.x, 
			pos.y, 
			mbRenderScale, 
			mbRenderScale,
			Color.white);

		pos.x += cW;
		// The bottom run starts right of the corner, lowered by borderHYoffset2 from the
		// bottom-left corner's y, and each tile is shifted down a further hOff.
		pos.y += dimensions [curItem].borderHYoffset2 * mbRenderScale; ;

		for (i = 0, j = (int)dimensions [curItem].borderHCount; i < j; i++) {

			Platform_Sprite_Draw_Scaled (
				texFrameBorderH, 
				pos.x, 
				pos.y + hOff, 
				mbRenderScale, 
				mbRenderScale,
				Color.white);

			pos.x += hX;
		}

		// The top run restarts from the original x and y and ends at the top-right corner's x. Its
		// y is then put back to the frame top for that corner.
		pos.x = x + cW;
		pos.y = y + hOff;

		for (i = 0, j = (int)dimensions [curItem].borderHCount; i < j; i++) {

			Platform_Sprite_Draw_Scaled (
				texFrameBorderH, 
				pos.x, 
				pos.y, 
				mbRenderScale, 
				mbRenderScale,
				Color.white);

			pos.x += hX;
		}

		pos.y -= hOff;

		Platform_Sprite_Draw_Scaled (
			texFrameCornerTR, 
			pos.x, 
			pos.y, 
			mbRenderScale, 
			mbRenderScale,
			Color.white); 

		// The right column is shifted by vOff2 and then by vOff per tile. vOff2 is taken off again
		// so the bottom-right corner lines up in x with the top-right one.
		pos.x += vOff2;
		pos.y += cH;
		
		for (i = 0, j = (int)dimensions [curItem].borderVCount; i < j; i++) {

			Platform_Sprite_Draw_Scaled (
				texFrameBorderV, 
				pos.x + vOff, 
				pos.y, 
				mbRenderScale, 
				mbRenderScale,
				Color.white);

			pos.y += vY;
		}

		pos.x -= vOff2;

		Platform_Sprite_Draw_Scaled (
			texFrameCornerBR, 
			pos.x, 
			pos.y, 
			mbRenderScale, 
			mbRenderScale,
			Color.white);
	}


}
