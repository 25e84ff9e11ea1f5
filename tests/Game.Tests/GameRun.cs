using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game in a fresh working directory of its own, sends it the player's commands on
    /// standard input and keeps what it printed.
    /// </summary>
    public sealed class GameRun
    {
        public readonly string mFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        public GameRun()
        {
            Directory.CreateDirectory(Path("SaveData"));
        }

        /// <summary>
        /// Writes ./SaveData/StageInfo{level}.txt with the four stages' "score,flag" lines.
        /// </summary>
        public GameRun Save(int pLevel, params string[] pStages)
        {
            File.WriteAllText(Path("SaveData/StageInfo" + pLevel + ".txt"), string.Join(Environment.NewLine, pStages) + Environment.NewLine);
            return this;
        }

        public string Path(string pFile)
        {
            return System.IO.Path.Combine(mFolder, pFile);
        }

        public string Read(string pFile)
        {
            return File.ReadAllText(Path(pFile)).Replace("\r", string.Empty);
        }

        /// <summary>
        /// Runs the game to the end of pCommands (one a line) and returns what it printed.
        /// </summary>
        public string Play(string pCommands)
        {
            ProcessStartInfo lStart = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
            {
                WorkingDirectory = mFolder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            using (Process lGame = Process.Start(lStart))
            {
                lGame.StandardInput.Write(pCommands.Replace("; ", "\n") + "\n");
                lGame.StandardInput.Close();
                string lOutput = lGame.StandardOutput.ReadToEnd();
                lGame.WaitForExit();
                return lOutput;
            }
        }

        /// <summary>
        /// What pOutput printed split at each `show`: [1] is the first screen, with what was
        /// printed after it up to the next.
        /// </summary>
        public static string[] Screens(string pOutput)
        {
            return pOutput.Split("scene: ");
        }

        /// <summary>
        /// The text after the last `show` of pOutput: the screen that it printed.
        /// </summary>
        public static string LastScreen(string pOutput)
        {
            return pOutput.Substring(pOutput.LastIndexOf("scene: ", StringComparison.Ordinal));
        }
    }
}
