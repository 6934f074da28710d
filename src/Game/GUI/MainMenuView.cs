/*
 * Adds no members, so all of its behaviour comes from View.
 */
using UnityEngine;

namespace Game.GUI
{
    public class MainMenuView : View
    {
        
    }
}
