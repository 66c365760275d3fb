// Stand-in for the 2D Pixel Perfect package's camera component: the two settings PixelSnap reads.
namespace UnityEngine
{
    public class PixelPerfectCamera : Behaviour
    {
        public bool retroSnap;
        public int assetsPixelsPerUnit = 100;
    }
}
