/*
 * Builds a four-column picker for a date plus a 12-hour time. The columns hold date labels for
 * every day from two years before to two years after the current year, hours 1 to 12, minutes 00
 * to 59, and AM/PM. The constructor fills these columns, hands them to the picker as ItemsSource,
 * and hooks column loading to set widths per platform. SetSelectedItems builds one value per
 * column in the same order and fills any missing value from the current time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Syncfusion.SfPicker.XForms;
using TheBalancer.Classes;
using Xamarin.Forms;

namespace TheBalancer.Controls
{
    public class CustomDateTimePicker : SfPicker
    {
        /// <summary>
        /// Gets one entry per date label in StringDate, added in the same loop, so index i of both
        /// lists names the same day.
        /// </summary>
        public ObservableCollection<string> ActualDate;
        public ObservableCollection<object> StringDate;
        public ObservableCollection<object> Minute;
        public ObservableCollection<object> Hour;
        public ObservableCollection<object> Format;
        public ObservableCollection<object> Datetime { get; set; }
        public ObservableCollection<string> Headers { get; set; }

        public CustomDateTimePicker()
        {
            // All six collections must exist before PopulateCollections runs, because it writes
            // into each of them.
            ActualDate = new ObservableCollection<string>();
            Datetime = new ObservableCollection<object>();
            StringDate = new ObservableCollection<object>();
            Minute = new ObservableCollection<object>();
            Hour = new ObservableCollection<object>();
            Format = new ObservableCollection<object>();

            Headers = new ObservableCollection<string>();
            Headers.Add("Date");
            Headers.Add("Hrs");
            Headers.Add("Min");
            Headers.Add("Format");

            PopulateCollections(Datetime);
            ItemsSource = Datetime;
            ColumnHeaderText = Headers;

            HeaderText = "DATE TIME PICKER";
            ShowFooter = true;
            ShowHeader = false;
            ShowColumnHeader = false;

            OnColumnLoaded += CustomDateTimePicker_OnColumnLoaded;


        }

        /// <summary>
        /// Read once, when the class is first used, so it keeps the page width of that moment.
        /// Application.Current.MainPage must already be set by then.
        /// </summary>
        public static double ScreenWidth = Application.Current.MainPage.Width;

        private void CustomDateTimePicker_OnColumnLoaded(object sender, ColumnLoadedEventArgs e)
        {
            // On Android only a width of exactly 360 changes the columns. The date gets 360 + 40 =
            // 400, hours and minutes get 360 - 210 = 150, and AM/PM gets 360 - 240 = 120.
            if (Device.OS == TargetPlatform.Android && ScreenWidth == 360)
            {
                if (e.Column == 0)
                    e.ColumnWidth = ScreenWidth + 40;
                if (e.Column == 1)
                    e.ColumnWidth = ScreenWidth - 210;
                if (e.Column == 2)
                    e.ColumnWidth = ScreenWidth - 210;
                if (e.Column == 3)
                {
                    e.ColumnWidth = ScreenWidth - 240;
                }
            }
            // The iOS branches exclude each other. Tablets get widths of 130/50/50/70 and other
            // iOS devices 150/50/50/50.
            if (Device.OS == TargetPlatform.iOS && Device.Idiom == TargetIdiom.Tablet)
            {
                if (e.Column == 0)
                    e.ColumnWidth = 130;
                if (e.Column == 1)
                    e.ColumnWidth = 50;
                if (e.Column == 2)
                    e.ColumnWidth = 50;

                if (e.Column == 3)
                {
                    e.ColumnWidth = 70;
                }
            }
            else if (Device.OS == TargetPlatform.iOS)
            {
                if (e.Column == 0)
                    e.ColumnWidth = 150;
                if (e.Column == 1)
                    e.ColumnWidth = 50;
                if (e.Column == 2)
                    e.ColumnWidth = 50;

                if (e.Column == 3)
                {
                    e.ColumnWidth = 50;
                }
            }

        }

        void PopulateCollections(ObservableCollection<object> datetime)
        {
            try
            {
                List<int> years = new List<int>();
                int startYear = DateTime.Now.Year - 2;
                int endYear = DateTime.Now.Year + 2;

                DateTime currentDateTime = DateTime.Now;

                // There are five years in all: endYear - startYear is 4, and the loop runs i = 0
                // to 4 inclusive.
                int yearsLenght = endYear - startYear;

                for (int i = 0; i <= yearsLenght; i++)
                {
                    years.Add(startYear);
                    startYear++;
                }

                foreach (int year in years)
                {
                    for (int month = 1; month <= 12; month++)
                    {
                        int days = DateTime.DaysInMonth(year, month);

                        for (int d = 1; d <= days; d++)
                        {
                            string dateTime = String.Empty;

                            // Only the current day is labelled "Today", which is also what
                            // SetSelectedItems selects when no Day is given. Any other day gets a
                            // label such as "Tue Mar 05 " followed by the year.
                            if ((year) == currentDateTime.Year && (month) == currentDateTime.Month && (d) == currentDateTime.Day)
                            {
                                dateTime = "Today";
                            }
                            else
                            {
                                DateTime date = new DateTime(year, month, d);

                                // Day names come from the DayOfWeek enum and month names from the
                                // invariant culture, both in English and at least three letters
                                // long whatever the phone's language. The day is padded to two
                                // digits, so day 5 becomes "05".
                                string day = date.DayOfWeek.ToString().Substring(0, 3);

                                dateTime = day + " ";
                                dateTime = dateTime + CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month).Substring(0, 3) + " ";

                                if (d < 10)
                                {
                                    dateTime = dateTime + "0" + d + " " + year;
                                }
                                else
                                {
                                    dateTime = dateTime + d + " " + year;
                                }
                            }

                            ActualDate.Add(new DateTime(year, month, d).Date.ToString());

                            StringDate.Add(dateTime);
                        }

                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // This runs even if the date loop threw, so the time columns are still filled. Hours
            // run "1" to "12", with no "0".
            for (int i = 1; i <= 12; i++)
            {
                Hour.Add(i.ToString());
            }

            for (int i = 0; i < 60; i++)
            {
                if (i < 10)
                    Minute.Add("0" + i);

                else
                    Minute.Add(i.ToString());
            }

            Format.Add("AM");
            Format.Add("PM");

            // The order in which these lists are added fixes the column indexes 0 to 3 used by the
            // width handler and by SetSelectedItems.
            Datetime.Add(StringDate);
            Datetime.Add(Hour);
            Datetime.Add(Minute);
            Datetime.Add(Format);
        }

        /// <summary>
        /// Hour and Minute here are the int parameters, and they hide the column fields with the
        /// same names. A 0, or an empty Day or AMPM, counts as not given and is replaced from the
        /// current time, so midnight or minute 0 cannot be passed in.
        /// </summary>
        public void SetSelectedItems(string Day = "", int Hour = 0, int Minute = 0, string AMPM = "")
        {
            ObservableCollection<object> items = new ObservableCollection<object>();


            DateTime CurrentTime = DateTime.Now;

           
            if (Day.IsNullOrEmpty())
                items.Add("Today");
            else
            {
                items.Add(Day);
            }

            if (Hour != 0)
            {
                // A 24-hour Hour becomes a 12-hour value: 9 stays "9", 12 stays "12", and 15
                // becomes "3".
                if (Hour < 13)
                    items.Add(Hour.ToString());
                else
                    items.Add((Hour - 12).ToString());
            }
            else
            {
                if (CurrentTime.Hour == 0)
                    items.Add("12");
                else if (CurrentTime.Hour < 13)
                    items.Add(DateTime.Now.Hour.ToString());
                else
                    items.Add((DateTime.Now.Hour - 12).ToString());

            }

            if (Minute != 0)
                items.Add(Minute.ToString("00"));
            else
                items.Add(DateTime.Now.Minute.ToString("00"));

            // Without AMPM, the 24-hour Hour given (else the current time) gives AM before 12:00
            // and PM from 12:00 on.
            if (AMPM.IsNullOrEmpty())
            {
                if ((Hour != 0 ? Hour : CurrentTime.Hour) < 12)
                    items.Add("AM");
                else
                    items.Add("PM");
            }
            else
            {
                items.Add(AMPM);
            }

            SelectedItem = items;
        }
    }
}
