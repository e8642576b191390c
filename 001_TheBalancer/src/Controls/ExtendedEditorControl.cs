using Xamarin.Forms;

namespace TheBalancer.Controls
{
    /// <summary>
    /// Editor that the platform can draw with a rounded border and that grows with its text.
    /// </summary>
    public class ExtendedEditorControl : Editor
    {
        public static readonly BindableProperty HasRoundedCornerProperty =
            BindableProperty.Create(nameof(HasRoundedCorner), typeof(bool), typeof(ExtendedEditorControl), false);

        public bool HasRoundedCorner
        {
            get { return (bool)GetValue(HasRoundedCornerProperty); }
            set { SetValue(HasRoundedCornerProperty, value); }
        }

        public bool IsExpandable
        {
            get { return AutoSize == EditorAutoSizeOption.TextChanges; }
            set { AutoSize = value ? EditorAutoSizeOption.TextChanges : EditorAutoSizeOption.Disabled; }
        }
    }
}
