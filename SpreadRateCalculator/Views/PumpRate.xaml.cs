/*
 * This page takes bar length, application rate, distributor speed and an optional nozzle and
 * configuration, stores them in AppVars.SavedInputs, and shows the computed pump discharge. Every
 * edit, nozzle change, speed-unit button press and Units.OnRecalc event funnels into
 * btnCalc_Clicked. That handler refreshes unit labels, validates the entries, saves them, checks
 * the speed against the nozzle's range, and then displays the pump rate. The IsLoading flag stops
 * those automatic recalculations while saved values are written into the controls. Which speed
 * unit is selected is recorded only by which of two buttons has yellow text.
 */
using Calc;
using System;
using System.Collections.Generic;
using SpreadRateCalculator.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using iOSPage = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace SpreadRateCalculator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PumpRate : ContentPage
    {
        #region Constructor

        /// <summary>
        /// True only while LoadFromAppVar fills the controls, so the change handlers it fires do
        /// not recalculate and save a half-loaded form.
        /// </summary>
        private bool IsLoading;

        public PumpRate()
        {
            InitializeComponent();
            // Must run before LoadFromAppVar, because the pickers need their ItemsSource before a
            // saved nozzle ID or configuration description can be selected.
            BindControls();
            LoadFromAppVar();
            // Refreshes SavedLbls from the saved inputs so that SetLbls shows unit text for the
            // current unit system.
            Calculations.UpdateLbls(AppVars.SavedInputs, AppVars.SavedLbls);
            SetLbls();

            // Listen for Unit changes, and recalc based on the values from the other form.
            Units.OnRecalc += new EventHandler(btnCalc_Clicked);


            if (Device.RuntimePlatform == Device.Android)
            {
                // Work around control height issues on Android
                ViewUtil.FixEntryHeight(new Entry[] { txtApplicationRate, txtBarLength, txtPumpDischarge, txtSpeed});
                ViewUtil.FixPickerHeight(new Picker[] { pkrCfg, pkrNozzle });
                ViewUtil.FixBtnHeight(new Button[] { btnAggregate, btnBinder, btnClear, btnSpeedUnitDefault, btnSpeedUnitAlt });

                // Reduce spacing between rows on Android
                stkFrm.Spacing = 9;
            }

            // Gives the outer stack the form's colour, so the safe-area padding added in
            // OnAppearing blends with the form.
            stkBg.BackgroundColor = stkFrm.BackgroundColor;
        }
        #endregion

        #region Event handlers

        private void btnClear_Clicked(object sender, EventArgs e)
        {
            AppVars.SavedInputs.ClearPumpRate();

            // The inputs just reset are written back into the entries with IsLoading set, so no
            // recalculation runs.
            LoadFromAppVar();

            // Cleared by hand because reloading does not trigger a recalculation that would update
            // the result.
            txtPumpDischarge.Text = string.Empty;
            txtSpeed.BackgroundColor = Color.White;
            MatchRateStyleToSpeed();
            stkRecommendedSpeed.IsVisible = false;
        }

        async void btnAggregate_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Aggregate());
        }

        async void btnBinder_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Binder());
        }

        private void btnCalc_Clicked(object sender, EventArgs e)
        {
            // Runs before SetLbls, because it stores the highlighted unit and rebuilds SavedLbls,
            // which SetLbls then displays.
            SetSpeedUnitOptions();
            SetLbls();

            // Clears marks from the previous pass so that only this pass's failures are shown.
            ViewUtil.ResetInvalidness(lblValSum, stkValSum, new Entry[] { txtApplicationRate, txtBarLength, txtSpeed});
            if (!IsValid())
            {
                // Display a red box indicating error
                ViewUtil.ShowValSum(lblValSum, stkValSum);
                // Invalid input is not saved and the stale result is removed; returning here skips
                // ValidateNozzle and ShowPumpRate.
                txtPumpDischarge.Text = string.Empty;
                return;
            }

            // Save entered values for persistence
            SaveToAppVar();

            // Verify speed multiplier result, and if not valid, display range and turn speed box red
            ValidateNozzle();

            // Show the calculated pump rate result
            ShowPumpRate();
        }

        void txt_Focus(object sender, System.EventArgs e)
        {
            Helpers.ViewUtil.Entry_Focus(sender);
        }

        void txt_Changed(object sender, TextChangedEventArgs e)
        {
            // An emptied field does not recalculate, so the last result stays until a non-empty
            // value is typed.
            if (e.NewTextValue.Length > 0 && !IsLoading)
            {
                // Automatically re-calculate with each change
                btnCalc_Clicked(sender, e);
            }
        }

        void pkrNozzle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Index 0 is the "No Selection" placeholder, so the configuration picker appears only
            // for a real nozzle.
            stkCfg.IsVisible = pkrNozzle.SelectedIndex > 0;

            if (!IsLoading)
            {
                // Automatically re-calculate when the nozzle changes
                // ...and only if not value is being loaded!
                btnCalc_Clicked(sender, e);
            }
        }

        private void btnSpeedUnitDefault_Clicked(object sender, EventArgs e)
        {
            SelectDefaultSpeedUnit();
            // The recalculation reads the new highlight in SetSpeedUnitOptions and stores that
            // unit.
            btnCalc_Clicked(sender, e);
        }

        private void btnSpeedUnitAlt_Clicked(object sender, EventArgs e)
        {
            SelectAltSpeedUnit();
            btnCalc_Clicked(sender, e);
        }
        #endregion

        #region Override methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Needed for iOS only
            stkBg.Padding = iOSPage.SafeAreaInsets(On<iOS>());
        }
        #endregion

        #region Private methods
        private bool IsValid()
        {
            // All three checks run without short-circuiting, so every bad field is marked and
            // reported in lblValSum, not just the first.
            bool hasBarLength = ViewUtil.IsFieldValid(lblBarLength.Text, txtBarLength, lblValSum, true);
            bool hasRate = ViewUtil.IsFieldValid(lblApplicationRate.Text, txtApplicationRate, lblValSum, true);
            bool hasDistributorSpeed = ViewUtil.IsFieldValid(lblSpeed.Text, txtSpeed, lblValSum, true);
            return hasBarLength && hasRate && hasDistributorSpeed;
        }

        private void LoadFromAppVar()
        {
            IsLoading = true;
            txtBarLength.Text = AppVars.SavedInputs.BarLength.ToString();
            txtApplicationRate.Text = AppVars.SavedInputs.Rate.ToString();
            txtSpeed.Text = AppVars.SavedInputs.Speed.ToString();
            // A saved nozzle is reselected and its configuration is found by divisor. If no
            // configuration matches, pkrCfg keeps its current selection.
            if (!string.IsNullOrEmpty(AppVars.SavedInputs.NozzleID))
            {
                pkrNozzle.SelectedItem = AppVars.SavedInputs.NozzleID;
                NozzleCfg cfg = NozzleCfg.GetByDivisor(AppVars.SavedInputs.Divisor);
                if (cfg != null) 
                {
                    pkrCfg.SelectedItem = cfg.Description;
                }
                stkCfg.IsVisible = true;
            }
            else
            {
                // With no saved nozzle, both pickers go to their first entry. For pkrNozzle that
                // is the placeholder, and the change handler hides stkCfg.
                pkrNozzle.SelectedIndex = pkrCfg.SelectedIndex = 0;
            }

            IsLoading = false;
        }

        private void SetLbls()
        {
            // Display the expected units for each field
            lblBarLengthUnits.Text = AppVars.SavedLbls.BarLengthUnits;
            lblApplicationRateUnits.Text = AppVars.SavedLbls.ApplicationRateUnits;
            lblSpeedUnits.Text = AppVars.SavedLbls.SpeedUnits;
            lblPumpDischargeUnits.Text = AppVars.SavedLbls.PumpDischargeUnits;
        }

        private void SaveToAppVar()
        {
            AppVars.SavedInputs.BarLength = Convert.ToDouble(txtBarLength.Text);
            AppVars.SavedInputs.Rate = Convert.ToDouble(txtApplicationRate.Text);
            AppVars.SavedInputs.Speed = Convert.ToDouble(txtSpeed.Text);

            // The placeholder at index 0 is saved as an empty NozzleID, which ValidateNozzle
            // treats as "no nozzle".
            if (pkrNozzle.SelectedIndex > 0)
            {
                AppVars.SavedInputs.NozzleID = pkrNozzle.SelectedItem.ToString();
            }
            else
            {
                AppVars.SavedInputs.NozzleID = string.Empty;
            }

            // With no configuration selected, the previously saved Divisor is kept.
            if (pkrCfg.SelectedItem != null) 
            {
                AppVars.SavedInputs.Divisor = NozzleCfg.GetByDesc(pkrCfg.SelectedItem.ToString()).Divisor;
            }
        }

        private void ShowPumpRate()
        {
            double ScaledPumpRate = Calculations.PumpRate(AppVars.SavedInputs);
            // "n1" gives one decimal with group separators, so 1234.56 shows as "1,234.6" in an
            // English culture.
            txtPumpDischarge.Text = ScaledPumpRate.ToString("n1");

            // Runs after ValidateNozzle, so an out-of-range pump rate overrides the nozzle range
            // text with the red error, even when no nozzle is chosen.
            if (!Calculations.IsPumpRateValid(AppVars.SavedInputs, ScaledPumpRate))
            {
                ShowRedInput(txtSpeed);
                MatchRateStyleToSpeed();
                lblRecommendedSpeed.IsVisible = false;
                lblRecommendedRange.Text = Calculations.GetMaxPumpRateErrTxt(AppVars.SavedInputs);
                lblRecommendedRange.TextColor = Color.Red;
                stkRecommendedSpeed.IsVisible = true;
            }
            else
            {
                lblRecommendedSpeed.IsVisible = true;
                lblRecommendedRange.TextColor = Color.White;
            }
        }

        private void BindControls()
        {
            List<string> Items = Product.GetAllIDs();
            // Placeholder at index 0; SaveToAppVar and the nozzle handler both test SelectedIndex
            // > 0 against it.
            Items.Insert(0, "No Selection");
            pkrNozzle.ItemsSource = Items;
            pkrCfg.ItemsSource = NozzleCfg.GetAllDesc();

            // Button texts must be set before a unit is highlighted from the saved value.
            BindSpeedUnits();
            SelectSpeedUnits();

        }
        private void ValidateNozzle()
        {
            if (!string.IsNullOrEmpty(AppVars.SavedInputs.NozzleID))
            {
                // The minimum and maximum speeds come back through the out parameters, based on
                // the saved inputs and this nozzle.
                Nozzle nozzle = Product.Get(AppVars.SavedInputs.NozzleID);
                double MinSpeed;
                double MaxSpeed;
                Calculations.DistributorSpeed(AppVars.SavedInputs, nozzle, out MinSpeed, out MaxSpeed);

                lblRecommendedRange.Text = Calculations.GetSpeedLbl(MinSpeed, MaxSpeed, AppVars.SavedInputs.SpeedUnits);
                stkRecommendedSpeed.IsVisible = true;

                // The speed box turns green inside the range and red outside it, and the rate box
                // is then matched below.
                if (Calculations.IsSpeedValid(AppVars.SavedInputs, MinSpeed, MaxSpeed))
                {
                    // Clear potential previous red box
                    txtSpeed.BackgroundColor = (Color)Application.Current.Resources["valBgGreen"];
                }
                else // Invalid
                {
                    ShowRedInput(txtSpeed);
                }
            }
            else
            {
                lblRecommendedRange.Text = string.Empty; 
                stkRecommendedSpeed.IsVisible = false;

                // A new Entry is created only to read the default background colour.
                txtSpeed.BackgroundColor = new Entry().BackgroundColor;
            }

            MatchRateStyleToSpeed();

            // A zero rate overrides the range text with "Unavailable".
            if (AppVars.SavedInputs.Rate == 0)
            {
                lblRecommendedRange.Text = "Unavailable";
                txtPumpDischarge.Text = string.Empty;
            }
        }

        private void ShowRedInput(Entry TxtField)
        {
            TxtField.BackgroundColor = (Color)Application.Current.Resources["valBgRed"];
        }

        private void MatchRateStyleToSpeed()
        {
            // Ideally, the Rate entry box style would follow 'red' if that's the Speed's style.
            // This is not easily done right now, so the color is temporarily matched.
            txtApplicationRate.BackgroundColor = txtSpeed.BackgroundColor;
        }

        private void SelectDefaultSpeedUnit()
        {
            // Yellow marks the chosen button and white the other. The two methods keep exactly one
            // highlighted.
            if (btnSpeedUnitDefault.TextColor != Color.Yellow)
            {
                btnSpeedUnitDefault.TextColor = Color.Yellow;
                btnSpeedUnitAlt.TextColor = Color.White;
            }
        }

        private void SelectAltSpeedUnit()
        {
            if (btnSpeedUnitAlt.TextColor != Color.Yellow)
            {
                btnSpeedUnitAlt.TextColor = Color.Yellow;
                btnSpeedUnitDefault.TextColor = Color.White;
            }
        }

        private void SelectSpeedUnits()
        {
            // "FPM" and "m/min" highlight the default button. Any other value, including an
            // unrecognised one, highlights the alternate.
            switch (AppVars.SavedInputs.SpeedUnits)
            {
                case "FPM":
                case "m/min":
                    SelectDefaultSpeedUnit();
                    break;
                default: // MPH or KPH
                    SelectAltSpeedUnit();
                    break;
            }
        }
        private void BindSpeedUnits()
        {
            // Texts come from the first two entries for the current unit system, so that list
            // needs at least two items.
            List<string> SpeedUnits = SpeedUnit.GetAllByUnit(AppVars.SavedInputs.Units);
            btnSpeedUnitDefault.Text = SpeedUnits[0];
            btnSpeedUnitAlt.Text = SpeedUnits[1];
        }

        private void SetSpeedUnitOptions()
        {
            // Read before rebinding, because rebinding can change the button texts, for example
            // after a Units switch, but not their colours. The highlighted position is kept, and
            // the saved unit becomes that position's new text.
            bool IsDefaultSelected = btnSpeedUnitDefault.TextColor == Color.Yellow;

            BindSpeedUnits();

            // Check which unit is actually selected, and set it in the AppVars.
            if (IsDefaultSelected)
            {
                SelectDefaultSpeedUnit();
                AppVars.SavedInputs.SpeedUnits = btnSpeedUnitDefault.Text;
            }
            else
            {
                SelectAltSpeedUnit();
                AppVars.SavedInputs.SpeedUnits = btnSpeedUnitAlt.Text;
            }

            // Rebuilds SavedLbls for the stored unit so that the following SetLbls shows the
            // matching text.
            Calculations.UpdateLbls(AppVars.SavedInputs, AppVars.SavedLbls);
        }
        #endregion
    }
}
