using Xamarin.Forms;

namespace SpreadRateCalculator
{
    public partial class App : Application
    {
        public App()
        {
            // Runs before MainPage is built, so its pages can read Application.Current.Resources.
            InitializeComponent();

            // Every page moves on with Navigation.PushAsync, and hides the navigation bar
            MainPage = new NavigationPage(new Views.MainPage());
        }
    }
}
