using System.ComponentModel;

namespace TheBalancer.Controls
{
    /// <summary>
    /// Binding context of the pages with a CustomDateTimePicker; SelectedTime holds the picker's
    /// selection, one value per column.
    /// </summary>
    public class CustomDateTimePickerViewModel : INotifyPropertyChanged
    {
        private object selectedTime;

        public object SelectedTime
        {
            get { return selectedTime; }
            set
            {
                selectedTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedTime)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
