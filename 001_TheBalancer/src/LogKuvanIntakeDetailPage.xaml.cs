/*
 * Shows one day's Kuvan intake. The constructor and OnAppearing each parse the log's date with the
 * invariant culture, fetch that day's consumed record from the controller by its MM/dd/yyyy form,
 * and pass the record to loadKuvanDetail. loadKuvanDetail fills the labels and the title, then
 * starts loading the day's entries into the list. Tapping an entry opens the add page for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TheBalancer.Model;
using TheBalancer.Controller;


namespace TheBalancer
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class LogKuvanIntakeDetailPage : ContentPage
  {
    Kuvan_Log SelectedkuvanLog;
    KuvanLogController kuvanLogController = new KuvanLogController();
    public LogKuvanIntakeDetailPage( Kuvan_Log kuvanLog)
    {
      InitializeComponent();

      NavigationPage.SetBackButtonTitle(this, "");

      this.SelectedkuvanLog = kuvanLog;

      DateTime date = DateTime.Parse(this.SelectedkuvanLog.Log_For_Date, CultureInfo.InvariantCulture);

      this.loadKuvanDetail(kuvanLogController.GetKuvanConsumedValueByDateAsync(date.ToString("MM/dd/yyyy")));


    }

    protected override void OnAppearing()
    {
      base.OnAppearing();

      DateTime date = DateTime.Parse(this.SelectedkuvanLog.Log_For_Date, CultureInfo.InvariantCulture);

      // Fetches again on every appearance, so changes made on the pushed add page show up after
      // navigating back.
      SelectedkuvanLog = kuvanLogController.GetKuvanConsumedValueByDateAsync(date.ToString("MM/dd/yyyy"));

      this.loadKuvanDetail(SelectedkuvanLog);
    }

    private void loadKuvanDetail(Kuvan_Log kuvanLog)
    {
      if (kuvanLog.Tablets_Consumed != 0)
      {
        KuvanValue.Text = kuvanLog.Tablets_Consumed.ToString();
        // Shows the stored count divided by 100 with one or two decimals, for example 250 becomes
        // 2.5 and 125 becomes 1.25.
        ConsumedTablets.Text = string.Format("{0:0.0#}", kuvanLog.Tablets_Consumed / 100m);
      }
      else
      {
        KuvanValue.Text = null;
        ConsumedTablets.Text = null;
      }

      if (!string.IsNullOrEmpty(kuvanLog.Log_For_Date))
      {
        DateTime date = DateTime.Parse(kuvanLog.Log_For_Date, CultureInfo.InvariantCulture);

        this.Title = date.ToString("MM/dd/yyyy");

        BindKuvanDetailList(date.ToString("MM/dd/yyyy"));
      }
      else
      {
        BindKuvanDetailList(null);
      }


    }

    /// <summary>
    /// Because this is async void, loadKuvanDetail returns before the list is filled, and the
    /// caller cannot await it or catch its exceptions.
    /// </summary>
    private async void BindKuvanDetailList(string logForDate)
    {
      List<Kuvan_Log> Temp_KuvanLogList = await kuvanLogController.GetKuvanLogDetailByDateAsync(logForDate);

      this.KuvanDetailList.ItemsSource = Temp_KuvanLogList;

      //in iOS, by default some empty rows are showing in the devices screen
      if (Temp_KuvanLogList.Count == 0)
      {
        KuvanDetailList.IsVisible = false;
      }
      else
      {
        KuvanDetailList.IsVisible = true;
      }
    }


    void KuvanDetailList_ItemTapped(object sender, ItemTappedEventArgs e)
    {

      var selectedItem = e.Item as Kuvan_Log;

      // The page gets null if the tapped item is not a Kuvan_Log.
      Navigation.PushAsync(new AddLogKuvanIntakePage(selectedItem));


    }
  }
}
