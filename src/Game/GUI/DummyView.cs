/*
 * Adds no members, so all of its behaviour comes from View.
 */
namespace Game.GUI
{
    public class DummyView : View
    {

    }
}
