/*
 * Drives the game through GameTest's taps and frame waits, checking the language switch, the music
 * and sound channels, the achievement pages and a grade rise, the balloons a taken pair leaves,
 * and the tutorial. Each fact starts on a fresh data folder with the scene built. Results are read
 * both from Look's screen listing through Text and from the game's public fields. Some facts set
 * counters directly before playing, so that a grade changes on the next game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 4: Lang, Audio, Achievement, baloon_logic and Tutorial2 at work.
public class ClassesTests : GameTest
{
	[Fact]
	public void JapaneseShowsOnEveryScreenAndEnglishComesBack ()
	{
		Tap ("button 1");
		Tap ("button 17");
		Assert.Contains ("日本語", Text (0));
		Tap ("button 11");
		Wait (1);
		Assert.Equal (new[] { "スタート", "禅モード" }, new[] { Text (8), Text (9) });
		Tap ("button 1");
		Assert.Contains ("オンラインスコア", Text (1));
		Tap ("button 11");
		Tap ("button 2");
		// Reads texts 10 to 14 in order; Text is passed as the selector, so a text that is not
		// shown gives null and fails the comparison.
		Assert.Equal (new[] { "ローカル", "かんたん", "禅モード", "スコア", "タイム" }, Enumerable.Range (10, 5).Select (Text));
		Tap ("button 25");
		Tap ("button 28");
		Assert.StartsWith ("ペアハンター", Text (22));
		// The achievements view opens on its first of four pages; one achievement is already
		// reached, which the Japanese page counter also shows.
		Assert.Equal ("実績 (1/4)", Text (25));
		Tap ("button 30");
		// StartGame turns the tutorial off itself, so the game starts at once; the exit button
		// then ends it, and after a second the results show in Japanese.
		StartGame ();
		Tap ("button 6");
		Wait (1);
		Assert.Equal ("ゲームオーバー", Text (19));
		Assert.StartsWith ("レベル | スコア", Text (20));
		// Back to the menu from the results, then through the options to switch the language back,
		// so the menu labels must read in English again.
		Tap ("quad 23");
		Tap ("button 1");
		Tap ("button 16");
		Tap ("button 11");
		Wait (1);
		Assert.Equal (new[] { "Start", "Zen mode" }, new[] { Text (8), Text (9) });
	}

	[Fact]
	public void MusicAndSoundSwitchesAndVolumesChangeWhatAudioPlays ()
	{
		// Both channels are read once; the same AudioSource objects are checked after each tap, so
		// every change the switches make shows on them.
		AudioSource music = Game._Audio.channel_music, sound = Game._Audio.channel_sound;
		Assert.True (music.isPlaying);
		Tap ("button 1");
		Tap ("button 20");
		Assert.False (music.isPlaying);
		Tap ("button 37");
		// One tap leaves the music volume at 0.9; the precision of 3 compares both values rounded
		// to three decimals, so float steps of 0.1 still pass.
		Assert.Equal (0.9f, music.volume, 3);
		Tap ("button 39");
		Tap ("button 39");
		Assert.Equal (0.8f, Game.optionVolumeS, 3);
		// GUIQuads 54 and 55 draw the two volume bars, and their part follows the music and sound
		// volumes, rounded here for the same reason as above.
		Assert.Equal (new[] { 0.9f, 0.8f }, new[] { Menu.GUIQuads[54].part, Menu.GUIQuads[55].part }.Select (p => (float)System.Math.Round (p, 3)));
		Tap ("button 21");
		// Stopping the channel here means that any isPlaying seen later comes from a sound played
		// after the game started.
		sound.Stop ();
		Tap ("button 11");
		StartGame ();
		Assert.False (sound.isPlaying);
		// In the game the music channel holds the game's clip, but it stays silent while music is
		// off, until the in-game button 4 turns it on.
		Assert.Same (Game._Audio.m_game, music.clip);
		Assert.False (music.isPlaying);
		Tap ("button 4");
		Assert.True (music.isPlaying);
		Tap ("button 5");
		Assert.True (sound.isPlaying);
	}

	[Fact]
	public void AchievementsShowFourPagesAndRiseAGrade ()
	{
		// With grade 1 the counter's goal is 50, so the one game StartGame plays brings it from 49
		// to 50 and raises the grade to 2, whose goal is 500.
		Game.AchievementCounter[1] = 49;
		Game.AchievementGrade[1] = 1;
		Tap ("button 28");
		Assert.Equal ("Achievements (1/4)", Text (25));
		Assert.StartsWith ("Pair Hunter | Regular | Climber | Multiplier Master | Chain Reaction", Text (22));
		Assert.StartsWith ("0/100 | 49/50 | 0/5 | 0/5 | 0/50", Text (24));
		Tap ("button 33");
		Tap ("button 33");
		Assert.Equal ("Achievements (3/4)", Text (25));
		Assert.StartsWith ("0/50 | 00:00:00/01:00:00 | 00:00:00/00:10:00 | 0/1 | 0/5", Text (24));
		Tap ("button 33");
		Tap ("button 33");
		Assert.Equal ("Achievements (4/4)", Text (25));
		Tap ("button 30");
		StartGame ();
		Assert.Equal (2, Game.AchievementGrade[1]);
		// Searches the ten notice slots 28 to 37 for the grade's name; Single fails if none of
		// them, or more than one, shows it.
		int notice = Enumerable.Range (0, 10).Single (i => Menu.AnchoredText[28 + i].guiText.text == "Regular");
		Assert.Contains ("Regular", Look.Screen ());
		// the badge of the grade reached, the second
		Assert.Equal (Menu.ButtonPosCalculate (21), Menu.GUIQuads[44 + notice].textureRect);
		EndGame ();
		Tap ("button 28");
		Assert.StartsWith ("0/100 | 50/500", Text (24));
		// The achievement's own badge in the list now shows the second grade's rectangle.
		Assert.Equal (Menu.ButtonPosCalculate (28), Menu.GUIQuads[26].textureRect);
	}

	[Fact]
	public void BalloonsRiseFadeAndGo ()
	{
		StartGame ();
		Tap (FindPair ());
		// One balloon for each squard of the pair just taken.
		baloon_logic[] balloons = Object.FindObjectsOfType<baloon_logic> ();
		Assert.Equal (2, balloons.Length);
		float y = balloons[0].transform.position.y;
		Wait (0.5f);
		// Within half a second each balloon rises by more than half a unit.
		Assert.True (balloons[0].transform.position.y > y + 0.5f);
		Color color = balloons[0].renderer.material.color;
		// Halfway through its life the balloon is partly faded and tinted more green than red.
		Assert.InRange (color.a, 0.3f, 0.7f);
		Assert.True (color.g > color.r);
		Wait (1);
		// After a further second every balloon has been destroyed.
		Assert.Empty (Object.FindObjectsOfType<baloon_logic> ());
	}

	[Fact]
	public void TutorialDemonstratesPairsUntilItsExit ()
	{
		// Unlike StartGame, this leaves optionTutorial as the fresh data sets it, so the zen game
		// begins with the tutorial.
		Tap ("quad 16");
		Wait (0.1f);
		Assert.Equal ("Clear the field by removing | tiles in pairs", Text (26));
		Assert.Equal ("Exit tutorial", Text (39));
		// WaitFor gives false once five game seconds pass without two Pointer objects, which fails
		// the assertion instead of hanging.
		Assert.True (WaitFor (() => Object.FindObjectsOfType<Pointer> ().Length == 2, 5f));
		// The demonstration takes a pair by itself, leaving 38 of the 40 squards.
		Assert.True (WaitFor (() => Field ().Count == 38, 5f));
		// the exit comes as the next round has taken its first squard
		Assert.True (WaitFor (() => Field ().Any (q => q.isTaken), 5f));
		Assert.NotEqual ("Clear the field by removing | tiles in pairs", Text (26));
		// The clock does not run while the tutorial shows.
		Assert.Equal (0f, Game.gameTime);
		Tap ("button 6");
		Assert.False (Game.optionTutorial);
		// Exiting the tutorial does not end the game: the state stays 1 with all three lives.
		Assert.Equal ((1, 3), (Game.gameState, Game.gameLives));
		Wait (2);
		Assert.Null (Text (26));
		Tap (FindPair ());
		Assert.Equal (36, Field ().Count);
		// After the exit the clock runs: the 2 s wait and the taps have passed more than a second.
		Assert.True (Game.gameTime > 1f);
		// the demonstration's pairs earned nothing
		Assert.Equal (20, Game.Score);
	}
}
