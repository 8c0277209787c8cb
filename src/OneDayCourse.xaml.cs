/*
 * A Xamarin.Forms page whose only behaviour is opening one fixed web address in the device browser
 * when its button is clicked.
 */
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PriveLor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneDayCourse : ContentPage
    {
        public OneDayCourse()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
        }

        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // SystemPreferred asks the platform for its in-app browser view where one exists, and
            // TitleMode.Show displays the page title.
            await Browser.OpenAsync(new Uri("https://boating-school.example"), new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Show
            });
        }
    }
}
