// Stand-in for ImageCircle.Forms.Plugin.Abstractions: an image that the real plugin draws clipped to a circle.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
