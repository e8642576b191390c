using Xamarin.Forms;

namespace TheBalancer.Controls
{
    /// <summary>
    /// Frame that the platform draws with a rounded outline in its OutlineColor.
    /// </summary>
    public class BorderFrame : Frame
    {
    }
}
