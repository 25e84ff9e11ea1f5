/*
 * Checks the core battle end to end, on story stage 1-1 and on create stages whose lanes a test
 * writes: the opening banner and clock, enemy columns, lane moves, charged shots and their gauges,
 * knockback, damage by kind, scoring, game over, clearing and retry. Each test plays one command
 * script through GameRun and reads the screens by the order of the shows. Xs turns a screen into
 * the x values of one clone name on one lane so positions can be compared, and CreateStage writes
 * Create1.txt for create mode. cStage1 opens the stage for most tests, and cClearStage1 is shared
 * by both clear checks.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// The trailing "; " lets tests append further commands directly.
        /// </summary>
        public const string cStage1 = "click StoryMode; click Level1; click Stage1; ";

        /// <summary>
        /// The x of each object named pName on the lane at pY, in the screen's order.
        /// </summary>
        public static float[] Xs(string pScreen, string pName, string pY)
        {
            // Matches pName plus "(Clone)", then the rest of that line up to "at (x, pY)"; pY goes
            // in unescaped and must equal the printed text, e.g. "235" or "-25", so "A(Clone)
            // Image A at (512, 235)" gives 512.
            MatchCollection lMatches = Regex.Matches(pScreen, Regex.Escape(pName) + "\\(Clone\\) [^\\n]*at \\((-?[\\d.]+), " + pY + "\\)");
            float[] lXs = new float[lMatches.Count];
            for (int i = 0; i < lXs.Length; i++)
            {
                // The invariant culture makes "512.5" parse alike on any machine locale.
                lXs[i] = float.Parse(lMatches[i].Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return lXs;
        }

        /// <summary>
        /// Starts create stage 1 from a stage file of four lanes that the test writes.
        /// </summary>
        public static GameRun CreateStage(params string[] pLanes)
        {
            GameRun lRun = new GameRun();
            // The folder is created first, since File.WriteAllText does not create missing
            // folders.
            Directory.CreateDirectory(lRun.Path("EnemyLineData"));
            // One line per lane, top first, with a final newline: ("A", "", "", "") writes
            // "A\n\n\n\n".
            File.WriteAllText(lRun.Path("EnemyLineData/Create1.txt"), string.Join("\n", pLanes) + "\n");
            return lRun;
        }

        [Fact]
        public void BattleOpensThenEnemiesComeInAColumnASecondAfterTheBanner()
        {
            // The shows fall at 0, 3.5, 5.5, 6.5 and 9.5 s.
            string[] lScreens = GameRun.Screens(new GameRun().Play(cStage1 + "show; wait 3.5; show; wait 2; show; wait 1; show; wait 3; show"));
            Assert.Contains("StageNumber Text \"1-1\"", lScreens[1]);
            Assert.Contains("Time Text \"60\"", lScreens[1]);
            Assert.Contains("Score Text \"0\"", lScreens[1]);
            Assert.Contains("MissionStart", lScreens[2]);
            Assert.Contains("Time Text \"60\"", lScreens[2]);
            Assert.DoesNotContain("(Clone)", lScreens[2]);
            Assert.DoesNotContain("MissionStart", lScreens[3]);
            Assert.Single(Xs(lScreens[3], "A", "235"));
            // The first A has already entered, left of x 710.
            Assert.True(Xs(lScreens[3], "A", "235")[0] < 710);
            // A second later the next A comes on the second lane, one per lane in a column.
            Assert.Single(Xs(lScreens[4], "A", "105"));
            Assert.Single(Xs(lScreens[5], "A", "-25"));
            Assert.Single(Xs(lScreens[5], "A", "-155"));
            // The clock still read 60 at 3.5 s yet reads 54 at 9.5 s, so it only counts once the
            // battle is under way.
            Assert.Contains("Time Text \"54\"", lScreens[5]);
        }

        [Fact]
        public void ArrowsMoveTheDragonOneLaneWithinTheFourOnlyOnceStarted()
        {
            string[] lScreens = GameRun.Screens(new GameRun().Play(cStage1
                + "press DownArrow; show; wait 4; press DownArrow; press DownArrow; press DownArrow; press DownArrow; show; press UpArrow; show"));
            // The press made before the battle starts leaves the dragon on the top lane.
            Assert.Contains("Player Image Dragon at (-520, 235)", lScreens[1]);
            // Four downs from 235 stop at -155: the lanes are 130 apart and there are four of
            // them.
            Assert.Contains("Player Image Dragon at (-520, -155)", lScreens[2]);
            Assert.Contains("Player Image Dragon at (-520, -25)", lScreens[3]);
        }

        [Fact]
        public void ChargedKeysFireTheirShotsAndCoolBeforeTheNext()
        {
            // The four keys fire at 4.5 s; Z is pressed again at once, then shows follow after 0.4
            // s and after 1 s.
            string lOutput = new GameRun().Play(cStage1 + "wait 4.5; press Z; press X; press C; press V; show; press Z; wait 0.4; show; wait 0.6; show");
            string[] lScreens = GameRun.Screens(lOutput);
            Assert.Single(Xs(lScreens[1], "Thrash", "235"));
            Assert.Single(Xs(lScreens[1], "Blow", "235"));
            Assert.Single(Xs(lScreens[1], "Charge", "235"));
            Assert.Single(Xs(lScreens[1], "Magic", "235"));
            // Just after firing, Z's circle fill reads 0.00 to 0.29 and its gauge shows cooling.
            Assert.Matches("Circle Image ThrashCircle fill 0\\.[0-2]\\d at \\(0, 0\\)\\n\\s+Gauge Image ThrashCool", lScreens[1]);
            // Still one Thrash: the Z press made during the cooldown fired nothing.
            Assert.Single(Xs(lScreens[2], "Thrash", "235"));
            Assert.Matches("Circle Image ThrashCircle fill 0\\.[5-7]\\d at \\(0, 0\\)\\n\\s+Gauge Image ThrashCool", lScreens[2]);
            Assert.Contains("Gauge Image ThrashActive", lScreens[3]);
            Assert.Contains("sound: ChargeFinish", lScreens[2]);
            // Four Shoot sounds in all, one per key, none for the repeated Z.
            Assert.Equal(4, Regex.Matches(lOutput, "sound: Shoot").Count);
        }

        [Fact]
        public void ShotsKnockBackSurvivorsAndKillsScoreThePointsWithThePositionBonus()
        {
            // Shows at 5.5 s, 3 s after an X shot, then 3 s after a Z shot.
            string[] lScreens = GameRun.Screens(new GameRun().Play(cStage1 + "wait 5.5; show; press X; wait 3; show; press Z; wait 3; show"));
            float lBefore = Xs(lScreens[1], "A", "235")[0];
            float lKnocked = Xs(lScreens[2], "A", "235")[0];
            // 153 frames of walking at 2 units take it to lBefore - 306 unless the shot pushed it back.
            Assert.True(lKnocked > lBefore - 306 + 30, "knocked back from " + lBefore + " to " + lKnocked);
            Assert.Contains("sound: BlowHit", lScreens[1]);
            Assert.Contains("sound: ThrashHit", lScreens[2]);
            Assert.Equal(2, Xs(lScreens[2], "A", "235").Length);
            Assert.Single(Xs(lScreens[3], "A", "235"));
            int lScore = int.Parse(Regex.Match(lScreens[3], "Score Text \"(\\d+)\"").Groups[1].Value);
            // The score is 100 plus 5% of (640 + x) at the kill; a kill at x 300, for example,
            // scores 100 + 47 = 147, and x lies between the walked and the knocked position.
            Assert.InRange(lScore, 100 + (int)((640 + lKnocked - 306) * 0.05f), 100 + (int)((640 + lKnocked) * 0.05f));

            // Z's shot and C's faster one enter the same enemy in one frame: one kill, scored once.
            string lBoth = CreateStage("A", "", "", "").Play("click CreateMode; click Create1; wait 13.96; press Z; press C; wait 2; show");
            Assert.Equal(2, Regex.Matches(lBoth, "EnemyHP").Count);
            // Both hits log EnemyHP, yet 121 is scored once: a bonus of 21 by the formula above,
            // for an x from -220 up to -200.
            Assert.Contains("Score Text \"121\"", GameRun.LastScreen(lBoth));
        }

        [Fact]
        public void MatchingKindDoublesTheDamageAndHalvesWhatTheShotLoses()
        {
            // An A-free stage with B on the top two lanes: Z fires on the top one, then after a
            // move down, X fires on the second.
            string lOutput = CreateStage("B", "B", "", "").Play("click CreateMode; click Create1; wait 6; press Z; wait 1; press DownArrow; press X; wait 2.5; show");
            // Z's shot matches B: it kills and keeps 3 HP; X's shot does not, so B keeps 12 HP and
            // the shot is spent.
            Assert.Contains("EnemyHP0\npBullet.HP :3\nEnemyAttPower:5\npAttribute:2", lOutput);
            Assert.Contains("EnemyHP12\npBullet.HP :0\nEnemyAttPower:5\npAttribute:1", lOutput);
            string lScreen = GameRun.LastScreen(lOutput);
            Assert.Empty(Xs(lScreen, "B", "235"));
            Assert.Single(Xs(lScreen, "Thrash", "235"));
            Assert.Single(Xs(lScreen, "B", "105"));
            Assert.Empty(Xs(lScreen, "Blow", "105"));
        }

        [Fact]
        public void EnemyAtTheEndLineEndsTheBattleAndReturnGoesBackToTheLevel()
        {
            // By 19 s an enemy has reached the end line; the later DownArrow must not move the
            // dragon, and Return leaves for the stage list.
            string lOutput = new GameRun().Play(cStage1 + "wait 19; show; press DownArrow; show; press Return; show");
            string[] lScreens = GameRun.Screens(lOutput);
            Assert.Contains("Failed(Clone) Image Failed", lScreens[1]);
            Assert.Contains("sound: GameOver", lOutput);
            Assert.DoesNotContain("playing: BattleStage", lScreens[1]);
            Assert.Contains("Player Image Dragon at (-520, 235)", lScreens[2]);
            Assert.StartsWith("SelectStage", lScreens[3]);
            Assert.Contains("Stage1 Image b1_1", lScreens[3]);
        }

        [Fact]
        public void GameOverGoesBackByItselfAfterSevenSeconds()
        {
            // Still in battle at 19 s, back on the stage list by 26.2 s.
            string[] lScreens = GameRun.Screens(new GameRun().Play(cStage1 + "wait 19; show; wait 7.2; show"));
            Assert.StartsWith("BattleStage", lScreens[1]);
            Assert.StartsWith("SelectStage", lScreens[2]);
            Assert.Contains("Stage1 Image b1_1", lScreens[2]);
        }

        /// <summary>
        /// Kills stage 1's enemies across the lanes, then waits out the clock; the three shows come
        /// before the clear, 3 s after it, and after Space.
        /// </summary>
        const string cClearStage1 = cStage1 + "wait 10; press Z; wait 1.1; press Z; press DownArrow; press C; press DownArrow; press V; "
            + "press DownArrow; wait 1; press Z; wait 50; show; wait 3; show; press Space; show";

        [Fact]
        public void ClearingSavesTheFlagAndARisingScoreThenOpensTheNextStage()
        {
            GameRun lRun = new GameRun();
            string[] lScreens = GameRun.Screens(lRun.Play(cClearStage1));
            Assert.DoesNotContain("Clear(Clone)", lScreens[1]);
            Assert.Contains("Clear(Clone) Image Clear", lScreens[2]);
            string lScore = Regex.Match(lScreens[2], "Score Text \"(\\d+)\"").Groups[1].Value;
            // The save holds four "score,flag" lines, one per stage; only the first is written.
            Assert.Equal(lScore + ",true\n0,false\n0,false\n0,false\n", lRun.Read("SaveData/StageInfo1.txt"));
            Assert.StartsWith("SelectStage", lScreens[3]);
            Assert.Contains("HiScore Text \"" + lScore + "\"", lScreens[3]);
            Assert.Contains("Stage2 Image b1_2", lScreens[3]);

            // A stored 9000 stays because this run's score does not beat it, yet its flag still
            // turns true.
            GameRun lBetter = new GameRun().Save(1, "9000,false", "0,false", "0,false", "0,false");
            lBetter.Play(cClearStage1);
            Assert.Equal("9000,true\n0,false\n0,false\n0,false\n", lBetter.Read("SaveData/StageInfo1.txt"));
        }

        [Fact]
        public void RetryRestartsWithTheStageMusicAndBackKeepsTheChosenShots()
        {
            // Z is set to shot 3; Retry is clicked 6 s into the battle.
            string lOutput = new GameRun().Play("click StoryMode; click SelectBullet; select ZKeyBullet 3; click Decide; click Level1; click Stage1; "
                + "wait 6; click Retry; show; click Back; show; click Stage1; show");
            string[] lScreens = GameRun.Screens(lOutput);
            Assert.Contains("MissionStart", lScreens[1]);
            Assert.DoesNotContain("(Clone)", lScreens[1]);
            Assert.Contains("Time Text \"60\"", lScreens[1]);
            Assert.Contains("playing: BattleStage", lScreens[1]);
            Assert.StartsWith("SelectStage", lScreens[2]);
            Assert.Contains("Stage1 Image b1_1", lScreens[2]);
            // After Back and re-entry, Z still shows shot 3's MagicCircle.
            Assert.Matches("ZKey.*\\n.*MagicCircle", lScreens[3]);
        }
    }
}
