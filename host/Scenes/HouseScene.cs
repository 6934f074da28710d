using UnityEngine;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildHouse()
        {
        }
    }
}
