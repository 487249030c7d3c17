using System;
using System.Linq;
using Calc;
using SpreadRateCalculator.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SpreadRateCalculator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Binder : ContentPage
    {
        // This is set to true when loading values, so that the "recalc on focused field" won't cause an infinite loop of events
        bool IsLoading;

        public Binder()
        {
            InitializeComponent();

            LoadFromAppVar();
            // Update the lbls, because they may have been changed from a different page
            Calculations.UpdateLbls(AppVars.SavedInputs, AppVars.SavedLbls);
            SetLbls();

            Units.OnRecalc += btnCalc_Clicked;

            // This same file is used on iOS and Android, but Android wants less "spacing" between fields (see the XAML)
            if (Device.RuntimePlatform == Device.Android)
            {
                ViewUtil.FixEntryHeight(txtApplicationRate, txtBarLength, txtRequired, txtSprayLength);
                ViewUtil.FixBtnHeight(btnAggregate, btnClear, btnPump);

                stkFrm.Spacing = 9;
            }

            // Also, it wants to have more background space at the top above the hamburger icons.But we want lots of space between

            // the "Clear" and "Aggregate Rate" area. So to get that effect, we'll give the entire BG the same color as the 
            // very top portion of the form. That makes it look like one complete background, with lots of space at top and 
            // not much at the bottom.

            stkBg.BackgroundColor = stkFrm.BackgroundColor;
        }


        void btnClear_Clicked(object sender, EventArgs e)
        {
            AppVars.SavedInputs.ClearBinder();
            LoadFromAppVar();
            // Reloading runs with IsLoading set and triggers no recalculation, so the old result
            // is cleared here.
            txtRequired.Text = string.Empty;
        }

        async void btnAggregate_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Aggregate());
        }

        async void btnPump_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PumpRate());
        }

        void btnCalc_Clicked(object sender, EventArgs e)
        {
            // Refresh the unit labels first, because the units may have changed before this
            // recalculation.
            SetLbls();

            ViewUtil.ResetInvalidness(lblValSum, stkValSum, txtBarLength, txtApplicationRate, txtSprayLength);

            if (!IsValid())
            {
                ViewUtil.ShowValSum(lblValSum, stkValSum);
                // Drop the old result so it is not shown next to invalid inputs.
                txtRequired.Text = String.Empty;
                return;
            }

            SaveToAppVar();
            ShowBinderRequired();
        }

        void txt_Focus(object sender, System.EventArgs e)
        {
            ViewUtil.Entry_Focus(sender);
        }

        void txt_Changed(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // An emptied field does not recalculate, and neither do the changes made while
            // LoadFromAppVar fills the fields.
            if (e.NewTextValue.Length > 0 && !IsLoading)
            {
                btnCalc_Clicked(sender, e);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reapply the iOS safe area insets each time the page appears.
            stkBg.Padding = On<iOS>().SafeAreaInsets();

        }

        bool IsValid()
        {
            bool barLengthVal = ViewUtil.IsFieldValid(lblBarLength.Text, txtBarLength, lblValSum, true);
            bool appRateVal = ViewUtil.IsFieldValid(lblApplicationRate.Text, txtApplicationRate, lblValSum, true);
            bool sprayLenVal = ViewUtil.IsFieldValid(lblSprayLength.Text, txtSprayLength, lblValSum, true);

            // All three IsFieldValid calls run before they are combined, so every invalid field
            // gets marked, not just the first one.
            return barLengthVal && appRateVal && sprayLenVal;
        }

        void LoadFromAppVar()
        {
            IsLoading = true;
            txtBarLength.Text = AppVars.SavedInputs.BarLength.ToString();
            txtApplicationRate.Text = AppVars.SavedInputs.Rate.ToString();
            txtSprayLength.Text = AppVars.SavedInputs.SprayLength.ToString();
            IsLoading = false;
        }

        void SetLbls()
        {
            lblBarLengthUnits.Text = AppVars.SavedLbls.BarLengthUnits;
            lblApplicationRateUnits.Text = AppVars.SavedLbls.ApplicationRateUnits;
            lblSprayLengthUnits.Text = AppVars.SavedLbls.SprayLengthUnits;
            lblRequiredUnits.Text = AppVars.SavedLbls.BinderRequiredUnits;
        }

        void SaveToAppVar()
        {
            AppVars.SavedInputs.BarLength = Convert.ToDouble(txtBarLength.Text);
            AppVars.SavedInputs.Rate = Convert.ToDouble(txtApplicationRate.Text);
            AppVars.SavedInputs.SprayLength = Convert.ToDouble(txtSprayLength.Text);
        }

        void ShowBinderRequired()
        {
            // "n1" gives one decimal with group separators, e.g. 1234.56 becomes "1,234.6" in an
            // English culture.
            txtRequired.Text = Calculations.BinderRequired(AppVars.SavedInputs).ToString("n1");
        }

    }
}
