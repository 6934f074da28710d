/*
 * A pause button: clicking it sends PauseMenuRequest, which InGameScreen answers by opening a
 * pause view. With a gamepad it also shows its hint while shown and hides it while hidden.
 */
namespace Game.GUI
{
    public class HUDPauseControl : HUDButtonControl
    {
        protected override void OnShow()
        {
            base.OnShow();

            if (ControllerType == EControllerType.Gamepad)
            {
                ShowHint(true);
            }
        }

        protected override void OnHide()
        {
            base.OnHide();

            if (ControllerType == EControllerType.Gamepad)
            {
                HideHint(); 
            }
        }
        
        protected override void OnButtonClicked()
        {
            base.OnButtonClicked();
            
            RequestOptionsView();
        }

        private void RequestOptionsView()
        {
            Messages.Send(MessageID.HUD.PauseMenuRequest, this, null);
        }
    }
}
