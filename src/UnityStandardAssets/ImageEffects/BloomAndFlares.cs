/*
 * Option enums for bloom and lens flares: tweak level, HDR mode, screen blend mode and flare
 * style.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum TweakMode34
    {
        Basic,
        Complex
    }

    public enum HDRBloomMode
    {
        Auto,
        On,
        Off
    }

    public enum BloomScreenBlendMode
    {
        Screen,
        Add
    }

    public enum LensflareStyle34
    {
        Ghosting,
        Anamorphic,
        Combined
    }
}
