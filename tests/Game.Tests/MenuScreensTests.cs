/*
 * Drives the game's menu screens (Information, StoryBoard, StaffRoll and the music room) through a
 * fresh GameRun and checks the screens its `show` commands print. Screens splits the output at
 * each "scene: ", so index 0 holds what came before the first `show` and index n holds the nth
 * screen.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class MenuScreensTests
    {
        /// <summary>
        /// The tracks that a screen lists as playing, one a line.
        /// </summary>
        static string Playing(string pScreen)
        {
            // A screen with no music gives an empty string, and one with two tracks would give two
            // lines; the regex stops at the end of each line.
            return string.Join("\n", Regex.Matches(pScreen, "playing: .*"));
        }

        [Fact]
        public void InformationStepsThroughFivePagesAndLeavesAtEitherEnd()
        {
            // Four Next clicks go from page 1 to page 5, and a fifth leaves to Title. After Next
            // then Back returns to page 1, Back on page 1 also leaves to Title.
            string[] lScreens = GameRun.Screens(new GameRun().Play(
                "click Information; show; click Next; click Next; click Next; click Next; show; click Next; show; "
                + "click Information; click Next; click Back; show; click Back; show"));
            Assert.Contains("Information Image Info1", lScreens[1]);
            Assert.Contains("Information Image Info5", lScreens[2]);
            Assert.StartsWith("Title", lScreens[3]);
            Assert.Contains("Information Image Info1", lScreens[4]);
            Assert.StartsWith("Title", lScreens[5]);
        }

        [Fact]
        public void StoryBoardGoesBackToTitleWithoutAFullClear()
        {
            // With no StageInfo12 file that flags every stage, Next on the story page goes to
            // Title instead of to an ending.
            string[] lScreens = GameRun.Screens(new GameRun().Play("click StoryBoard; show; click Next; show; click StoryBoard; click Back; show"));
            Assert.Contains("StoryBoard Image Story", lScreens[1]);
            Assert.StartsWith("Title", lScreens[2]);
            Assert.StartsWith("Title", lScreens[3]);
        }

        [Fact]
        public void StoryBoardShowsTheEndingAfterAFullClear()
        {
            // A level 12 file with all four stages flagged true counts as a full clear; the scores
            // are not checked.
            GameRun lRun = new GameRun().Save(12, "10,true", "20,true", "30,true", "40,true");
            string[] lScreens = GameRun.Screens(lRun.Play("click StoryBoard; show; click Next; show; click Back; show"));
            Assert.Contains("StoryBoard Image Story", lScreens[1]);
            Assert.Contains("StoryBoard Image Ending", lScreens[2]);
            Assert.Contains("StoryBoard Image Story", lScreens[3]);
        }

        [Fact]
        public void StaffRollOpensItsFourLinksAndGoesBack()
        {
            string lOutput = new GameRun().Play(
                "click StaffRoll; click TordaniaHouse; click PelroliaHouse; click SuportPage; click MusicArrangerHP; click Title; show");
            // Each of the four link clicks should print one "open url:" line.
            Assert.Equal(4, Regex.Matches(lOutput, "open url: https?://[a-z-]+\\.example/").Count);
            Assert.StartsWith("scene: Title", GameRun.LastScreen(lOutput));
        }

        [Fact]
        public void MusicRoomPlaysOneTrackAtATimeAndTitleGetsItsMusicBack()
        {
            string[] lScreens = GameRun.Screens(new GameRun().Play(
                "click MusicMode; click StageBGM; show; click TitleBGM; show; click StageBGM; click Stop; show; click Title; show"));
            Assert.Equal("playing: BattleStage", Playing(lScreens[1]));
            Assert.Equal("playing: Title", Playing(lScreens[2]));
            Assert.Equal(string.Empty, Playing(lScreens[3]));
            Assert.StartsWith("Title", lScreens[4]);
            Assert.Equal("playing: Title", Playing(lScreens[4]));
        }

        [Fact]
        public void GoingBackAndForthKeepsOneOfEachLastingObject()
        {
            // Moving through five scenes must not duplicate the objects that last across scenes;
            // the two-space indent and trailing space match only their listing lines.
            string lScreen = GameRun.LastScreen(new GameRun().Play(
                "click MusicMode; click Title; click Information; click Back; click StaffRoll; click Title; click StoryBoard; show"));
            Assert.StartsWith("scene: StoryBoard", lScreen);
            Assert.Single(Regex.Matches(lScreen, "  StageInfo "));
            Assert.Single(Regex.Matches(lScreen, "  AppSound "));
            Assert.Single(Regex.Matches(lScreen, "  CALBETECSoundManager "));
            Assert.Equal("playing: Title", Playing(lScreen));
        }
    }
}
