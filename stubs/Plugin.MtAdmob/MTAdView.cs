// Stand-in for the ad network's banner view: it keeps what the XAML sets and shows no ad.
using Xamarin.Forms;

namespace MarcTron.Plugin.Controls
{
    public class MTAdView : View
    {
        public string AdsId { get; set; }
        public bool PersonalizedAds { get; set; }
    }
}
