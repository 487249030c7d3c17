/*
 * Drives the real App through its navigation stack as a user would, and checks each calculator
 * page's results, colours and labels. The constructor puts back the static state that every page
 * shares, AppVars and the Units.OnRecalc subscribers, and then builds a fresh App, so each test
 * starts on the home page with empty inputs. Helpers find controls by name across the whole
 * logical tree of the top page and act on them with the calls a tap or keystroke makes. Values
 * typed early in a test reach pages opened later through AppVars.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Calc;
using SpreadRateCalculator;
using SpreadRateCalculator.Helpers;
using SpreadRateCalculator.Views;
using Xamarin.Forms;
using Xunit;

// AppVars and Units.OnRecalc are static: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpreadRateCalculator.Tests
{
    // Each job of the app, through its own pages as App joins them
    public class JobTests
    {
        /// <summary>
        /// The App's root navigation: clicking a page button pushes onto it, PopAsync removes the
        /// top page, and CurrentPage is whatever sits on top.
        /// </summary>
        readonly NavigationPage navigation;

        public JobTests()
        {
            AppVars.SavedInputs = new Inputs();
            AppVars.SavedLbls = new Labels();
            // Clears the event's backing field. Units views built by earlier tests subscribe in
            // their constructors and never unsubscribe, so without this they would still react to
            // a units change here.
            typeof(Units).GetField("OnRecalc", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            navigation = (NavigationPage)new App().MainPage;
        }

        #region Helpers

        Page Current { get { return navigation.CurrentPage; } }

        /// <summary>
        /// Walks depth first, parent before children, and includes controls inside hidden layouts,
        /// so tests can find a layout and check that it is hidden.
        /// </summary>
        static IEnumerable<Element> All(Element Parent) { return new[] { Parent }.Concat(Parent.LogicalChildren.SelectMany(All)); }

        // The control of that x:Name on the current page, in any of its views
        T Find<T>(string Name) where T : Element { return All(Current).OfType<T>().First(x => x.StyleId == Name); }

        /// <summary>
        /// First throws when no control has that name, so a misspelt or missing control fails the
        /// test instead of being skipped.
        /// </summary>
        void Click(string Name) { Find<Button>(Name).SendClicked(); }

        void Type(string Name, string Text)
        {
            Entry field = Find<Entry>(Name);
            // Focuses before setting Text, as a user does before typing, so the page's focus
            // handling runs ahead of the text change it recalculates on.
            field.Focus();
            field.Text = Text;
        }

        /// <summary>
        /// Selecting by item value goes through the picker's change handler, the same path as a
        /// user's pick.
        /// </summary>
        void Pick(string Name, string Item) { Find<Picker>(Name).SelectedItem = Item; }

        /// <summary>
        /// Results are read as the page's text, so the asserts also check its formatting, such as
        /// one decimal place.
        /// </summary>
        string Shown(string Name) { return Find<Entry>(Name).Text; }

        string Label(string Name) { return Find<Label>(Name).Text; }

        /// <summary>
        /// Throws if the key is missing or does not hold a Color.
        /// </summary>
        Color Resource(string Key) { return (Color)Application.Current.Resources[Key]; }

        /// <summary>
        /// Opens the pump rate page from the current page and fills its three inputs in this order;
        /// callers then read txtPumpDischarge.
        /// </summary>
        void OpenPumpRate(string BarLength, string Rate, string Speed)
        {
            Click("btnPumpRate");
            Type("txtBarLength", BarLength);
            Type("txtApplicationRate", Rate);
            Type("txtSpeed", Speed);
        }

        #endregion

        [Fact]
        public void HomePageOpensEachCalculator()
        {
            Assert.IsType<MainPage>(Current);
            Assert.Contains(All(Current).OfType<Label>(), x => x.Text == "Spread Rate Calculator");
            Assert.StartsWith(string.Format("© {0} Example Works Co. (v", DateTime.Now.Year), Label("lblCpy"));

            Click("btnPumpRate");
            Assert.IsType<PumpRate>(Current);
            // Pops back to the home page between clicks, because each calculator button is looked
            // up on the page on top.
            navigation.PopAsync();
            Click("btnAggregate");
            Assert.IsType<Aggregate>(Current);
            navigation.PopAsync();
            Click("btnBinder");
            Assert.IsType<Views.Binder>(Current);
        }

        [Fact]
        public void LogoOpensTheHomePage()
        {
            // Swaps standard output for a StringWriter while tapping, and the finally block puts
            // it back even if the tap throws. The tap must write exactly the home page address.
            TextWriter console = Console.Out;
            StringWriter opened = new StringWriter();
            Console.SetOut(opened);
            try { Find<Image>("imgLogo").SendTapped(); }
            finally { Console.SetOut(console); }

            Assert.Equal(ViewUtil.GetHomePageUrl(), opened.ToString().Trim());
        }

        [Fact]
        public void PumpRateFollowsEachFieldAndTheSpeedUnit()
        {
            OpenPumpRate("12", "0.25", "300");
            // With 12, 0.25 and 300 FPM, the discharge is 100.0.
            Assert.Equal("100.0", Shown("txtPumpDischarge"));

            Click("btnSpeedUnitAlt");
            Type("txtSpeed", "3");
            // 3 MPH at a multiplier of 88 is 264 FPM, so the discharge becomes 100.0 × 264 / 300 =
            // 88.0. The chosen unit's button turns yellow and the other turns white.
            Assert.Equal("88.0", Shown("txtPumpDischarge"));
            Assert.Equal(Color.Yellow, Find<Button>("btnSpeedUnitAlt").TextColor);
            Assert.Equal(Color.White, Find<Button>("btnSpeedUnitDefault").TextColor);
            Assert.Equal("(MPH)", Label("lblSpeedUnits"));
        }

        [Fact]
        public void PumpRateOverTheLimitTurnsRed()
        {
            OpenPumpRate("12", "0.25", "1500");

            // A speed of 1500 gives 500.0, over the English limit of 400. Speed and rate both turn
            // red, and the range label states the limit in red.
            Assert.Equal("500.0", Shown("txtPumpDischarge"));
            Assert.Equal(Resource("valBgRed"), Find<Entry>("txtSpeed").BackgroundColor);
            Assert.Equal(Resource("valBgRed"), Find<Entry>("txtApplicationRate").BackgroundColor);
            Assert.Equal("Max Pump Rate 400 gpm Exceeded", Label("lblRecommendedRange"));
            Assert.Equal(Color.Red, Find<Label>("lblRecommendedRange").TextColor);
            Assert.True(Find<StackLayout>("stkRecommendedSpeed").IsVisible);
        }

        [Fact]
        public void NozzleShowsItsSpeedRange()
        {
            OpenPumpRate("12", "0.25", "100");
            // Picking a nozzle shows the configuration picker, and choosing a configuration gives
            // a range. A speed of 100 lies inside 72 to 135 and shows green; 300 lies outside and
            // shows red.
            Pick("pkrNozzle", "#2");
            Assert.True(Find<StackLayout>("stkCfg").IsVisible);
            Pick("pkrCfg", "Every Other Nozzle");

            Assert.Equal("( 72 - 135 FPM )", Label("lblRecommendedRange"));
            Assert.Equal(Resource("valBgGreen"), Find<Entry>("txtSpeed").BackgroundColor);
            Type("txtSpeed", "300");
            Assert.Equal(Resource("valBgRed"), Find<Entry>("txtSpeed").BackgroundColor);

            // Going back to No Selection hides both the configuration and the range.
            Pick("pkrNozzle", "No Selection");
            Assert.False(Find<StackLayout>("stkCfg").IsVisible);
            Assert.False(Find<StackLayout>("stkRecommendedSpeed").IsVisible);
        }

        [Fact]
        public void BinderRequired()
        {
            Click("btnBinder");
            Type("txtBarLength", "12");
            Type("txtApplicationRate", "0.25");
            Type("txtSprayLength", "900");

            // In English, 12, 0.25 and 900 give 300.0 here, while the Metric formula in CalcTests
            // gives 2700 for the same numbers.
            Assert.Equal("300.0", Shown("txtRequired"));
        }

        [Fact]
        public void AggregateRequiredWithOptionalOverage()
        {
            Click("btnAggregate");
            Type("txtWidth", "12");
            Type("txtLength", "900");
            Type("txtDepth", "20");
            Assert.Equal("12.0", Shown("txtRequired"));

            // Overage is optional: leaving it out gives 12.0, and 10 adds ten percent to make
            // 13.2.
            Type("txtPercent", "10");
            Assert.Equal("13.2", Shown("txtRequired"));
        }

        [Fact]
        public void UnitsSwitchEveryLabelAndRecalculateTheOpenCalculators()
        {
            OpenPumpRate("12", "0.25", "300");
            Click("btnBinder");
            // Switching units on the Binder page relabels it at once and, through OnRecalc, also
            // recalculates the PumpRate page beneath it.
            Pick("pkrUnits", "Metric");
            Assert.Equal("(m)", Label("lblBarLengthUnits"));
            Assert.Equal("(l)", Label("lblRequiredUnits"));

            navigation.PopAsync();
            // In Metric, 12 × 0.25 × 300 gives 900.0 l/min, and that page's buttons, labels and
            // picker follow the new units too.
            Assert.Equal("900.0", Shown("txtPumpDischarge"));
            Assert.Equal("(l/sq m)", Label("lblApplicationRateUnits"));
            Assert.Equal("(m/min)", Label("lblSpeedUnits"));
            Assert.Equal("(l/min)", Label("lblPumpDischargeUnits"));
            Assert.Equal("m/min", Find<Button>("btnSpeedUnitDefault").Text);
            Assert.Equal("k/hr", Find<Button>("btnSpeedUnitAlt").Text);
            Assert.Equal("Metric", Find<Picker>("pkrUnits").SelectedItem);
        }

        [Fact]
        public void InvalidFieldsShowTheSummaryAndEmptyTheResult()
        {
            Click("btnBinder");
            // Valid values go in first. Each later change checks all the fields again, so the
            // summary ends with one message for each bad field.
            Type("txtSprayLength", "900");
            Type("txtApplicationRate", "0.25");
            Type("txtBarLength", "12");
            Type("txtBarLength", "");
            Type("txtApplicationRate", "abc");
            Type("txtSprayLength", "-1");

            Assert.True(Find<StackLayout>("stkValSum").IsVisible);
            // Messages follow the page's field order, not the order they were typed, and any bad
            // input empties the result.
            Assert.Equal("Spray Bar Length is required.\nApplication Rate must be numeric.\nRoad Length must be greater than or equal to zero.", Label("lblValSum"));
            Assert.Equal(Resource("valBgRed"), Find<Entry>("txtBarLength").BackgroundColor);
            Assert.Equal(string.Empty, Shown("txtRequired"));
        }

        [Fact]
        public void ClearEmptiesEachCalculator()
        {
            OpenPumpRate("12", "0.25", "300");
            Pick("pkrNozzle", "#2");
            Click("btnClear");
            // Clear sets every input to 0, empties the result and puts the nozzle picker back to
            // No Selection.
            Assert.Equal(new[] { "0", "0", "0", "" }, new[] { Shown("txtBarLength"), Shown("txtApplicationRate"), Shown("txtSpeed"), Shown("txtPumpDischarge") });
            Assert.Equal("No Selection", Find<Picker>("pkrNozzle").SelectedItem);

            // Each page is pushed on top of the last without popping, so every button clicked must
            // be on the page just opened.
            Click("btnAggregate");
            Type("txtWidth", "12");
            Type("txtLength", "900");
            Type("txtDepth", "20");
            Click("btnClear");
            Assert.Equal(new[] { "0", "0", "0", "0", "" }, new[] { Shown("txtWidth"), Shown("txtLength"), Shown("txtDepth"), Shown("txtPercent"), Shown("txtRequired") });

            Click("btnBinder");
            Type("txtBarLength", "12");
            Type("txtApplicationRate", "0.25");
            Type("txtSprayLength", "900");
            Click("btnClear");
            Assert.Equal(new[] { "0", "0", "0", "" }, new[] { Shown("txtBarLength"), Shown("txtApplicationRate"), Shown("txtSprayLength"), Shown("txtRequired") });
        }

        [Fact]
        public void ValuesAndUnitsCarryBetweenCalculators()
        {
            OpenPumpRate("12", "0.25", "300");
            // A Metric choice made on PumpRate must carry through AppVars to each page opened
            // after it.
            Pick("pkrUnits", "Metric");
            Click("btnBinder");
            Assert.Equal("12", Shown("txtBarLength"));
            Assert.Equal("0.25", Shown("txtApplicationRate"));
            Type("txtSprayLength", "900");

            Click("btnAggregate");
            Assert.Equal("900", Shown("txtLength"));
            Assert.Equal("Metric", Find<Picker>("pkrUnits").SelectedItem);
            Assert.Equal("(m)", Label("lblLengthUnits"));

            // btnPump on the Aggregate page opens a new PumpRate page, which loads the saved
            // values and marks its default speed unit yellow.
            Click("btnPump");
            Assert.IsType<PumpRate>(Current);
            Assert.Equal("12", Shown("txtBarLength"));
            Assert.Equal(Color.Yellow, Find<Button>("btnSpeedUnitDefault").TextColor);
        }
    }
}
