// Stand-in for UnityEngine.Light, Flare and LensFlare (Unity engine): settings only.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
    }

    public class Flare : Object
    {
    }

    public class LensFlare : Behaviour
    {
        public Flare flare;
        public float brightness = 1f;
        public Color color = Color.white;
        public float fadeSpeed = 3f;
    }
}
