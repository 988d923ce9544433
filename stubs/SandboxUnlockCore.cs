// Stand-in for the custom sandbox helper mod: its lists of extra sandbox creatures and kill scores.
using System.Collections.Generic;

namespace SandboxUnlockCore
{
    public class Main
    {
        public static List<MultiplayerUnlocks.SandboxUnlockID> creatures = new List<MultiplayerUnlocks.SandboxUnlockID>();
        public static Dictionary<MultiplayerUnlocks.SandboxUnlockID, int> killScores = new Dictionary<MultiplayerUnlocks.SandboxUnlockID, int>();
    }
}
