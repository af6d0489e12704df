/*
 * Drives the game frame by frame through the stubbed engine and checks the current scene, the
 * visible labels and sprites and the save files under /Documents. Play feeds each input line to
 * standard input, then calls the stubbed CheckEvents and the Director's Update once per frame.
 * Walk and ClearLevel build on Play to steer the player sprite. The Director, the stub's input
 * counter, the save files and LANG are all shared statics, which is why the tests run one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.GameEngine2D;
using SpriteTest;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpriteTest.Tests
{
	public class GameTests
	{
		public GameTests()
		{
			// Every test gets a fresh Director and no save files, so nothing unlocked, stored or
			// chosen carries over from an earlier test.
			Director.Initialize(500, 400, null);
			foreach (string name in new[] { "stage", "unlock", "character" })
			{
				File.Delete("/Documents/" + name + ".dat");
			}
			// With manualLoop true this returns right after showing the title, and Play then runs
			// the frames.
			Director.Instance.RunWithScene(new TitleScene(), true);
		}

		static Scene Current => Director.Instance.CurrentScene;

		static string Saved(string name) => File.ReadAllText("/Documents/" + name + ".dat");

		static void Unlock(string level) => File.WriteAllText("/Documents/unlock.dat", level);

		static IEnumerable<string> Labels => Current.Children.OfType<Label>().Where(l => l.Visible).Select(l => l.Text);

		/// <summary>
		/// The leading slash makes the whole file name match, so "dud.png" does not also pick up a
		/// name such as "bigdud.png".
		/// </summary>
		static SpriteTile[] Sprites(string picture) => Current.Children.OfType<SpriteTile>().Where(s => s.Visible && s.TextureInfo.FileName.EndsWith("/" + picture)).ToArray();

		// Each line "N buttons" is the input held for N frames.
		static void Play(params string[] lines)
		{
			foreach (string line in lines)
			{
				// The stub reads this line on the first frame and holds it for its leading count,
				// which is also this loop's count, so its frame counter is back at zero for the
				// next line; a bare "5" holds no input.
				Console.SetIn(new StringReader(line));
				for (int i = int.Parse(line.Split(' ')[0]); i > 0; i--)
				{
					SystemEvents.CheckEvents();
					Director.Instance.Update();
				}
			}
		}

		static void Walk(float from, float to, string back, string forth)
		{
			if (from != to)
			{
				// The cast applies before the division, so the distance is truncated and then
				// split into steps of 4 units a frame: from 0 to 130 gives 130 / 4 = 32 frames.
				Play((int)Math.Abs(to - from) / 4 + " " + (to < from ? back : forth));
			}
		}

		// Lights the dynamite on each enemy left, then walks two tiles away before it goes off.
		static void ClearLevel()
		{
			foreach (SpriteTile enemy in Sprites("dud.png").Where(e => e.Visible))
			{
				Walk(Sprites("dude.png")[0].Position.X, enemy.Position.X, "Left", "Right");
				Walk(Sprites("dude.png")[0].Position.Y, enemy.Position.Y, "Down", "Up");
				// 32 frames at 4 units is 128 units, the two tiles; going left only from X 128 or
				// more keeps the player at X 0 or above, and 27 idle frames then wait out the
				// fuse.
				Play("1 Cross", "32 " + (enemy.Position.X >= 128 ? "Left" : "Right"), "27");
			}
		}

		[Theory]
		[InlineData("1 Cross")]
		[InlineData("1 touch 0.1 0.1")]
		public void TitleOpensTheGridOnCrossOrTouch(string input)
		{
			Play("5");
			Assert.IsType<TitleScene>(Current);
			Play(input);
			Assert.IsType<LevelSelect>(Current);
		}

		[Fact]
		public void GridMovesStopAtOneAndAtTheUnlockedLevel()
		{
			Unlock("12");
			Play("1 Cross", "10 Left");
			Assert.Contains("Level 1", Labels);
			Play("20 Down", "10 Right");
			Assert.Contains("Level 12", Labels);
			Assert.Equal(128, Sprites("cursor.png")[0].Position.X);
			Assert.Equal(352, Sprites("cursor.png")[0].Position.Y);
		}

		[Fact]
		public void GridLabelsNameTheLastTilesAndFollowTheLanguage()
		{
			Unlock("53");
			Play("1 Cross", "50 Down");
			Assert.Contains("Level Generator", Labels);
			Play("10 Right");
			Assert.Contains("Swarm Mode", Labels);
			Play("10 Right");
			Assert.Contains("Credits", Labels);
			// The stub reads LANG on every call, so the next frames switch language; the finally
			// clears it so later tests get en-US again.
			Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
			try
			{
				Play("10 Left");
				Assert.Contains("Mode Essaim", Labels);
			}
			finally
			{
				Environment.SetEnvironmentVariable("LANG", null);
			}
		}

		[Fact]
		public void RAndLCycleThroughTheUnlockedCharacters()
		{
			Unlock("25");
			Play("1 Cross", "20 R");
			Assert.Single(Sprites("dud.png"));
			Play("10 R");
			Assert.Single(Sprites("dude.png"));
			Play("10 L", "10 Cross");
			Assert.Equal("3", Saved("character"));
			Assert.IsType<MainGame>(Current);
		}

		[Theory]
		[InlineData(0, typeof(MainGame))]
		[InlineData(1, typeof(DudeSwarm))]
		[InlineData(2, typeof(HowToPlayScene))]
		public void CrossOpensTheChosenTile(int rights, Type scene)
		{
			Unlock("53");
			Play("1 Cross", "50 Down");
			if (rights > 0)
			{
				Play(rights * 10 + " Right");
			}
			Play("10 Cross");
			Assert.IsType(scene, Current);
			Assert.Equal("1", Saved("character"));
		}

		[Fact]
		public void SelectOpensTheCreditsWhichWaitBeforeReturning()
		{
			Play("1 Cross", "10 Select");
			Assert.IsType<HowToPlayScene>(Current);
			// Cross held for 49 frames is ignored; only the 50th frame's Cross, followed by ten
			// idle frames, returns to the grid.
			Play("49 Cross");
			Assert.IsType<HowToPlayScene>(Current);
			Play("1 Cross", "10");
			Assert.IsType<LevelSelect>(Current);
			Assert.Contains("Level 1", Labels);
		}

		[Fact]
		public void TouchSelectsAnUnlockedTileThenEntersIt()
		{
			Unlock("12");
			Play("1 Cross", "10 touch -0.2667 -0.2059");
			Assert.Contains("Level 1", Labels);
			Play("20 touch -0.3333 -0.2059");
			Assert.Contains("Level 12", Labels);
			Play("20 touch -0.3333 -0.2059");
			Assert.IsType<MainGame>(Current);
		}

		[Fact]
		public void PauseMenuOpensClosesAndReturnsToTheGrid()
		{
			Play("1 Cross", "10 Cross", "1 Start");
			Assert.Contains("Paused", Labels);
			// Holding Start keeps the pause up, so it toggles only on a new press; each idle frame
			// before Start releases the button.
			Play("5 Start");
			Assert.Contains("Paused", Labels);
			Play("1", "1 Start");
			Assert.Empty(Labels);
			Play("1", "1 Start", "1 Triangle");
			Assert.Empty(Labels);
			Play("1 Select");
			Assert.IsType<MainGame>(Current);
			Assert.False(File.Exists("/Documents/stage.dat"));
			Play("1 Start", "1 Select");
			Assert.Equal("1", Saved("stage"));
			Assert.IsType<LevelSelect>(Current);
		}

		[Fact]
		public void ALevelIsTheSameEachTime()
		{
			Unlock("11");
			Play("1 Cross", "10 Down", "10 Cross");
			// X * 1000 + Y gives one number per enemy, (128, 352) becoming 128352, and
			// Assert.Equal also compares their order.
			float[] first = Sprites("dud.png").Select(e => e.Position.X * 1000 + e.Position.Y).ToArray();
			Play("1 Start", "1 Select", "10 Cross");
			Assert.Equal(first, Sprites("dud.png").Select(e => e.Position.X * 1000 + e.Position.Y));
		}

		[Theory]
		[InlineData("1", 0, "2", typeof(MainGame))]
		[InlineData("5", 0, "5", typeof(MainGame))]
		[InlineData("51", 5, "52", typeof(LevelSelect))]
		public void ClearingALevelSavesProgressAndTransitions(string unlocked, int downs, string saved, Type next)
		{
			Unlock(unlocked);
			Play("1 Cross");
			if (downs > 0)
			{
				Play(downs * 10 + " Down");
			}
			Play("10 Cross");
			ClearLevel();
			// LevelTransition replaces itself on its 120th update, so Play("120") is enough; a
			// stage above 51, as in the 52 case, goes to LevelSelect.
			Play("50");
			Assert.IsType<LevelTransition>(Current);
			// Clearing level 1 with 5 unlocked keeps 5, so unlock.dat does not go down.
			Assert.Equal(saved, Saved("unlock"));
			Play("120");
			Assert.IsType(next, Current);
		}

		[Fact]
		public void ACaughtPlayerCannotMoveAndReturnsToTheGrid()
		{
			Unlock("1");
			Play("1 Cross", "10 Cross", "1 Cross", "59", "10 Right");
			// After Cross and 59 idle frames the player is caught, so ten frames of Right leave X
			// at 0.
			Assert.Equal(0, Sprites("dude.png")[0].Position.X);
			Play("48");
			Assert.IsType<LevelSelect>(Current);
			Assert.Equal("1", Saved("unlock"));
		}
	}
}
