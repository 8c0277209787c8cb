/*
 * Builds the app's root as a tabbed page holding three content pages, then at start adds top
 * padding on iOS only. It also has a handler that closes the topmost modal page. A static list of
 * RSS items is shared app-wide and is emptied again at each start.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriveLor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Static, so every page sees the same list; OnStart swaps in a new empty list, so
        /// references taken earlier won't see items added later.
        /// </summary>
        public static List<RSS> RSSEnum = new List<RSS>();
        public App()
        {
            InitializeComponent();
            var MainTab = new TabbedPage();
            MainTab.Children.Add(new MainPage(){Title="Terms"});
            MainTab.Children.Add(new OneDayCourse(){ Title="One Day Course"});
            MainTab.Children.Add(new OnlineBoatCourse(){ Title="Online Boat Course"});
            MainTab.BarTextColor = Color.WhiteSmoke;
            MainPage = MainTab;
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            RSSEnum = new List<RSS>();
            double topPadding;
            // Only iOS gets 40 units of padding; Android, UWP and any other platform get 0, which
            // leaves the root page unpadded.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    topPadding = 40;
                    break;
                case Device.Android:
                    topPadding = 0;
                    break;
                case Device.UWP:
                    topPadding = 0;
                    break;
                default:
                    topPadding = 0;
                    break;
            }

            MainPage.Padding = new Thickness(0, topPadding, 0, 0);
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        private async void btnBack_Clicked(object sender, EventArgs e)
        {
            // Closes the modal page most recently pushed through the root page's navigation stack.
            await MainPage.Navigation.PopModalAsync();
        }
    }
}
