/*
 * Main menu page with three buttons that push the Binder, PumpRate and Aggregate pages onto the
 * navigation stack, plus a logo that opens the home page URL when tapped.
 */
using SpreadRateCalculator.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SpreadRateCalculator.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();

            imgLogo.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => Device.OpenUri(new Uri(ViewUtil.GetHomePageUrl()))),
                NumberOfTapsRequired = 1
            });

            // Gives the outer stack the frame's background color, so the padding added around the
            // frame matches the frame.
            stkBg.BackgroundColor = stkFrm.BackgroundColor;
        }

        async void BtnBinder_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Binder());
        }

        async void BtnPumpRate_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PumpRate());
        }

        async void BtnAggregate_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Aggregate());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sets the stack's padding to the iOS safe-area insets each time the page appears,
            // keeping content out of the unsafe screen edges.
            stkBg.Padding = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
        }
    }
}
