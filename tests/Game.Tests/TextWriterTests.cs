/*
 * Calls the game's TextWriter directly: a missing or empty level file gets four "0,false" lines
 * written and returned, and a record with no comma throws.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class TextWriterTests
    {
        [Fact]
        public void MissingOrEmptyLevelFileIsFilledAndRecordWithoutCommaThrows()
        {
            string lFolder = new GameRun().Path("SaveData");
            // Built with Environment.NewLine, because File.ReadAllText here keeps the platform's
            // line ends.
            string lDefault = string.Concat(System.Linq.Enumerable.Repeat("0,false" + Environment.NewLine, 4));
            string lMissing = Path.Combine(lFolder, "StageInfo1.txt");
            Assert.Equal(lDefault, TextWriter.GetStageInfoStr(lMissing));
            Assert.Equal(lDefault, File.ReadAllText(lMissing));
            string lEmpty = Path.Combine(lFolder, "StageInfo2.txt");
            File.WriteAllText(lEmpty, string.Empty);
            Assert.Equal(lDefault, TextWriter.GetStageInfoStr(lEmpty));
            Assert.Throws<IndexOutOfRangeException>(() => TextWriter.SetAndGetStageInfo("5,true\n7\n0,false\n0,false\n"));
        }
    }
}
