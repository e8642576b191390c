using Xamarin.Forms;

namespace TheBalancer.Controls
{
    /// <summary>
    /// Label cut to at most Lines lines with an ellipsis; -1 keeps the default label behaviour.
    /// </summary>
    public class MultiLineLabel : Label
    {
        public int Lines { get; set; } = -1;
    }
}
