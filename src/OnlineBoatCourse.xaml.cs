/*
 * Shows a page whose button opens a fixed web address in the system's preferred browser, with the
 * page's title shown.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PriveLor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineBoatCourse : ContentPage
    {
        public OnlineBoatCourse()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Being async void, this handler is counted by the current synchronization context as an
        /// operation that is running until the awaited open completes.
        /// </summary>
        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            await Browser.OpenAsync(new Uri("https://boating-school.example"), new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Show
            });
        }
    }
}
