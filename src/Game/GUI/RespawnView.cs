/*
 * Supplies the fading respawn message: the localized text for the configured ID, with the
 * director's current attempt count formatted into it.
 */
using Game.Gameplay;

namespace Game.GUI
{
    public class RespawnView : FadingTextView    
    {
        protected override string GetText()
        {
            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            string text = Localization.LocalizationManager.Instance.GetText(gameplayDirector.GameSettings.Texts.RespawnTextID);

            return text.FormatWith(gameplayDirector.Attempt);
        }
    }
}
