// Stand-in for Plugin.Media: only the camera questions TheBalancer asks; the device may set the answers.
namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        public bool IsCameraAvailable { get; set; } = true;
        public bool IsTakePhotoSupported { get; set; } = true;
    }
}
