// Stand-in for Plugin.Media: only the camera questions TheBalancer asks. The device has a camera that
// takes photos, so both answer yes.
namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
    }
}
