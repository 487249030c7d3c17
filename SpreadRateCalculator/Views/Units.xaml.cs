using System;
using System.Collections.Generic;
using Calc;
using SpreadRateCalculator.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SpreadRateCalculator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Units : ContentView
    {
        // Raised when the user switches English and Metric, so that every open calculator recalculates in the new units
        public static event EventHandler OnRecalc;

        public Units()
        {
            InitializeComponent();

            pkrUnits.ItemsSource = new List<string> { "English", "Metric" };
            // Each page has its own Units view, so each picker starts at the shared saved system.
            pkrUnits.SelectedItem = AppVars.SavedInputs.Units;

            // Show the units chosen on another page
            OnRecalc += (sender, e) => pkrUnits.SelectedItem = AppVars.SavedInputs.Units;
        }

        void pkrUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stops the loop: the OnRecalc handler sets SelectedItem on every Units view, which
            // raises this again with nothing changed.
            if (AppVars.SavedInputs.Units == (string)pkrUnits.SelectedItem) return;

            AppVars.SavedInputs.Units = (string)pkrUnits.SelectedItem;
            // Labels are rebuilt before OnRecalc, since every handler reads AppVars.SavedLbls.
            Calculations.UpdateLbls(AppVars.SavedInputs, AppVars.SavedLbls);
            OnRecalc?.Invoke(this, e);
        }
    }
}
