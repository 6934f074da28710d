// Stand-in for UnityEngine.Light, Flare and LensFlare (Unity engine): settings only.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }

    public class Flare : Object
    {
    }

    public class LensFlare : Behaviour
    {
    }
}
