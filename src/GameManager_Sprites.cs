/*
 * Draws the game's 2D frame by reusing a fixed pool of sprite renderers. Platform_Load_Textures
 * finds every named sprite in _GameObjects once and stores its index, and all draw calls later
 * take those indexes. Each draw call takes the next pooled renderer and gives it a sprite, colour,
 * position, scale and rotation, then gives the next draw a smaller z. Text is measured by laying
 * it out in a shared TextMeshPro box, and energy bars are kept as anchor and bar object pairs
 * indexed per player. Screen text and mouse input are converted into the same 1920x1080-style
 * coordinate space, with y growing downward.
 */
using UnityEngine;
using TMPro;
using tv.ouya.console.api;
using Android.Graphics.Drawables;

using Android.Graphics;


public partial class GameManager : OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
	/* PLATFORM METHODS */
    public void Platform_Render_Onscreen_Text()
    {
        // Walks every screen-text slot and, for each active one, draws it, advances its clock and
        // moves it, so the draw uses this frame's starting values and the move shows next frame.
        for (ushort i = 0; i < 15; i++)
        {
            if (screenText[i].active)
            {
                // Stays at 0.5 while any slot is active, then counts down by frametime once no
                // slot is active.
                onscreenTextTimer = 0.5f;
				byte definitionID = screenText[i].definitionID;

				UnityEngine.Vector2 pos; pos.x = screenText[i].x; pos.y = screenText[i].y;
				
				UnityEngine.Color drawColor = UnityEngine.Color.white;

				// Alpha ramps up during fadeIn. With fadeIn 0.25 and curTime 0.1 the factor is
				// 0.4, and since Color times float scales all four channels, the white also
				// darkens to grey.
				if (screenText[i].curTime < screenTextDefinitions[definitionID].fadeIn)
				{
					drawColor *= (screenText[i].curTime / screenTextDefinitions[definitionID].fadeIn);
				}
				else if (screenText[i].curTime > screenTextDefinitions[definitionID].fadeOut)
				{
					// Ramps down after fadeOut over fadeOutLength. With fadeOut 1.0, fadeOutLength
					// 0.5 and curTime 1.2 the factor is 1 - 0.2/0.5 = 0.6.
					drawColor *= 1.0f - ((screenText[i].curTime - screenTextDefinitions[definitionID].fadeOut) / screenTextDefinitions[definitionID].fadeOutLength);
				}
				
                // Drawn unrotated and scaled by boardScale on both axes, through the pooled sprite
                // path.
                Platform_Sprite_Draw_Scaled_Rotated(screenTextDefinitions[screenText[i].definitionID].texID, pos.x, pos.y, drawColor, 0.0f, new Vector2(boardScale, boardScale));
             
                screenText[i].curTime += frametime;

				//Go ahead and update the position since it's needed
				screenText[i].x += screenTextDefinitions[definitionID].velX * frametime;
				screenText[i].y += screenTextDefinitions[definitionID].velY * frametime;
				
                // Once the clock reaches the definition's length the slot is freed for reuse. It
                // is not drawn again, even if the fade-out has not reached zero.
                if (screenText[i].curTime >= screenTextDefinitions[definitionID].length)
				{
					screenText[i].active = false;
				}
            }
        }

        if (onscreenTextTimer >= 0)
        {
            onscreenTextTimer -= frametime;
        }
	
    }

    /// <summary>
    /// Measures text by laying it out in the shared TextMeshPro box at currentTextMeshIndex. The
    /// font size, wrapping, spacing, outline and text set here stay on that box after the call.
    /// </summary>
    public float Get_String_Height(string str1, float scale, float maxLength, float outlineWidth)
	{
		TextMeshPro textMesh = textBoxes[currentTextMeshIndex].GetComponent<TextMeshPro>();

		textMesh.fontSize = textMeshFontSize * scale;
        // Wrapping is reset to off on every call, so a wrap width left by an earlier call does not
        // carry over when maxLength is 0 or negative.
        textMesh.enableWordWrapping = false;
        textMesh.lineSpacing = textLineSpacing[currentLanguage] * scale;
        textMesh.outlineWidth = outlineWidth;

        if (maxLength > 0)
        {
            textMesh.enableWordWrapping = true;
            textMesh.lineLength = maxLength;
		}
		
		textMesh.text = str1;
		
		// Forces the layout now, so the bounds read below match the new text and settings in this
		// call and not the previous frame's.
		textMesh.ForceMeshUpdate();

        return textMesh.bounds.size.y;
    }

	/// <summary>
	/// Works like Get_String_Height with the same settings, but returns the horizontal extent of
	/// the laid-out text.
	/// </summary>
	public float Get_String_Width(string str1, float scale, float maxLength, float outlineWidth)
	{
        TextMeshPro textMesh = textBoxes[currentTextMeshIndex].GetComponent<TextMeshPro>();

        textMesh.fontSize = textMeshFontSize * scale;
        textMesh.enableWordWrapping = false;
        textMesh.lineSpacing = textLineSpacing[currentLanguage] * scale;
        textMesh.outlineWidth = outlineWidth;

        if (maxLength > 0)
        {
            textMesh.enableWordWrapping = true;
			textMesh.lineLength = maxLength;
		}

		textMesh.text = str1;

        textMesh.ForceMeshUpdate();

		return textMesh.bounds.size.x;
    }

    /// <summary>
    /// Runs once at load. Builds the sprite pool, then turns every needed texture name into an
    /// index into _GameObjects, which the draw calls use. Some entries are replaced by sprites
    /// built from controller button images, and a few sizes are read from the loaded textures.
    /// </summary>
    public void Platform_Load_Textures()
	{
		// The pool array has to exist before Platform_Initialize_Sprites fills it.
		gameSprites = new SpriteRenderer[UNITY_numSprites];

		Platform_Initialize_Sprites();

        for (ushort i = 0; i < 2; i++)
		{
			Platform_Load_Texture_Instance(ref texUI_Options_Language[i], "UI_Options_Language_" + i);
		}


        Platform_Load_Texture_Instance(ref texUI_Objectives_Bar, "UI_Objectives_Bar");
		
		// This array is allocated here, while the other arrays filled below are expected to exist
		// already.
		texFrameBack = new ushort[2];
		Platform_Load_Texture_Instance(ref texFrameBack[0], "Frame_Back");
		Platform_Load_Texture_Instance(ref texFrameBack[1], "Frame_Back2");
	
		Platform_Load_Texture_Instance(ref texFrameCornerTL, "Frame_Corner_TL");
		Platform_Load_Texture_Instance(ref texFrameCornerTR, "Frame_Corner_TR");
		Platform_Load_Texture_Instance(ref texFrameCornerBL, "Frame_Corner_BL");
		Platform_Load_Texture_Instance(ref texFrameCornerBR, "Frame_Corner_BR");
		Platform_Load_Texture_Instance(ref texFrameBorderV, "Frame_Border_V");
		Platform_Load_Texture_Instance(ref texFrameBorderH, "Frame_Border_H");


		Platform_Load_Texture_Instance(ref pointer_0, "pointer_0");
        Platform_Load_Texture_Instance(ref pointer_1, "pointer_1");
   
        Platform_Load_Texture_Instance(ref texUI_GearGolden, "Gear_Golden");

        Platform_Load_Texture_Instance(ref texMessageBoxMainMenu, "UI_MainMenu_Window");
		
		Platform_Load_Texture_Instance(ref texMessageBoxOptionsSoundOnOutline, "UI_Sound_On_Outline");
		Platform_Load_Texture_Instance(ref texMessageBoxOptionsSoundOffOutline, "UI_Sound_Off_Outline");
		Platform_Load_Texture_Instance(ref texMessageBoxOptionsMusicOnOutline, "UI_Music_On_Outline");
		Platform_Load_Texture_Instance(ref texMessageBoxOptionsMusicOffOutline, "UI_Music_Off_Outline");
		Platform_Load_Texture_Instance(ref texMessageBoxOptionsExitOutline, "UI_Exit_Outline");

        Platform_Load_Texture_Instance(ref MessageBox_Username, "MessageBox_Username");

        Platform_Load_Texture_Instance(ref Map_Star_Outline, "Map_Star_Outline");

        //Initialize OUYA button drawables
        Platform_Load_Texture_Instance(ref UI_Button_Controller_1, "UI_Button_Controller_X_Ouya");
        Platform_Load_Texture_Instance(ref UI_Button_Controller_2, "UI_Button_Controller_O_Ouya");
        Platform_Load_Texture_Instance(ref UI_Button_Controller_3, "UI_Button_Controller_Square_Ouya");
        Platform_Load_Texture_Instance(ref UI_Button_Controller_4, "UI_Button_Controller_Triangle_Ouya");
        Platform_Load_Texture_Instance(ref UI_Button_Controller_System, "UI_Button_Controller_System_Ouya");
        // Each Sprite.Create call below overwrites the _GameObjects entry whose index was just
        // looked up by name. Code drawing that index then shows the platform's own button image,
        // cropped to the rect at offset 24 and size 136, with pivot (0, 0.82) and 1.75 pixels per
        // unit.
        UnityEngine.Texture2D texture;

        // Slot 1 takes the BUTTON_O image, slot 2 BUTTON_A, slot 3 BUTTON_U and slot 4 BUTTON_Y,
        // in that order.
        SetDrawable(out texture, OuyaController.BUTTON_O);
        _GameObjects[UI_Button_Controller_1] = Sprite.Create(texture, new UnityEngine.Rect(24.0f, 24.0f, 136, 136), new UnityEngine.Vector2(0, 0.82f), 1.75f);

        SetDrawable(out texture, OuyaController.BUTTON_A);
        _GameObjects[UI_Button_Controller_2] = Sprite.Create(texture, new UnityEngine.Rect(24.0f, 24.0f, 136, 136), new UnityEngine.Vector2(0, 0.82f), 1.75f);
        
        SetDrawable(out texture, OuyaController.BUTTON_U);
        _GameObjects[UI_Button_Controller_3] = Sprite.Create(texture, new UnityEngine.Rect(24.0f, 24.0f, 136, 136), new UnityEngine.Vector2(0, 0.82f), 1.75f);
        
        SetDrawable(out texture, OuyaController.BUTTON_Y);
        _GameObjects[UI_Button_Controller_4] = Sprite.Create(texture, new UnityEngine.Rect(24.0f, 24.0f, 136, 136), new UnityEngine.Vector2(0, 0.82f), 1.75f);
        
        // On the device whose hardware name matches this string, the system button shows the
        // preset _mRazerBackButton texture instead of the controller's menu button image.
        if (OuyaSDK.getDeviceHardwareName() == "Razer Forge") // check if running on a Razer device
        {
            texture = _mRazerBackButton;
        }
        else
        {
            SetDrawable(out texture, OuyaController.BUTTON_MENU);
        }
        
        _GameObjects[UI_Button_Controller_System] = Sprite.Create(texture, new UnityEngine.Rect(24.0f, 24.0f, 136, 136), new UnityEngine.Vector2(0, 0.82f), 1.75f);

		
		Platform_Load_Texture_Instance(ref button_Frame_MainMenu, "Button_Frame_MainMenu");
		
        Platform_Load_Texture_Instance(ref screenTextDefinitions[0].texID, "Text_Toylicious");
        Platform_Load_Texture_Instance(ref screenTextDefinitions[1].texID, "Text_Points_70");
        Platform_Load_Texture_Instance(ref screenTextDefinitions[2].texID, "Text_Points_140");
        Platform_Load_Texture_Instance(ref screenTextDefinitions[3].texID, "Text_Points_280");
        Platform_Load_Texture_Instance(ref screenTextDefinitions[4].texID, "Text_Points_560");
        Platform_Load_Texture_Instance(ref screenTextDefinitions[5].texID, "Text_Points_1200");
        // These two text images are chosen by currentLanguage when loading, so a later language
        // change does not reload them here.
        Platform_Load_Texture_Instance(ref screenTextDefinitions[6].texID, "Text_Language_Earned_Moves_" + currentLanguage);
        Platform_Load_Texture_Instance(ref screenTextDefinitions[7].texID, "Text_Language_Earned_Time_" + currentLanguage);

        Platform_Load_Texture_Instance(ref unlockLevelEffect, "UnlockEffect");
				
		Platform_Load_Texture_Instance(ref texFrame, "board_frame");

		Platform_Load_Texture_Instance(ref texMainScreen_H, "Main_Screen_H");
		Platform_Load_Texture_Instance(ref texMainScreen_V, "Main_Screen_V");

		
		Platform_Load_Texture_Instance(ref texUIH_H, "UI_Layout_H");
		Platform_Load_Texture_Instance(ref texUIH_V, "UI_Layout_V");


		Platform_Load_Texture_Instance(ref texUI_HelpBox, "UI_HelpBox");

		Platform_Load_Texture_Instance(ref texUI_Tray_H, "UI_Tray_H");
		Platform_Load_Texture_Instance(ref texUI_Tray_V, "UI_Tray_V");
		Platform_Load_Texture_Instance(ref texUI_Music_On, "UI_Music_On");
		Platform_Load_Texture_Instance(ref texUI_Music_Off, "UI_Music_Off");
		Platform_Load_Texture_Instance(ref texUI_Sound_On, "UI_Sound_On");
		Platform_Load_Texture_Instance(ref texUI_Sound_Off, "UI_Sound_Off");

        Platform_Load_Texture_Instance(ref texUI_Help, "UI_Help");
        
        
        Platform_Load_Texture_Instance(ref texUI_Quit, "UI_Exit");

		Platform_Load_Texture_Instance(ref texUI_Slider_Bar, "Slider_Bar");
		Platform_Load_Texture_Instance(ref texUI_Slider_Button, "Slider_Button");

		Platform_Load_Texture_Instance(ref texUI_Conveyor, "UI_Conveyor_V");
		Platform_Load_Texture_Instance(ref texUI_Paint_Bar, "UI_Paint_Bar");
		
		Platform_Load_Texture_Instance(ref texPowerUpLvl5, "PU_Lvl_5");

		Platform_Load_Texture_Instance(ref texUnlockEffect, "UnlockEffect");

		Platform_Load_Texture_Instance(ref texMap_ExitButton, "Map_BackToMenu");


		Platform_Load_Texture_Instance(ref tex_Arrow_Left, "Arrow_Left");
			
		Platform_Load_Texture_Instance(ref tex_BoardSpace_Barricade0, "BoardSpace_Barricade0");
		Platform_Load_Texture_Instance(ref tex_BoardSpace_Barricade1, "BoardSpace_Barricade1");
		
		Platform_Load_Texture_Instance(ref tex_BoardSpace_Tape0, "BoardSpace_Tape0");
		Platform_Load_Texture_Instance(ref tex_BoardSpace_Tape1, "BoardSpace_Tape1");
		// Half of the tape texture's width is used for both the half-width and the half-height.
		tapeTextureHalfWidthHeight = _GameObjects[tex_BoardSpace_Tape1].texture.width / 2.0f;

		Platform_Load_Texture_Instance(ref texConveyorBeltTop, "Convery_Belt_Top");
		
		Platform_Load_Texture_Instance(ref messageBoxTextures[0], "Box_Template_TL");
		Platform_Load_Texture_Instance(ref messageBoxTextures[1], "Box_Template_Spacer_L");
		Platform_Load_Texture_Instance(ref messageBoxTextures[2], "Box_Template_BL");
		Platform_Load_Texture_Instance(ref messageBoxTextures[3], "Box_Template_Spacer_B");
		Platform_Load_Texture_Instance(ref messageBoxTextures[4], "Box_Template_Spacer_T");
		Platform_Load_Texture_Instance(ref messageBoxTextures[5], "Box_Template_TR");
		Platform_Load_Texture_Instance(ref messageBoxTextures[6], "Box_Template_Spacer_R");
		Platform_Load_Texture_Instance(ref messageBoxTextures[7], "Box_Template_BR");
		Platform_Load_Texture_Instance(ref messageBoxTextures[8], "Box_Template_Back");
		Platform_Load_Texture_Instance(ref messageBoxTextures[9], "Box_Template_Button_X");

		for (ushort i = 0; i < 4; i++)
		{
			Platform_Load_Texture_Instance(ref texMap[i], "Map" + i);
		}

		// Looks up level number images Map_Level_0 through Map_Level_54.
		for (ushort i = 0; i < 55; i++)
		{
			Platform_Load_Texture_Instance(ref texMapLevelNumbers[i], "Map_Level_" + i);
		}


		for (byte i = 0; i < 5; i++ )
		{
			for (ushort k = 0; k < animations[i].numFrames; k++)
			{
				Platform_Load_Texture_Instance(ref animations[i].textureIDs[k], "Animation_" + i + "_" + k);
				// originY is overwritten on each frame, so it ends as half the height of the
				// animation's last frame.
				animations[i].originY = _GameObjects[animations[i].textureIDs[k]].texture.height / 2.0f;
			}
		}

		for (byte i = 0; i < 3; i++)
		{
			Platform_Load_Texture_Instance(ref texUI_Help_Screens[i], "Help_Screen_" + i);
		}

		for (byte k = 0; k < 3; k++)
		{
			for (byte i = 0; i < 2; i++)
			{
				// Both players get the same texture index for each tool k.
				Platform_Load_Texture_Instance(ref players[i].playerTools[k].tex1, "Tool_" + k);
			}
		}

		// j starts at 1, so slots 0 to 5 load names ending in 1 to 6, for example box_1 for
		// box[0].
		ushort j = 1;
		for (ushort i = 0; i < 6; i++)
		{
			Platform_Load_Texture_Instance(ref box[i], "box_" + j);		
			Platform_Load_Texture_Instance(ref texPowerUpCol[i], "PU_Col_" + j);		
			Platform_Load_Texture_Instance(ref texPowerUpRow[i], "PU_Row_" + j);		
			Platform_Load_Texture_Instance(ref tex_pallet[i], "Pallet_" + j);

			j++;
		}
        
		for (ushort i = 0; i < 25; i++)
		{
			// Reuses j as the part counter from 0, after the loop above left it at 7.
			for (j = 0; j < toys[i].numPieces; j++)
			{
				Platform_Load_Texture_Instance(ref toyPart[i, j], "Toy" + i + "Part" + j);
			}
		}
        
		// These sizes are read from the textures after loading and cut down to ushort.
		conveyorBeltWidth = (ushort)_GameObjects[texConveyorBeltTop].texture.width;
		paintBarHeight = (ushort)_GameObjects[texUI_Paint_Bar].texture.height;
		unlockLevelEffectHalfWidth = (ushort)(_GameObjects[unlockLevelEffect].texture.width / 2.0f);
		unlockLevelEffectHalfHeight = (ushort)(_GameObjects[unlockLevelEffect].texture.height / 2.0f);
    }

    /// <summary>
    /// Searches _GameObjects in order for the first name that matches textureName, ignoring case,
    /// and stores its index. If none matches, the index stays 0 and the name is logged, so the
    /// caller draws whatever sprite is at index 0.
    /// </summary>
    public void Platform_Load_Texture_Instance(ref ushort sr, string textureName)
	{
		sr = 0;

        // Find the location of the object that has the texture
        for (ushort i = 0, end = (ushort)_GameObjects.Length; i < end; ++i)
        {
            if (_GameObjects[i].name.Equals(textureName, System.StringComparison.OrdinalIgnoreCase))
            {
                sr = i;
                return;
            }
        }

        Debug.Log("Texture not found " + textureName);
    }

    /// <summary>
    /// Turns the platform controller's button image for keyCode into a Unity texture by encoding
    /// its bitmap as PNG bytes and loading those bytes. Each early exit leaves button null.
    /// </summary>
    private void SetDrawable(out Texture2D button, int keyCode)
    {
        OuyaController.ButtonData buttonData = OuyaController.getButtonData(keyCode);
        if (buttonData == null || buttonData.buttonDrawable == null)
        {
            button = null;
            return;
        }

        // A direct cast, so a drawable of another type throws here instead of giving null.
        BitmapDrawable bitmapDrawable = (BitmapDrawable)buttonData.buttonDrawable;
        if (bitmapDrawable == null)
        {
            button = null;
            return;
        }

        Bitmap bitmap = bitmapDrawable.getBitmap();
        if (bitmap == null)
        {
            button = null;
            return;
        }

        java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();
        bitmap.compress(Bitmap.CompressFormat.PNG, 100, baos);
        if (baos.size() == 0)
        {
            button = null;
        }
        else
        {
            // Starts as a 0x0 texture, and LoadImage resizes it to the decoded PNG.
            button = new Texture2D(0, 0);
            button.LoadImage(baos.toByteArray());
        }

        baos.close();
    }

    /// <summary>
    /// Converts a raw mouse position into the 1920x1080 layout space for the controlling player,
    /// flipping y because the input origin is at the bottom. For example, on a 1280x720 screen, x
    /// 640 and y 180 give 960 - screenCoordAdjustX and 810 - screenCoordAdjustY.
    /// </summary>
    public void Platform_Set_Mouse_Positions(float x, float y)
	{
        // Update gives the mouse buttons to slot 0, so a click hands slot 0 control when no device
        // has it yet.
        if (controllingPlayerIndex < 0 && GetMouseButtonDown(0)) { controllingPlayerIndex = 0; }
        // With no controlling player there is no slot to write into, so the mouse is ignored.
        if (controllingPlayerIndex < 0) { return; }
        switch (screenOrientation)
        {
            // Orientations 0 and 1 use the same mapping, while 2 and 3 leave the stored position
            // unchanged.
            case 0:
                globalMousePositionX[controllingPlayerIndex] = (int)(((x / Screen.width) * 1920) - screenCoordAdjustX);
                globalMousePositionY[controllingPlayerIndex] = (int)((((Screen.height - y) / Screen.height) * 1080) - screenCoordAdjustY);
                break;
            case 1:
                globalMousePositionX[controllingPlayerIndex] = (int)(((x / Screen.width) * 1920) - screenCoordAdjustX);
                globalMousePositionY[controllingPlayerIndex] = (int)((((Screen.height - y) / Screen.height) * 1080) - screenCoordAdjustY);
                break;
            case 2:
                break;
            case 3:
                break;
        }

        // Move_Cursor rebuilds the position from the console cursor each frame, so a click or a
        // drag moves that cursor to the mouse; otherwise the clicked point would be lost.
        if (Input.GetMouseButton(0) || GetMouseButtonUp(0))
        {
            Update_Console_Mouse_Position(controllingPlayerIndex);
        }
		
        // The middle button logs the raw and converted positions for checking the mapping.
        if (GetMouseButtonDown(2))
        {
            Debug.Log(screenOrientation + " x " + x + " y " + y + " Gx " + globalMousePositionX[controllingPlayerIndex] + " Gy " + globalMousePositionY[controllingPlayerIndex]);
        }
    }

    /// <summary>
    /// Creates UNITY_numSprites renderer objects from _PrefabSprite, each holding sprite 0 and left
    /// inactive until a draw call picks it.
    /// </summary>
    public void Platform_Initialize_Sprites()
	{
		for (ushort i = 0; i < UNITY_numSprites; i++)
		{
			GameObject tempSprite = (GameObject)GameObject.Instantiate(_PrefabSprite, new Vector2(0, 0), Quaternion.identity);
			gameSprites[i] = tempSprite.GetComponent<SpriteRenderer>();
			gameSprites[i].sprite =  _GameObjects[0];
            gameSprites[i].gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Takes the next free pooled renderer. Once UNITY_curSprite reaches UNITY_numSprites, further
	/// draws are silently dropped until the counter is lowered again.
	/// </summary>
	public void Platform_Sprite_Draw(ushort textureID, Vector2 pos, UnityEngine.Color drawColor)
	{
		if (UNITY_curSprite >= UNITY_numSprites)
		{
			return;	
		}
        
		gameSprites[UNITY_curSprite].sprite = _GameObjects[textureID];
		gameSprites[UNITY_curSprite].color = drawColor;
        gameSprites[UNITY_curSprite].gameObject.SetActive(true);
		// Layout y grows downward, so it is negated for world space, and z takes the current depth
		// so each sprite drawn in a frame gets its own depth.
		gameSprites[UNITY_curSprite].gameObject.transform.position = new Vector3(pos.x, -pos.y, UNITY_curSpriteDepth);
		// Scale and rotation are reset because the pooled renderer may still carry values from a
		// scaled or rotated draw.
		gameSprites[UNITY_curSprite].gameObject.transform.localScale  = new Vector3(1.0f, 1.0f, 1.0f);
		gameSprites[UNITY_curSprite].gameObject.transform.rotation = Quaternion.identity;
		
		// Each draw moves the depth by the same step, so z order follows the order of the draw
		// calls.
		UNITY_curSpriteDepth -= UNITY_spriteDepthIncrement;

		UNITY_curSprite++;
	}

    /// <summary>
    /// Same as the Vector2 overload, but takes the position as two floats.
    /// </summary>
    public void Platform_Sprite_Draw(ushort textureID, float x, float y, UnityEngine.Color drawColor)
    {
        if (UNITY_curSprite >= UNITY_numSprites)
        {
            return;
        }
        UnityEngine.Vector2 pos; pos.x = x; pos.y = y;
        gameSprites[UNITY_curSprite].sprite = _GameObjects[textureID];
        gameSprites[UNITY_curSprite].color = drawColor;
        gameSprites[UNITY_curSprite].gameObject.SetActive(true);
        gameSprites[UNITY_curSprite].gameObject.transform.position = new Vector3(pos.x, -pos.y, UNITY_curSpriteDepth);
        gameSprites[UNITY_curSprite].gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        gameSprites[UNITY_curSprite].gameObject.transform.rotation = Quaternion.identity;

        UNITY_curSpriteDepth -= UNITY_spriteDepthIncrement;

        UNITY_curSprite++;
    }
    /// <summary>
    /// Stretches the texture to the rectangle's size by scaling. A 64-pixel-wide texture drawn into
    /// a 128-wide rectangle gets ratioX 2. The rectangle's X and Y are used directly as the
    /// position.
    /// </summary>
    public void Platform_Sprite_Draw_Scaled(ushort textureID, Rectangle pos, UnityEngine.Color drawColor)
    {
        if (UNITY_curSprite >= UNITY_numSprites)
        {
            return;
        }

        float ratioX = pos.Width / (float)_GameObjects[textureID].texture.width;
        float ratioY = pos.Height / (float)_GameObjects[textureID].texture.height;

        gameSprites[UNITY_curSprite].sprite = _GameObjects[textureID];
        gameSprites[UNITY_curSprite].color = drawColor;
		gameSprites[UNITY_curSprite].gameObject.SetActive(true);
        gameSprites[UNITY_curSprite].gameObject.transform.position = new Vector3(pos.X, -pos.Y, UNITY_curSpriteDepth);
        gameSprites[UNITY_curSprite].gameObject.transform.localScale = new Vector3(ratioX, ratioY, 1.0f);
		gameSprites[UNITY_curSprite].gameObject.transform.rotation = Quaternion.identity;
		
        UNITY_curSpriteDepth -= UNITY_spriteDepthIncrement;

        UNITY_curSprite++;
    }

	/// <summary>
	/// Same as the other draws, but takes the scale factors directly instead of working them out
	/// from a target size.
	/// </summary>
	public void Platform_Sprite_Draw_Scaled(ushort textureID, float x, float y, float scaleX, float scaleY, UnityEngine.Color drawColor)
    {
        if (UNITY_curSprite >= UNITY_numSprites)
        {
            return;
        }

        gameSprites[UNITY_curSprite].sprite = _GameObjects[textureID];
        gameSprites[UNITY_curSprite].color = drawColor;
		gameSprites[UNITY_curSprite].gameObject.SetActive(true);
        gameSprites[UNITY_curSprite].gameObject.transform.position = new Vector3(x, -y, UNITY_curSpriteDepth);
        gameSprites[UNITY_curSprite].gameObject.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
		gameSprites[UNITY_curSprite].gameObject.transform.rotation = Quaternion.identity;
		
        UNITY_curSpriteDepth -= UNITY_spriteDepthIncrement;

        UNITY_curSprite++;
    }

    /// <summary>
    /// rotation is in radians and is turned into degrees about the z axis. origin is not read, so
    /// the pivot comes from the sprite itself.
    /// </summary>
    public void Platform_Sprite_Draw_Scaled_Rotated(ushort textureID, UnityEngine.Vector2 pos, UnityEngine.Color drawColor, float rotation, UnityEngine.Vector2 origin, UnityEngine.Vector2 scale)
    {
        if (UNITY_curSprite >= UNITY_numSprites)
        {
            return;
        }

		gameSprites[UNITY_curSprite].sprite = _GameObjects[textureID];
		gameSprites[UNITY_curSprite].color = drawColor;
		gameSprites[UNITY_curSprite].gameObject.SetActive(true);
        gameSprites[UNITY_curSprite].gameObject.transform.position = new Vector3(pos.x, -pos.y, UNITY_curSpriteDepth);
        gameSprites[UNITY_curSprite].gameObject.transform.localScale = scale;
		gameSprites[UNITY_curSprite].gameObject.transform.rotation = Quaternion.AngleAxis(rotation * RAD2DEG, Vector3.forward);
		
        UNITY_curSpriteDepth -= UNITY_spriteDepthIncrement;

        UNITY_curSprite++;
    }
    /// <summary>
    /// Same rotation handling as above, but takes the position as two floats.
    /// </summary>
    public void Platform_Sprite_Draw_Scaled_Rotated(ushort textureID, float x, float y, UnityEngine.Color drawColor, float rotation, UnityEngine.Vector2 scale)
    {
        if (UNITY_curSprite >= UNITY_numSprites)
        {
            return;
        }

        UnityEngine.Vector2 pos; pos.x = x; pos.y = y;

        gameSprites[UNITY_curSprite].sprite = _GameObjects[textureID];
        gameSprites[UNITY_curSprite].color = drawColor;
        gameSprites[UNITY_curSprite].gameObject.SetActive(true);
        gameSprites[UNITY_curSprite].gameObject.transform.position = new Vector3(pos.x, -pos.y, UNITY_curSpriteDepth);
        gameSprites[UNITY_curSprite].gameObject.transform.localScale = scale;
        gameSprites[UNITY_curSprite].gameObject.transform.rotation = Quaternion.AngleAxis(rotation * RAD2DEG, Vector3.forward);

        UNITY_curSpriteDepth -= UNITY_spriteDepthIncrement;

        UNITY_curSprite++;
    }

    /// <summary>
    /// Like the overload above, but takes the scale as separate x and y values.
    /// </summary>
    public void Platform_Sprite_Draw_Scaled_Rotated(ushort textureID, float x, float y, UnityEngine.Color drawColor, float rotation, float scaleX, float scaleY)
    {
        if (UNITY_curSprite >= UNITY_numSprites)
        {
            return;
        }

        UnityEngine.Vector2 pos; pos.x = x; pos.y = y;

        gameSprites[UNITY_curSprite].sprite = _GameObjects[textureID];
        gameSprites[UNITY_curSprite].color = drawColor;
        gameSprites[UNITY_curSprite].gameObject.SetActive(true);
        gameSprites[UNITY_curSprite].gameObject.transform.position = new Vector3(pos.x, -pos.y, UNITY_curSpriteDepth);
        gameSprites[UNITY_curSprite].gameObject.transform.localScale = new Vector2(scaleX, scaleY);
        gameSprites[UNITY_curSprite].gameObject.transform.rotation = Quaternion.AngleAxis(rotation * RAD2DEG, Vector3.forward);

        UNITY_curSpriteDepth -= UNITY_spriteDepthIncrement;

        UNITY_curSprite++;
    }

	/// <summary>
	/// Finds a sound by name without regard to case and returns the first match. An unknown name
	/// returns 0, the same as the first sound.
	/// </summary>
	public byte Get_Sound_Index(string soundName)
	{
		for (int i = 0, end = gameSounds.Length; i < end; ++i)
		{
			if (string.Compare(gameSounds[i].name, soundName, true) == 0)
			{
				return (byte)i;
			}
		}

		return 0;
	}



    /// <summary>
    /// Makes MAX_NUM_ENERGY_BARS pairs of anchor and bar. Each bar follows its own anchor as seen
    /// by the main camera and starts hidden, and the other energy bar methods move and fill the
    /// bars through this pairing.
    /// </summary>
    public void Platform_Init_Energy_Bars()
    {
        int i = 0;

        gameEnergyBars = new GameObject[MAX_NUM_ENERGY_BARS];
        gameEnergyBarAnchor = new GameObject[MAX_NUM_ENERGY_BARS];

        for (i = 0; i < MAX_NUM_ENERGY_BARS; i++)
        {
            gameEnergyBarAnchor[i] = UnityEngine.Object.Instantiate(energyBarAnchor, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            gameEnergyBars[i] = UnityEngine.Object.Instantiate(energyBarPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            EnergyBarBase ebBase = gameEnergyBars[i].GetComponent<EnergyBarBase>();
            ebBase.anchorObject = gameEnergyBarAnchor[i];
            ebBase.anchorCamera = UnityEngine.Camera.main;
            gameEnergyBars[i].SetActive(false);
        }

    }

    public void Platform_Update_Energy_Bar(byte playerID, byte energyBar, float value)
    {
		// Bars are stored as three per player, so player 1, bar 2 is index 5.
		int index = 3*playerID + energyBar;

		EnergyBar ebBase = gameEnergyBars[index].GetComponent<EnergyBar>();

		// Clamps the fill to 0.05 to 1, so 0 shows as 0.05 and 1.3 as 1.0.
		if (value < 0.05f)
		{
			value = 0.05f;
		}
		else if (value > 1.0f)
		{
			value = 1.0f;
		}

		ebBase.SetValueF(value);
    }

    public void Platform_Set_Energy_Bar_Position(byte playerID, byte energyBar, Vector2 newPosition)
	{
		int index = 3*playerID + energyBar;
		
		// Moves the anchor instead of the bar itself. y is flipped like sprite positions, and z is
		// UNITY_spriteDepthTools.
		gameEnergyBarAnchor[index].transform.position = new Vector3(newPosition.x, -newPosition.y, UNITY_spriteDepthTools);
	}

    public void Platform_Set_Energy_Bar_Active(byte playerID, byte energyBar, bool isActive)
	{
		int index = 3*playerID + energyBar;
		// Calls SetActive only when the state actually changes.
		if (gameEnergyBars[index].activeSelf != isActive)
		{
			gameEnergyBars[index].SetActive(isActive);
		}
    }

    public void Platform_Set_All_Energy_Bar_Active(bool active)
    {
        int i = 0;
        for (i = 0; i < MAX_NUM_ENERGY_BARS; i++)
        {
			if (gameEnergyBars[i].activeSelf != active)
			{
				gameEnergyBars[i].SetActive(active);
			}
        }
    }

    /// <summary>
    /// Full means the current value has reached the bar's maximum.
    /// </summary>
    public bool Platform_Is_Energy_Bar_Full(byte playerID, byte energyBar)
    {
		int index = 3*playerID + energyBar;

		EnergyBar ebBase = gameEnergyBars[index].GetComponent<EnergyBar>();

		return ebBase.valueCurrent >= ebBase.valueMax;
    }

    /// <summary>
    /// Hides every bar that is showing, and leaves the hidden ones untouched.
    /// </summary>
    public void Deactivate_Energy_Bars()
    {
		for (int i = 0; i < MAX_NUM_ENERGY_BARS; ++i)
        {
			if (gameEnergyBars[i].activeSelf)
			{
				gameEnergyBars[i].SetActive(false);
			}
		}
	}
}
