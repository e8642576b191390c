using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TheBalancer.Controls
{
    /// <summary>
    /// Options live in Children. SelectedValue is a plain field rather than a bindable property, so
    /// only ValueChanged reports changes.
    /// </summary>
    [ContentProperty("Children")]
    public class SegmentedControl : View, IViewContainer<SegmentedControlOption>
    {
        /// <summary>
        /// Options on the control
        /// </summary>
        public IList<SegmentedControlOption> Children { get; set; }

        /// <summary>
        /// Constructor of the control
        /// </summary>
        public SegmentedControl()
            : base()
        {
            this.Children = new List<SegmentedControlOption>();
        }

        /// <summary>
        /// Event will be fired when value changed
        /// </summary>
        public event ValueChangedEventHandler ValueChanged;

        /// <summary>
        /// Current value
        /// </summary>
        private string selectedValue;

        /// <summary>
        /// Value of the control
        /// </summary>
        public string SelectedValue
        {
            get { return this.selectedValue; }
            set
            {
                // ValueChanged fires on every set, even when the value is unchanged or null.
                this.selectedValue = value;

                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Event handler delegate
        /// </summary>
        public delegate void ValueChangedEventHandler(object sender, EventArgs e);
    }
}
