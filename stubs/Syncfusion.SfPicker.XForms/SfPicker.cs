// Stand-in for Syncfusion.SfPicker.XForms (paid licence): the picker members TheBalancer calls, as a plain Forms view.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    public enum PickerMode { Default, Dialog }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class ColumnLoadedEventArgs : EventArgs
    {
        public int Column { get; set; }
        public double ColumnWidth { get; set; }
    }

    /// <summary>
    /// A picker of columns. The device shows it as a dialog while IsOpen is true, sets SelectedItem
    /// to what the user picks and then calls PressOk or PressCancel.
    /// </summary>
    public class SfPicker : View
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfPicker), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPicker), false,
                propertyChanged: (b, o, n) => { if ((bool)n) ((SfPicker)b).LoadColumns(); });

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public object ItemsSource { get; set; }
        public object ColumnHeaderText { get; set; }
        public string HeaderText { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowColumnHeader { get; set; }
        public double ColumnHeaderHeight { get; set; }
        public double PickerHeight { get; set; }
        public double PickerWidth { get; set; }
        public double SelectedItemFontSize { get; set; }
        public double UnSelectedItemFontSize { get; set; }
        public PickerMode PickerMode { get; set; }

        public event EventHandler Closed;
        public event EventHandler<SelectionChangedEventArgs> OkButtonClicked;
        public event EventHandler<ColumnLoadedEventArgs> OnColumnLoaded;

        /// <summary>The dialog's OK button: reports the selection, then closes.</summary>
        public void PressOk()
        {
            OkButtonClicked?.Invoke(this, new SelectionChangedEventArgs());
            Close();
        }

        /// <summary>The dialog's Cancel button (or back): closes without reporting.</summary>
        public void PressCancel()
        {
            Close();
        }

        void Close()
        {
            IsOpen = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        void LoadColumns()
        {
            int column = 0;
            if (ItemsSource is IEnumerable columns)
                foreach (var c in columns)
                    OnColumnLoaded?.Invoke(this, new ColumnLoadedEventArgs { Column = column++ });
        }
    }
}
