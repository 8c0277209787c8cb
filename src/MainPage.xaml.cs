/*
 * Shows a list of RSS items on each appearance, loading them into the shared App.RSSEnum cache,
 * and opens a Details page modally for a tapped item, bound to that item. A load error and an
 * empty feed both end in an alert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace PriveLor
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public List<RSS> rssFeed { get; set; }
        public MainPage()
        {
            InitializeComponent();            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Helper helper = new Helper();
            imgLogo.Source = helper.LogoResource();
            LoadData();
        }        
        private async void LoadData()
        {
            // App.RSSEnum is the app-wide cache and is fetched only while it is empty. A failed
            // load, an unreachable feed or one it cannot read among them, leaves it empty, so the
            // next appearance retries.
            if (App.RSSEnum.Count == 0)
            {
                try
                {
                    rssFeed = await new RSS().GetRSSFeed();
                }
                catch (Exception)
                {
                    rssFeed = null;
                }

                // A thrown exception sets rssFeed to null, so failures and an empty feed both show
                // the alert and leave the cache untouched.
                if (rssFeed == null || rssFeed.Count == 0)
                {
                    await DisplayAlert("Error", "Error loading Poop", "Ok");
                }
                else
                {
                    App.RSSEnum = rssFeed;
                }
            }
            // Reading back from the cache means a failed load binds the list to the still-empty
            // cache.
            rssFeed = App.RSSEnum;
            list.ItemsSource = rssFeed;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                lblTitle.Text = "PriveLor's Nautical Terms";
            });
            await Task.Delay(500);
        }
        private async void list_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (list.SelectedItem == null)
                return;
            RSS r = (RSS)e.Item;
            Page page = new Details
            {
                BindingContext = r
            };
            // The selection is cleared only after the modal push is awaited, so the tapped row
            // does not stay selected.
            await Navigation.PushModalAsync(page);
            ((ListView)sender).SelectedItem = null;

        }
    }
}
