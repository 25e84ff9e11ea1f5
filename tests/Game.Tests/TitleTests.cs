/*
 * Starts the game at its title screen, with and without an old-format high score folder. It checks
 * the carry-over dialog, what Yes, No and Inherit do to the save files, and the Link and Quit
 * buttons.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        [Fact]
        public void TitleOpensWithItsMusicAndNoDialog()
        {
            string lScreen = GameRun.LastScreen(new GameRun().Play("show"));
            Assert.StartsWith("scene: Title", lScreen);
            Assert.Contains("playing: Title", lScreen);
            Assert.DoesNotContain("Dialogue", lScreen);
        }

        static GameRun WithOldHighScores()
        {
            GameRun lRun = new GameRun();
            Directory.CreateDirectory(lRun.Path("PersistentData/Stages/HiScore"));
            File.WriteAllText(lRun.Path("PersistentData/Stages/HiScore/HiScore1.txt"), "500,true\n300,true\n0,false\n0,false\n");
            return lRun;
        }

        [Fact]
        public void YesCarriesOldHighScoresOverAndDeletesThem()
        {
            GameRun lRun = WithOldHighScores();
            string lOutput = lRun.Play("show; click Yes; show");
            Assert.Contains("Dialogue", lOutput);
            Assert.DoesNotContain("Dialogue", GameRun.LastScreen(lOutput));
            // Level 1 is copied as it was, a level with no old file gets the default four
            // "0,false" lines, and the old files are deleted.
            Assert.Equal("500,true\n300,true\n0,false\n0,false\n", lRun.Read("SaveData/StageInfo1.txt"));
            Assert.Equal("0,false\n0,false\n0,false\n0,false\n", lRun.Read("SaveData/StageInfo12.txt"));
            Assert.Empty(Directory.GetFiles(lRun.Path("PersistentData/Stages/HiScore")));
        }

        [Fact]
        public void DialogBlocksTheTitleUntilNoAndInheritShowsItAgain()
        {
            GameRun lRun = WithOldHighScores();
            // While the dialog is up, StoryMode, Link and Quit do nothing: no URL opens and the
            // game stays on Title. No closes the dialog without writing saves, and Inherit reopens
            // it.
            string lOutput = lRun.Play("click StoryMode; click Link; click Quit; show; click No; show; click Inherit; show");
            string[] lScreens = GameRun.Screens(lOutput);
            Assert.DoesNotContain("open url", lOutput);
            Assert.StartsWith("Title", lScreens[1]);
            Assert.Contains("Dialogue", lScreens[1]);
            Assert.DoesNotContain("Dialogue", lScreens[2]);
            Assert.Contains("Dialogue", lScreens[3]);
            Assert.False(File.Exists(lRun.Path("SaveData/StageInfo1.txt")));
        }

        [Fact]
        public void LinkOpensItsURLAndQuitEndsTheGame()
        {
            string lOutput = new GameRun().Play("click Link; click Quit; show");
            Assert.Contains("open url: https://game-page.example/", lOutput);
            // Quit ends the game before `show` runs, so no screen is printed.
            Assert.DoesNotContain("scene: ", lOutput);
        }
    }
}
