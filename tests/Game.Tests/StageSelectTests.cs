/*
 * Checks the story-mode level select against save files that a test writes into ./SaveData before
 * the game starts. It covers which levels and stages are open, which high scores show, how the
 * shot panel and gatling mode bind keys, and what AllClear, ResetHiScore and ResetAll write back.
 * Create mode's shot binding and stage start are checked here too.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StageSelectTests
    {
        static string Levels(string pScreen)
        {
            // Joins every "LevelN" name on the screen with spaces, in the order printed, for
            // example "Level1 Level2".
            return string.Join(" ", Regex.Matches(pScreen, "Level\\d+"));
        }

        static GameRun Cleared(int pLevels)
        {
            // Writes StageInfo1 through StageInfo{pLevels} with every stage flagged cleared;
            // Cleared(0) writes nothing and leaves a new save.
            GameRun lRun = new GameRun();
            for (int i = 1; i <= pLevels; i++)
            {
                lRun.Save(i, "100,true", "200,true", "300,true", "400,true");
            }
            return lRun;
        }

        [Fact]
        public void NewSaveShowsOnlyLevel1()
        {
            Assert.Equal("Level1", Levels(GameRun.LastScreen(new GameRun().Play("click StoryMode; show"))));
        }

        [Fact]
        public void FullyClearedLevelsOpenTheNextOne()
        {
            string lScreen = GameRun.LastScreen(Cleared(3).Play("click StoryMode; show"));
            // Three cleared levels open a fourth, so the list runs one level past the last fully
            // cleared one.
            Assert.Equal("Level1 Level2 Level3 Level4", Levels(lScreen));
        }

        [Fact]
        public void LevelPanelShowsStagesUpToOnePastTheLastClearedAndStartsTheChosenOne()
        {
            // Level 2 has only its first stage cleared, so its panel should list Stage1 and Stage2
            // (one past the last cleared) but not Stage3; the two buttons sit 180 apart, at x -270
            // and -90.
            GameRun lRun = Cleared(1).Save(2, "700,true", "0,false", "0,false", "0,false");
            string[] lScreens = GameRun.Screens(lRun.Play("click StoryMode; click Level2; show; click Close; show; click Level2; click Stage2; show"));
            Assert.Contains("Stage1 Image b2_1 at (-270, 0)\n        Text Text \"Stage2-1\" at (0, 40)\n        HiScore Text \"700\"", lScreens[1]);
            Assert.Contains("Stage2 Image b2_2 at (-90, 0)\n        Text Text \"Stage2-2\" at (0, 40)\n        HiScore Text \"0\"", lScreens[1]);
            Assert.DoesNotContain("Stage3", lScreens[1]);
            Assert.DoesNotContain("SelectStagePanel", lScreens[2]);
            // Choosing Stage2 of Level2 starts the battle labelled "2-2".
            Assert.StartsWith("BattleStage", lScreens[3]);
            Assert.Contains("StageNumber Text \"2-2\"", lScreens[3]);
        }

        [Fact]
        public void ShotsChosenOnThePanelAreBoundAndNewVisitsRestoreTheDefaults()
        {
            // The first visit binds X and C from the panel. After going back to Title, a new
            // StoryMode visit must show the default bindings again.
            string[] lScreens = GameRun.Screens(new GameRun().Play(
                "click StoryMode; click SelectBullet; select XKeyBullet 3; select CKeyBullet 1; click Decide; click Level1; click Stage1; show; "
                + "click Back; click Title; click StoryMode; click Level1; click Stage1; show"));
            // First battle: Z and V keep ThrashCircle, X shows MagicCircle and C shows BlowCircle;
            // second battle: Z Thrash, X Blow, C Charge, V Magic.
            Assert.Matches("ZKey[^\\n]*\\n.*ThrashCircle[^\\n]*\\n.*ThrashActive.*\\n.*XKey.*\\n.*MagicCircle.*\\n.*\\n.*CKey.*\\n.*BlowCircle.*\\n.*\\n.*VKey.*\\n.*ThrashCircle", lScreens[1]);
            Assert.Matches("ZKey.*\\n.*ThrashCircle.*\\n.*\\n.*XKey.*\\n.*BlowCircle.*\\n.*\\n.*CKey.*\\n.*ChargeCircle.*\\n.*\\n.*VKey.*\\n.*MagicCircle", lScreens[2]);
        }

        [Fact]
        public void GatlingModeBindsEveryKeyToTheGatlingAndNormalBulletUndoesIt()
        {
            string[] lScreens = GameRun.Screens(new GameRun().Play(
                "click StoryMode; click GatlingMode; click Level1; click Stage1; show; click Back; click NormalBullet; click Level1; click Stage1; show"));
            // In gatling mode the Z key row is gone and the bomb gauge moves from x 505 to x 3,
            // showing the gatling image.
            Assert.DoesNotContain("ZKey", lScreens[1]);
            Assert.Contains("BombGauge Image GatlingActive at (3, -295)", lScreens[1]);
            Assert.Contains("BackGround Image BackOfGatling", lScreens[1]);
            Assert.Contains("ZKey", lScreens[2]);
            Assert.Contains("BombGauge Image BombActive at (505, -295)", lScreens[2]);
        }

        [Fact]
        public void AllClearMarksEveryLevelClearedUpToLevel12()
        {
            GameRun lRun = new GameRun();
            // AllClear needs no save files: it writes every level with score 0 and each flag true,
            // so all twelve levels show.
            string lScreen = GameRun.LastScreen(lRun.Play("click StoryMode; click AllClear; show"));
            Assert.Equal("Level1 Level2 Level3 Level4 Level5 Level6 Level7 Level8 Level9 Level10 Level11 Level12", Levels(lScreen));
            // Read strips carriage returns, so these compare against "\n" line ends whatever the
            // platform writes.
            Assert.Equal("0,true\n0,true\n0,true\n0,true\n", lRun.Read("SaveData/StageInfo1.txt"));
            Assert.Equal("0,true\n0,true\n0,true\n0,true\n", lRun.Read("SaveData/StageInfo12.txt"));
        }

        [Fact]
        public void ResetHiScoreKeepsTheFlagsAndResetAllClearsThemAndLocksTheLevels()
        {
            GameRun lRun = Cleared(3);
            // Each Play starts a separate process, so the second run reads what ResetHiScore wrote
            // to disk.
            lRun.Play("click StoryMode; click ResetHiScore");
            Assert.Equal("0,true\n0,true\n0,true\n0,true\n", lRun.Read("SaveData/StageInfo3.txt"));
            // ResetAll is clicked with Level1's panel open. Afterwards only Level1 shows, and its
            // panel offers only Stage1.
            string[] lScreens = GameRun.Screens(lRun.Play("click StoryMode; click Level1; click ResetAll; show; click Level1; show"));
            Assert.Equal("Level1", Levels(lScreens[1]));
            Assert.Equal("0,false\n0,false\n0,false\n0,false\n", lRun.Read("SaveData/StageInfo3.txt"));
            Assert.Contains("Stage1", lScreens[2]);
            Assert.DoesNotContain("Stage2", lScreens[2]);
        }

        [Fact]
        public void CreateModeBindsShotsAndStartsItsStageInCreateMode()
        {
            // ZKeyBullet 2 should bind ChargeCircle to Z. Create3 starts a battle with an empty
            // stage number and "CreateStage3" as its text.
            string[] lScreens = GameRun.Screens(new GameRun().Play(
                "click CreateMode; show; click SelectBullet; select ZKeyBullet 2; click Decide; click Create3; show; click Back; click Title; show"));
            Assert.StartsWith("CreateStage", lScreens[1]);
            Assert.StartsWith("BattleStage", lScreens[2]);
            Assert.Contains("StageNumber Text \"\"", lScreens[2]);
            Assert.Contains("StageText Text \"CreateStage3\"", lScreens[2]);
            Assert.Matches("ZKey.*\\n.*ChargeCircle", lScreens[2]);
            Assert.StartsWith("Title", lScreens[3]);
        }
    }
}
