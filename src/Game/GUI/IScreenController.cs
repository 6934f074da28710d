/*
 * Screen controller contract: Initialize receives the Frontend, and Deinitialize releases the
 * controller.
 */
namespace Game.GUI
{
    public interface IScreenController
    {
        void Initialize(Frontend frontend);

        void Deinitialize();
    }
}
