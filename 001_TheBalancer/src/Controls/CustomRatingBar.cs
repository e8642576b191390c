using System;
using Xamarin.Forms;

namespace TheBalancer.Controls
{
    /// <summary>
    /// A bar of up to MaxStars stars. Each change of Rating, by code or by the user, raises
    /// RatingChanged with the new value; a read-only bar is not changed by the user.
    /// </summary>
    public class CustomRatingBar : View
    {
        public static readonly BindableProperty RatingProperty =
            BindableProperty.Create(nameof(Rating), typeof(float), typeof(CustomRatingBar), 0f,
                propertyChanged: (b, o, n) => ((CustomRatingBar)b).RatingChanged?.Invoke(b, (float)n));

        public float Rating
        {
            get { return (float)GetValue(RatingProperty); }
            set { SetValue(RatingProperty, value); }
        }

        public int MaxStars { get; set; }

        public bool IsReadonly { get; set; }

        public event EventHandler<float> RatingChanged;
    }
}
