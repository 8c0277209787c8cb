using System;
using System.Reflection;
using Xamarin.Forms;
using Essentials = Xamarin.Essentials;

namespace PriveLor
{
    public class Helper
    {
        public ImageSource LogoResource()
        {
            var thisAssembly = typeof(App).GetTypeInfo().Assembly;
            string defaultImageSource = "PriveLor.Images.PriveLor.jpg";
            return ImageSource.FromResource(defaultImageSource, thisAssembly);
        }
        public string BaseURL()
        {
         #if DEBUG
            return Environment.GetEnvironmentVariable("PRIVELOR_BASE_URL") ?? "https://faq.example/category/faq-mobile/";
         #else
            return Environment.GetEnvironmentVariable("PRIVELOR_BASE_URL") ?? "https://faq.example/category/faq-mobile/";
         #endif
        }
        public string NoInternetMessage()
        { 
            return "An internet connection is required.";

        }

        public string HTMLBodyStyle()
        {
           return "background-color:black;" ; 
        }
        public String HTMLLoading()
        {
            //using inline style sheets
            string Style = "border: 16px solid #f3f3f3; /* Light grey */";
            Style += "border-top: 16px solid #3498db; /* Blue */ ";
            Style += "border-radius: 50%;";
            Style += "width: 120px;height: 120px;animation: spin 2s linear infinite; ";
           
            return "<div style='" + Style + "'></div>"  ;
        }
        public string ErrorLoadingData()
        {
            return "Error Loading Data.<br>Make sure you are connected to the internet.";
        }
        public System.Net.Http.HttpClient HTTPClient()
        {
            System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();
            httpClient.BaseAddress = new Uri(this.BaseURL());
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.MaxResponseContentBufferSize = int.MaxValue;
            httpClient.Timeout = new TimeSpan(0, 15, 0);
            return httpClient;
        }

    }
}
