/*
 * Header view whose Text property reads and writes the title label directly, keeping no copy of
 * its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SpreadRateCalculator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopBar : ContentView
    {
        public TopBar()
        {
            InitializeComponent();
        }

        // The page's title
        public string Text
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }
    }
}
