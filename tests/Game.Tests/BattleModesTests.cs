/*
 * Plays whole battles through GameRun command scripts and checks the printed screens, sound lines
 * and save files for the bomb, the gatling, a boss, create mode and the ending. Each test builds
 * one string of clicks, waits, key presses and shows, plays it once, splits the output with
 * GameRun.Screens and reads screen n as the one printed by the nth show. Count, and the
 * BattleTests helpers Xs and CreateStage, turn that text into numbers or write a stage file before
 * the run. Every pattern is a regex, so clone names are written with escaped parentheses.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class BattleModesTests
    {
        /// <summary>
        /// Counts non-overlapping regex matches, so callers must escape "(Clone)" as \\(Clone\\) or
        /// the parentheses become a group.
        /// </summary>
        static int Count(string pText, string pPattern)
        {
            return Regex.Matches(pText, pPattern).Count;
        }

        [Fact]
        public void BombLaunchesFiveWavesOfTwelveAfterItsWaitThenCoolsDown()
        {
            // The shows fall at 6 s, just after the Space press, then 0.9 s and 2.2 s later, then
            // after a second Space press and 7 s, and 1.5 s after that, giving screens 1 to 6.
            string lOutput = new GameRun().Play(BattleTests.cStage1
                + "wait 6; show; press Space; show; wait 0.9; show; wait 1.3; show; press Space; wait 7; show; wait 1.5; show");
            string[] lScreens = GameRun.Screens(lOutput);
            Assert.NotEmpty(Regex.Matches(lScreens[1], "A\\(Clone\\)"));
            Assert.Contains("BombGauge Image BombCool", lScreens[2]);
            Assert.Equal(0, Count(lScreens[2], "Bomb\\(Clone\\)"));
            // No bombs show right after the press, 12 show after 0.9 s and 60 after 2.2 s: five
            // waves of twelve.
            Assert.Equal(12, Count(lScreens[3], "Bomb\\(Clone\\)"));
            Assert.Equal(60, Count(lScreens[4], "Bomb\\(Clone\\)"));
            Assert.Equal(0, Count(lScreens[5], "Bomb\\(Clone\\)"));
            // By screen 5 the bombs and the A enemies are gone, yet the score is still 0.
            Assert.Equal(0, Count(lScreens[5], "A\\(Clone\\)"));
            Assert.Contains("sound: GatlingHit", lOutput);
            Assert.Contains("Score Text \"0\"", lScreens[5]);
            Assert.Contains("BombGauge Image BombCool", lScreens[5]);
            Assert.Contains("BombGauge Image BombActive", lScreens[6]);
            // A single BombGatling sound means the second Space press, made while the gauge was
            // cooling, launched nothing.
            Assert.Equal(1, Count(lOutput, "sound: BombGatling"));
        }

        [Fact]
        public void GatlingFiresAboutTenShotsASecondWhileSpaceIsHeld()
        {
            // "hold Space 1" keeps the key down for one second before the first show.
            string lOutput = new GameRun().Play("click StoryMode; click GatlingMode; click Level1; click Stage1; wait 6; hold Space 1; show; wait 2; show");
            // Everything before the first "scene: " is taken as the output of the held second
            // alone.
            string lHeld = lOutput.Substring(0, lOutput.IndexOf("scene: "));
            // Eight to ten Shoot sounds in one held second is the rate of about ten a second.
            Assert.InRange(Count(lHeld, "sound: Shoot"), 8, 10);
            Assert.EndsWith("sound: ChargeFinish\n", lHeld);
            string[] lScreens = GameRun.Screens(lOutput);
            Assert.Contains("BombGauge Image GatlingActive at (3, -295)", lScreens[1]);
            Assert.Contains("sound: GatlingHit", lOutput);
            Assert.Contains("EnemyHP7\npBullet.HP :-4\nEnemyAttPower:5\npAttribute:1", lOutput);
            // Screen 2, two seconds later, must show a non-zero score, so the gatling hits scored.
            Assert.DoesNotContain("Score Text \"0\"", lScreens[2]);
        }

        [Fact]
        public void BossWalksUntilKilledABombOnlyHaltsItAndItGivesItsPoints()
        {
            // The shows fall 9.1 s in, then 1, 3, 5 and 6 s after the Space press that drops the
            // bomb.
            StringBuilder lCommands = new StringBuilder("click CreateMode; click Create1; wait 9.1; show; press Space; wait 1; show; wait 2; show; wait 2; show; wait 1; show; press DownArrow; press DownArrow; ");
            // Twenty rounds of all four shot keys, 0.8 s apart and after two lane moves down, are
            // what must kill R.
            for (int i = 0; i < 20; i++)
            {
                lCommands.Append("press Z; press X; press C; press V; wait 0.8; ");
            }
            string[] lScreens = GameRun.Screens(BattleTests.CreateStage("R,S,T,U", "", "", "").Play(lCommands + "wait 1; show"));
            // Before the bomb, each of R, S, T and U stands alone at y 35.
            Assert.Single(BattleTests.Xs(lScreens[1], "R", "35"));
            Assert.Single(BattleTests.Xs(lScreens[1], "S", "35"));
            Assert.Single(BattleTests.Xs(lScreens[1], "T", "35"));
            Assert.Single(BattleTests.Xs(lScreens[1], "U", "35"));
            // R's x taken 1, 3, 5 and 6 s after the bomb press.
            float[] lR = { BattleTests.Xs(lScreens[2], "R", "35")[0], BattleTests.Xs(lScreens[3], "R", "35")[0], BattleTests.Xs(lScreens[4], "R", "35")[0], BattleTests.Xs(lScreens[5], "R", "35")[0] };
            // The volley's bombs reach it over about 1.2 s and it stands until a second after the last.
            Assert.InRange(lR[0] - lR[2], 80, 100);
            // From 5 s to 6 s, R walks freely, 48 to 52 units.
            Assert.InRange(lR[2] - lR[3], 48, 52);
            // S, T and U fall to the same bomb within five seconds; only R outlasts it.
            Assert.DoesNotContain("S(Clone)", lScreens[4]);
            Assert.DoesNotContain("T(Clone)", lScreens[4]);
            Assert.DoesNotContain("U(Clone)", lScreens[4]);
            Assert.DoesNotContain("R(Clone)", lScreens[6]);
            // R is gone by the last screen, and it did not reach the end line, as no Failed clone
            // shows.
            Assert.DoesNotContain("Failed(Clone)", lScreens[6]);
            int lScore = int.Parse(Regex.Match(lScreens[6], "Score Text \"(\\d+)\"").Groups[1].Value);
            Assert.InRange(lScore, 5000, 5100);
        }

        [Fact]
        public void CreateModePlaysTheUsersFileAndSavesNothing()
        {
            // Create1 holds a single A on the top lane; Create3 gets two lines; Create2 is never
            // written.
            GameRun lRun = BattleTests.CreateStage("A", "", "", "");
            File.WriteAllText(lRun.Path("EnemyLineData/Create3.txt"), "A\nA\n");
            // The Z key is set to shot 2 before create stage 1; the long wait after the Z press
            // outlasts the stage so that it clears.
            string lOutput = lRun.Play("click CreateMode; click SelectBullet; select ZKeyBullet 2; click Decide; click Create1; show; "
                + "wait 6; press Z; wait 58; show; press Space; show; click Create1; show; click Back; click Create2; wait 5; "
                + "click Back; click Create3; wait 7; show");
            string[] lScreens = GameRun.Screens(lOutput);
            // Create stages show no stage number, only their name in StageText.
            Assert.Contains("StageNumber Text \"\"", lScreens[1]);
            Assert.Contains("StageText Text \"CreateStage1\"", lScreens[1]);
            Assert.Contains("Clear(Clone)", lScreens[2]);
            Assert.StartsWith("CreateStage", lScreens[3]);
            Assert.Matches("ZKey.*\\n.*ChargeCircle", lScreens[4]);
            // Clearing create stage 1 writes no StageInfo1 save.
            Assert.False(File.Exists(lRun.Path("SaveData/StageInfo1.txt")));
            Assert.Contains("ファイルが見つかりません。", lScreens[4]);
            // A missing file, or one of two lanes, leaves the other lanes empty: the turns go on.
            Assert.DoesNotContain("NullReferenceException", lOutput);
            // Create3's two lines fill only the top two lanes, y 235 and 105, with one A each.
            Assert.Single(BattleTests.Xs(lScreens[5], "A", "235"));
            Assert.Single(BattleTests.Xs(lScreens[5], "A", "105"));
        }

        [Fact]
        public void ClearingTheLastStageOpensTheEnding()
        {
            // AllClear, then level 12, stage 4, which the test name treats as the last stage.
            StringBuilder lCommands = new StringBuilder("click StoryMode; click AllClear; click Level12; click Stage4; wait 4.2; ");
            // Three downs then three ups sweep the dragon from the top lane to the bottom and
            // back, so every lane is fired on in turn.
            string[] lLanes = { "DownArrow", "DownArrow", "DownArrow", "UpArrow", "UpArrow", "UpArrow" };
            for (int i = 0; i < 260; i++)
            {
                lCommands.Append("press Z; press X; press C; press V; press Space; press " + lLanes[i % lLanes.Length] + "; ");
            }
            GameRun lRun = new GameRun();
            string lOutput = lRun.Play(lCommands + "show");
            Assert.StartsWith("scene: StoryBoard\n", GameRun.LastScreen(lOutput));
            Assert.Contains("StoryBoard Image Ending", GameRun.LastScreen(lOutput));
            // Stage 4 is the fourth line of StageInfo12, so a cleared flag there makes the file
            // end with ",true".
            Assert.EndsWith(",true\n", lRun.Read("SaveData/StageInfo12.txt"));
        }
    }
}
