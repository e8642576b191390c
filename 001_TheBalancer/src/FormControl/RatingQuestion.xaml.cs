/*
 * A reusable view that shows a question, captions for the lowest and highest rating, and three
 * star ratings for morning, afternoon and night. Six bindable properties hold the state, and all
 * of them bind two-way by default. OnPropertyChanged copies each new value into the matching label
 * or rating control. The three ValueChanged handlers write the user's choice back into the integer
 * properties, so a bound source receives it. The constructor picks the star layout from the
 * platform and device idiom.
 */
using Xamarin.Forms;

namespace TheBalancer.FormControl
{
    public partial class RatingQuestion : ContentView
    {
        /// <summary>
        /// No default value is given, so Question starts as null until a binding or setter supplies
        /// text.
        /// </summary>
        public static readonly BindableProperty QuestionProperty = BindableProperty.Create
             (
                 propertyName: "Question",
                 returnType: typeof(string),
                 declaringType: typeof(RatingQuestion),
                 defaultBindingMode: BindingMode.TwoWay
             );
        public static readonly BindableProperty LowestRatingProperty = BindableProperty.Create
             (
                 propertyName: "LowestRating",   
                 returnType: typeof(string),
                 declaringType: typeof(RatingQuestion),
                 defaultBindingMode: BindingMode.TwoWay
             );
        public static readonly BindableProperty HighestRatingProperty = BindableProperty.Create
             (
                 propertyName: "HighestRating",    
                 returnType: typeof(string),
                 declaringType: typeof(RatingQuestion),
                 defaultBindingMode: BindingMode.TwoWay
             );
        /// <summary>
        /// The three time-of-day ratings start at 0 and bind two-way, so a rating picked in the
        /// view flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty MorningProperty = BindableProperty.Create
             (
                 propertyName: "Morning",    
                 returnType: typeof(int),
                 declaringType: typeof(RatingQuestion),
                 defaultValue: 0,
                 defaultBindingMode: BindingMode.TwoWay
             );
        public static readonly BindableProperty AfternoonProperty = BindableProperty.Create
            (
                propertyName: "Afternoon",    
                returnType: typeof(int),
                declaringType: typeof(RatingQuestion),
                defaultValue: 0,
                defaultBindingMode: BindingMode.TwoWay
            );
        public static readonly BindableProperty NightProperty = BindableProperty.Create
             (
                 propertyName: "Night",    
                 returnType: typeof(int),
                 declaringType: typeof(RatingQuestion),
                 defaultValue: 0,
                 defaultBindingMode: BindingMode.TwoWay
             );
        public RatingQuestion()
        {
            InitializeComponent();
            // At construction these copies only see the default values (null text); later values
            // reach the labels through OnPropertyChanged.
            lblQuestion.Text = Question;
            lblLowestRating.Text = LowestRating;
            lblHighestRating.Text = HighestRating;

            // Only iPad-class iOS devices show the three rating groups side by side; every other
            // platform and idiom stacks them vertically.
            if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
            {
                slStars.Orientation = StackOrientation.Horizontal;
            }
            else
            {
                slStars.Orientation = StackOrientation.Vertical;
            }

            if (Device.RuntimePlatform == "Android" && Device.Idiom == TargetIdiom.Phone)
            {
                // Android phones drop the margins of the three rating groups, while other devices
                // keep the margins set in the layout.
                slMorning.Margin = slAfternoon.Margin = slNight.Margin = 0;
            }
        }
        /// <summary>
        /// Each branch compares against the registered PropertyName, so a renamed property stays
        /// matched. A change to any other property gets only the base handling.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == QuestionProperty.PropertyName)
            {
                lblQuestion.Text = Question;
            }else if (propertyName == LowestRatingProperty.PropertyName)
            {
                lblLowestRating.Text = LowestRating;
            }else if (propertyName == HighestRatingProperty.PropertyName)
            {
                lblHighestRating.Text = HighestRating;
            }else if (propertyName == MorningProperty.PropertyName)
            {
                // This keeps the star control in step when Morning is set from code or from a
                // binding.
                ratingMorning.Rating = Morning;
            }
            else if (propertyName == AfternoonProperty.PropertyName)
            {
                ratingAfterNoon.Rating = Afternoon;
            }
            else if (propertyName == NightProperty.PropertyName)
            {
                ratingNight.Rating = Night;
            }
        }
        public string Question
        {
            get
            {
                return (string)GetValue(QuestionProperty);
            }
            set
            {
                SetValue(QuestionProperty, value);
            }
        }
        public string LowestRating
        {
            get
            {
                return (string)GetValue(LowestRatingProperty);
            }
            set
            {
                SetValue(LowestRatingProperty, value);
            }
        }
        public string HighestRating
        {
            get
            {
                return (string)GetValue(HighestRatingProperty);
            }
            set
            {
                SetValue(HighestRatingProperty, value);
            }
        }
        public int Morning
        {
            get
            {
                return (int)GetValue(MorningProperty);
            }
            set
            {
                SetValue(MorningProperty, value);
            }
        }
        public int Afternoon
        {
            get{
                return (int)GetValue(AfternoonProperty);
            }
            set{
                SetValue(AfternoonProperty, value);
            }
        }
        public int Night
        {
            get
            {
                return (int)GetValue(NightProperty);
            }
            set
            {
                SetValue(NightProperty, value);
            }
        }

        /// <summary>
        /// The cast truncates toward zero; for example, a value of 3.7 stores 3. If 3 differs from
        /// the current Morning, OnPropertyChanged then sets ratingMorning.Rating to 3.
        /// </summary>
        private void ratingMorning_ValueChanged(object sender, float e)
        {
            this.Morning = (int)e;
        }

        /// <summary>
        /// This follows the same truncation as the morning handler, but feeds Afternoon.
        /// </summary>
        private void ratingAfterNoon_ValueChanged(object sender, float e)
        {
            this.Afternoon = (int)e;
        }

        /// <summary>
        /// This follows the same truncation as the morning handler, but feeds Night.
        /// </summary>
        private void ratingNight_ValueChanged(object sender, float e)
        {
            this.Night = (int)e;
        }
    }
}
