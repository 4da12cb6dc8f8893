// The game board's parts, by group (popups, tutorial, online),
// each in its own file; GameBoard.Build calls them before the scene is finished.
using UnityEngine;

namespace Host
{
    public static partial class BoardParts
    {
        public static void Build(GameObject twilightStruggle)
        {
            BuildPopups(twilightStruggle);
            BuildTutorial(twilightStruggle);
            BuildOnline(twilightStruggle);
        }

        static partial void BuildPopups(GameObject twilightStruggle);
        static partial void BuildTutorial(GameObject twilightStruggle);
        static partial void BuildOnline(GameObject twilightStruggle);
    }
}
