/*
 * Builds a Unity Color from red, green and blue on a 0–255 scale by dividing each by 255, so 128
 * becomes about 0.502; alpha stays on the 0–1 scale.
 */
using UnityEngine;

namespace Game
{
    public static class ColorUtils
    {
        #region Public

        public static Color GetColor( float red, float green, float blue, float alpha )
        {
            return new Color( red / 255, green / 255, blue / 255, alpha );
        }

        #endregion //Public
    }
}
