/*
 * Adds no members, so all of its behaviour comes from View.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
    public class GameFinishedView : View
    {

    }
}
