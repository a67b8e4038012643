/*
 * Checks that a fresh start opens on the main screen with the five menu labels and the title
 * sprite, and not purchased.
 */
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void The_game_starts_on_the_main_menu_in_trial_mode()
	{
		StartGame();
		string screen = Run("frames 10");

		Assert.Equal(GameManager.GAME_STATE_MAIN_SCREEN, GameManager.toyFactoryGameState);
		foreach (string label in new[] { "\"Play\"", "\"Options\"", "\"About\"", "\"Help\"", "\"Exit\"" })
			Assert.Contains(label, screen);
		Assert.Contains("sprite Main_Screen_H", screen);
		Assert.False(GameManager.purchased);
	}
}
