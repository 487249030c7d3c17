/*
 * Runs the aggregate page. It fills its entries from the shared saved inputs, then revalidates and
 * recomputes whenever an entry changes or the units recalc event fires. Valid values are written
 * back to the saved inputs, and the computed aggregate required is shown. IsLoading stops
 * recalculation while the page writes entry text itself. Buttons open the Binder or PumpRate page,
 * or clear the aggregate inputs.
 */
using SpreadRateCalculator.Helpers;
using System;
using Xamarin.Forms;

using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SpreadRateCalculator.Views
{
    public partial class Aggregate : ContentPage
    {
        /// <summary>
        /// True only while LoadFromAppVar writes the entries, so txt_Changed ignores those changes.
        /// </summary>
        private bool IsLoading;

        public Aggregate ()
        {
            InitializeComponent ();
            LoadFromAppVar();
            // Saved labels are refreshed from the saved inputs before SetLbls copies them into the
            // unit labels.
            Calc.Calculations.UpdateLbls(AppVars.SavedInputs, AppVars.SavedLbls);
            SetLbls();
            // A units change reruns this page's validation and calculation through the same
            // handler as an edit.
            Units.OnRecalc += btnCalc_Clicked;

            if (Device.RuntimePlatform == Device.Android)
			{
				ViewUtil.FixEntryHeight(txtDepth, txtLength, txtPercent, txtRequired, txtWidth);
                ViewUtil.FixBtnHeight(btnBinder, btnClear, btnPump);
                stkFrm.Spacing = 9;
            }

            stkBg.BackgroundColor = stkFrm.BackgroundColor;
        }

        void btnClear_Clicked(object sender, EventArgs e)
        {
            AppVars.SavedInputs.ClearAggregate();
            LoadFromAppVar();
            // No recalculation runs during the reload, so the old result is blanked here.
            txtRequired.Text = string.Empty;
        }

        async void btnBinder_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Binder());
        }

        async void btnPump_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PumpRate());
        }

        void btnCalc_Clicked(object sender, EventArgs e)
        {
            SetLbls();
            // Error marks from earlier runs are cleared first, so only the current failures stay
            // marked.
            ViewUtil.ResetInvalidness(lblValSum, stkValSum, txtWidth, txtLength, txtDepth, txtPercent);
            if (!IsValid())
            {
                ViewUtil.ShowValSum(lblValSum, stkValSum);
                // Blanked so a stale result is not shown beside invalid input.
                txtRequired.Text = string.Empty;
                return;
            }

            SaveToAppVar();
            ShowAggregateRequired();
        }

        void txt_Focus(object sender, EventArgs e)
        {
            ViewUtil.Entry_Focus(sender);
        }

        void txt_Changed(object sender, TextChangedEventArgs e)
        {
            // An emptied field triggers no recalculation, so it is not flagged until another edit
            // or a recalc.
            if (e.NewTextValue.Length > 0 && !IsLoading)
                btnCalc_Clicked(sender, e);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            stkBg.Padding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
        }

        private bool IsValid()
        {
            bool validWidth = ViewUtil.IsFieldValid(lblWidth.Text, txtWidth, lblValSum, true);
            bool validLength = ViewUtil.IsFieldValid(lblLength.Text, txtLength, lblValSum, true);
            bool validDepth = ViewUtil.IsFieldValid(lblDepth.Text, txtDepth, lblValSum, true);
            bool validPercent = ViewUtil.IsFieldValid("Overage", txtPercent, lblValSum, false);
            // The non-short-circuit & checks every field, so each invalid one is marked. Overage
            // passes false, and SaveToAppVar stores 0 when it is empty.
            return validWidth & validLength & validDepth & validPercent;
        }

        private void LoadFromAppVar()
        {
            IsLoading = true;
            txtWidth.Text = AppVars.SavedInputs.SprayWidth.ToString();
            txtLength.Text = AppVars.SavedInputs.SprayLength.ToString();
            txtDepth.Text = AppVars.SavedInputs.Depth.ToString();
            txtPercent.Text = AppVars.SavedInputs.Overage.ToString();
            IsLoading = false;
        }

        private void SetLbls()
        {
            lblLengthUnits.Text = AppVars.SavedLbls.BarLengthUnits;
            lblDepthUnits.Text = AppVars.SavedLbls.DepthUnits;
            lblWidthUnits.Text = AppVars.SavedLbls.SprayLengthUnits;
            lblRequiredUnits.Text = AppVars.SavedLbls.AggregateRequiredUnits;
        }

        private void SaveToAppVar()
        {
            AppVars.SavedInputs.SprayWidth = Convert.ToDouble(txtWidth.Text);
            AppVars.SavedInputs.SprayLength = Convert.ToDouble(txtLength.Text);
            AppVars.SavedInputs.Depth = Convert.ToDouble(txtDepth.Text);
            AppVars.SavedInputs.Overage = txtPercent.Text.Length > 0 ? Convert.ToDouble(txtPercent.Text) : 0;
        }

        private void ShowAggregateRequired()
        {
            // "n1" gives one decimal with group separators, e.g. 1234.56 becomes "1,234.6" under
            // en-US culture.
            txtRequired.Text = Calc.Calculations.AggregateRequired(AppVars.SavedInputs).ToString("n1");
        }
    }
}
