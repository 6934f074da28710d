/*
 * Rate-us prompt. Postponing sets a postponement limit from the configured days and closes the
 * view. Rating marks the prompt completed, opens the store page built from the application
 * identifier and closes. The Later button is hidden whenever the stored state is already
 * Postponed.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Settings;

namespace Game.GUI
{
    public class RateUsView : View
    {
        private const string ANDROID_RATE_US_LINK = "market://details?id={0}";

        private Button m_ButtonLater;

        public void Postpone()
        {
            UserSettings.SetRateUsAttemptsLimit(SettingsManager.Instance.GameSettings.RateUs.PostponeDays);
            Close();
        }

        public void RateUs()
        {
            UserSettings.SetRateUsState(UserSettings.ERateUsState.Completed);
            Application.OpenURL(ANDROID_RATE_US_LINK.FormatWith(Application.identifier));
            Close();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_ButtonLater = this.GetComponentInChildren<Button>("ButtonLater", true);

            UserSettings.ERateUsState rateUsState = UserSettings.GetRateUsState();

            if (rateUsState == UserSettings.ERateUsState.Postponed)
            {
                m_ButtonLater.gameObject.SetActive(false);
            }
        }
    }
}
