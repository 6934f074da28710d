/*
 * A title menu that, once the input delay has passed, answers Submit with a click sound and shows
 * NintendoModeSelectionView.
 */
using UnityEngine;

namespace Game.GUI
{
    public class NintendoMainMenuView : NintendoBaseView
    {
        protected override void OnNext()
        {
            if (!IsControlEnabled) return;

            base.OnNext();

            Frontend.Show<NintendoModeSelectionView>();
        }

        /// <summary>
        /// This empty override drops the base click sound, so Cancel does nothing on this menu.
        /// </summary>
        protected override void OnBack()
        {

        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (!IsControlEnabled) return;

            if (Input.GetButtonDown("Submit"))
            {
                Next();
            }
        }
    }
}
