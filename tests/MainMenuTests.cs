/*
 * Checks the main menu by sending the host text commands through Run and reading back the screen
 * text it returns, which holds sprite, text and sound lines, alongside GameManager's static
 * fields. Every test calls Start first. State from one Run call carries into the next within a
 * test, so later steps rely on earlier ones having left a box open or a setting changed. Tap and
 * Click build command arrays, and Steps joins them so that one Run call plays a whole sequence and
 * its text covers all of it.
 */
using System.IO;
using System.Linq;
using Xunit;

// The main menu's 2 x 2 grid (Play, About / Options, Help) and its boxes, driven through the host
// by controller 1 and by the mouse. Mouse points are Unity screen pixels (origin bottom left); the
// game flips Y, so a button at layout (x, y) is clicked at (x, 1080 - y).
public class MainMenuTests : GameTest
{
	/// <summary>
	/// All points are in Unity pixels. PLAY and ABOUT share y 373, which is layout y 1080 - 373 =
	/// 707. OPTIONS and HELP share y 233, which is layout 847. The two columns sit 470 px apart
	/// (1175 and 1645).
	/// </summary>
	const string PLAY = "1175 373", OPTIONS = "1175 233", ABOUT = "1645 373", HELP = "1645 233";

	/// <summary>
	/// Holds the button for one frame, then releases it and waits two frames, so the press and its
	/// result both happen before the next command.
	/// </summary>
	static string[] Tap(string button)
	{
		return new[] { "press 1 " + button, "frames 1", "release 1 " + button, "frames 2" };
	}

	/// <summary>
	/// The pointer is placed first and stays there afterwards. The left button (0) goes down and up
	/// at the same spot, which the tests below treat as a click on what lies under it.
	/// </summary>
	static string[] Click(string at)
	{
		return new[] { "mouse " + at, "mousedown 0", "frames 1", "mouseup 0", "frames 2" };
	}

	/// <summary>
	/// Flattens helper arrays in order, so Steps(Tap("DOWN"), Tap("A")) runs the DOWN tap and then
	/// the A tap.
	/// </summary>
	static string[] Steps(params string[][] steps)
	{
		return steps.SelectMany(s => s).ToArray();
	}

	/// <summary>
	/// Returns the text of the ten frames after StartGame, so a test can check what the menu shows
	/// as it opens.
	/// </summary>
	string Start()
	{
		StartGame();
		return Run("frames 10");
	}

	[Fact]
	public void The_dpad_and_the_stick_move_the_selection_frame_around_the_grid()
	{
		Start();
		// The frame starts on Play at 972,-638. RIGHT moves it to About at 1441, and the stick
		// pushed down moves it to Help at row -779. Another RIGHT wraps from column 1 back to
		// column 0 (972), and DOWN wraps from the bottom row to the top (-638).
		Assert.Contains("sprite Button_Frame_MainMenu at 1441,-638", Run(Tap("RIGHT")));
		Assert.Contains("sprite Button_Frame_MainMenu at 1441,-779", Run("stick 1 L 0 -1", "frames 1", "stick 1 L 0 0", "frames 1"));
		Assert.Contains("sprite Button_Frame_MainMenu at 972,-779", Run(Tap("RIGHT")));
		Assert.Contains("sprite Button_Frame_MainMenu at 972,-638", Run(Tap("DOWN")));
	}

	[Fact]
	public void Play_by_controller_or_mouse_opens_the_map_screen()
	{
		Start();
		// With nothing moved, A chooses the starting selection, Play.
		string screen = Run(Tap("A"));
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
		Assert.Contains("sprite Map0", screen);

		// Starts again so the mouse path is checked from a fresh menu.
		Start();
		screen = Run(Click(PLAY));
		Assert.Equal(GameManager.GAME_STATE_MAP_SCREEN, GameManager.toyFactoryGameState);
		Assert.Contains("sprite Map0", screen);
	}

	[Fact]
	public void Options_toggles_and_sliders_change_sound_and_music()
	{
		Start();
		// DOWN moves the selection to Options, and A opens its box. The sound toggle comes first
		// in the box.
		string screen = Run(Steps(Tap("DOWN"), Tap("A")));
		Assert.Contains("text \"Options\" at 1355,-50", screen);
		Assert.Contains("sprite UI_Sound_On_Outline", screen);
		Assert.Contains("sprite Slider_Button", screen);

		// A on the first row turns sound off. RIGHT on the slider turns it back on at the lowest
		// step, volume 0.1.
		screen = Run(Tap("A"));
		Assert.False(GameManager.gameSoundEnabled);
		Assert.Contains("sprite UI_Sound_Off_Outline", screen);
		Run(Tap("RIGHT"));
		Assert.True(GameManager.gameSoundEnabled);
		Assert.Equal(0.1f, host.game._AudioSource.volume, 3);

		// DOWN moves to the music row, where A stops the music source. RIGHT brings the music back
		// at 0.1 and restarts the main menu track.
		screen = Run(Steps(Tap("DOWN"), Tap("A")));
		Assert.False(GameManager.musicEnabled);
		Assert.False(host.game.musicAudioSource.isPlaying);
		Assert.Contains("sprite UI_Music_Off_Outline", screen);
		screen = Run(Tap("RIGHT"));
		Assert.True(host.game.musicAudioSource.isPlaying);
		Assert.Equal(0.1f, host.game.musicAudioSource.volume, 3);
		Assert.Contains("sound Music_Main_Menu", screen);
	}

	[Fact]
	public void Options_close_by_B_and_their_choices_come_back_on_the_next_start()
	{
		Start();
		// Two LEFT taps lower the sound volume to the 0.3 checked after the restart, and DOWN then
		// A turns music off. B then closes the box.
		Run(Steps(Tap("DOWN"), Tap("A"), Tap("LEFT"), Tap("LEFT"), Tap("DOWN"), Tap("A")));
		string screen = Run(Tap("B"));
		Assert.DoesNotContain("\"Options\" at 1355", screen);
		Assert.Contains("sound Message_Box_Close", screen);

		// A second Start loads the chosen settings back, so with music saved off no menu track
		// plays.
		screen = Start();
		Assert.DoesNotContain("sound Music_Main_Menu", screen);
		Assert.False(GameManager.musicEnabled);
		Assert.Equal(0.3f, GameManager.soundVolume, 3);
		// The box shows sound on and music off as saved. Turning music on with DOWN and A starts
		// the track again.
		screen = Run(Click(OPTIONS));
		Assert.Contains("sprite UI_Sound_On_Outline", screen);
		Assert.Contains("sprite UI_Music_Off", screen);
		Assert.Contains("sound Music_Main_Menu", Run(Steps(Tap("DOWN"), Tap("A"))));
	}

	[Fact]
	public void About_shows_its_text_and_closes()
	{
		Start();
		// The About text is checked only at its ends, the first line and the support line.
		string screen = Run(Click(ABOUT));
		Assert.Contains("text \"Credits\\nVersion 1.0\\n", screen);
		Assert.Contains("\\nFor support, contact the developer.\"", screen);
		Assert.Contains("text \"Close\"", screen);
		Assert.Contains("sprite Frame_Corner_TL", screen);

		// A presses the box's Close button. The tests treat curMessageBox equal to
		// NUM_MESSAGE_BOXES as "no box open".
		screen = Run(Tap("A"));
		Assert.DoesNotContain("Credits", screen);
		Assert.Equal(GameManager.NUM_MESSAGE_BOXES, GameManager.curMessageBox);
	}

	[Fact]
	public void Help_steps_through_its_pages_closes_on_Done_and_gives_the_menu_back()
	{
		Start();
		// Help opens on page 0 with a Next button. Each A goes forward one page, and page 2 shows
		// Close instead.
		string screen = Run(Click(HELP));
		Assert.Contains("sprite Help_Screen_0", screen);
		Assert.Contains("text \"Next\"", screen);
		Assert.Contains("sprite Help_Screen_1", Run(Tap("A")));
		screen = Run(Tap("A"));
		Assert.Contains("sprite Help_Screen_2", screen);
		Assert.Contains("text \"Close\"", screen);

		// A on the last page closes Help. The Options click that follows shows the menu takes the
		// mouse again.
		screen = Run(Tap("A"));
		Assert.DoesNotContain("Help_Screen", screen);
		Assert.Contains("\"Options\" at 1355", Run(Click(OPTIONS)));
	}

	[Fact]
	public void B_asks_to_quit_No_closes_the_box_and_Yes_quits_saving_the_settings()
	{
		Start();
		// B asks to quit. RIGHT moves to No, and A on it closes the box without quitting.
		string screen = Run(Tap("B"));
		Assert.Contains("text \"Exit Game?\"", screen);
		Assert.Contains("text \"No\"", screen);
		screen = Run(Steps(Tap("RIGHT"), Tap("A")));
		Assert.DoesNotContain("Exit Game?", screen);
		Assert.False(host.quit);

		// The settings file must not exist before quitting, so the soundVolume read at the end
		// proves that quitting wrote it.
		string saved = Path.Combine(prefsFolder, "PlayerPrefs.txt");
		Assert.False(File.Exists(saved));
		// B reopens the box and LEFT moves back to Yes, so A quits.
		Run(Steps(Tap("B"), Tap("LEFT"), Tap("A")));
		Assert.True(host.quit);
		Assert.Contains("quit", output.ToString());
		Assert.Contains("soundVolume", File.ReadAllText(saved));
	}

	[Fact]
	public void The_right_mouse_button_quits_even_with_a_box_open_and_saves_the_settings()
	{
		Start();
		// DOWN and A open Options, and the second A turns sound off. The box stays open when
		// button 1 goes down.
		Run(Steps(Tap("DOWN"), Tap("A"), Tap("A")));
		Run("mousedown 1", "frames 2");
		Assert.True(host.quit);
		// A fresh StartGame reads sound as off, which shows the quit saved the setting.
		StartGame();
		Assert.False(GameManager.gameSoundEnabled);
	}

	[Theory]
	[InlineData("951 440", GameManager.GAME_STATE_MAP_SCREEN, GameManager.NUM_MESSAGE_BOXES)] // Play
	[InlineData("1399 166", GameManager.GAME_STATE_MAIN_SCREEN, GameManager.MESSAGE_BOX_OPTIONS)]
	[InlineData("1421 440", GameManager.GAME_STATE_MAIN_SCREEN, GameManager.MESSAGE_BOX_ABOUT)]
	[InlineData("1869 166", GameManager.GAME_STATE_MAIN_SCREEN, GameManager.MESSAGE_BOX_HELP)]
	public void A_click_just_inside_a_button_rectangle_chooses_that_button(string at, byte state, byte box)
	{
		Start();
		Run(Click(at));
		Assert.Equal(state, GameManager.toyFactoryGameState);
		Assert.Equal(box, GameManager.curMessageBox);
	}

	[Theory]
	[InlineData("1410 373", "1410 373")] // between Play and About
	[InlineData("1175 302", "1175 302")] // between Play and Options
	[InlineData(PLAY, ABOUT)] // released on another button
	public void A_click_off_the_buttons_or_released_on_another_chooses_nothing(string down, string up)
	{
		Start();
		// The pointer moves between the press and the release, so the release can land somewhere
		// other than the press.
		Run("mouse " + down, "mousedown 0", "frames 1", "mouse " + up, "mouseup 0", "frames 2");
		Assert.Equal(GameManager.GAME_STATE_MAIN_SCREEN, GameManager.toyFactoryGameState);
		Assert.Equal(GameManager.NUM_MESSAGE_BOXES, GameManager.curMessageBox);
	}

	[Fact]
	public void An_open_box_keeps_the_menu_from_taking_input()
	{
		Start();
		Run(Click(ABOUT));
		// With About open, DOWN leaves the menu row at 0.
		Run(Tap("DOWN"));
		Assert.Equal(0, GameManager.curButtonMainMenuRow);
		// A click while a box is open acts as A on the box: it closes About and never reaches Play.
		Run(Click(PLAY));
		// The state stays on the main screen, so the Play button underneath was not chosen.
		Assert.Equal(GameManager.GAME_STATE_MAIN_SCREEN, GameManager.toyFactoryGameState);

		Run(Click(HELP));
		// With Help open, B closes the box rather than asking to quit, which leaves no box open.
		Assert.DoesNotContain("Exit Game?", Run(Tap("B")));
		Assert.Equal(GameManager.NUM_MESSAGE_BOXES, GameManager.curMessageBox);
	}

	[Fact]
	public void A_press_on_a_slider_sets_its_volume_and_the_far_left_turns_it_off()
	{
		Start();
		Run(Click(OPTIONS));
		// Sound knob row: layout y 304 to 426 (Unity 654 to 776); bar from x 1263, 529 wide.
		Run("mouse 1686 715", "mousedown 0", "frames 1");
		Assert.Equal(0.8f, host.game._AudioSource.volume, 2);
		Assert.True(GameManager.gameSoundEnabled);
		// Music knob row: layout y 449 to 571 (Unity 509 to 631).
		Run("mouseup 0", "frames 2", "mouse 1263 570", "mousedown 0", "frames 1");
		Assert.Equal(0f, host.game.musicAudioSource.volume);
		Assert.False(GameManager.musicEnabled);
		Assert.False(host.game.musicAudioSource.isPlaying);
	}
}
