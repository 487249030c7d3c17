using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SpreadRateCalculator.Helpers;

namespace SpreadRateCalculator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Footer : ContentView
    {
        public Footer()
        {
            // Must run first so lblCpy exists before its text is set.
            InitializeComponent();

            string verNum = ViewUtil.GetVersionNum();
            // An empty version adds no suffix; "1.2" becomes " (v1.2)".
            if (verNum.Length > 0) verNum = string.Format(" (v{0})", verNum);
            this.lblCpy.Text = string.Format("© {0} Example Works Co.", DateTime.Now.Year) + verNum;
        }
    }
}
