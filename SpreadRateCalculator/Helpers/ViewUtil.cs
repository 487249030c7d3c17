/*
 * Helpers the pages share for checking entries, marking fields, selecting text on focus, sizing
 * controls and reading the app's version and home page address. IsFieldValid only ever adds to the
 * summary label, so ResetInvalidness must run before a new round of checks or the old messages
 * stay. It also puts back the default colour on each entry it is given. ShowValSum then reveals
 * the summary stack.
 */
using System;
using Calc;
using Xamarin.Forms;

namespace SpreadRateCalculator.Helpers
{
    public static class ViewUtil
    {
        #region Validation

        /// <summary>
        /// Returns true and touches nothing when the value is valid. On failure it adds the message
        /// to the summary: the first message stands alone, and later ones follow a newline, so two
        /// failures read "A\nB". The field is painted with the valBgRed resource, which must exist
        /// among the application's resources.
        /// </summary>
        public static bool IsFieldValid(string Name, Entry Field, Label lblValSum, bool IsRequired)
        {
            Validation fieldValidation = new Validation(Name, Field.Text, IsRequired);
            if (fieldValidation.IsDoubleValid()) return true;

            lblValSum.Text = string.IsNullOrEmpty(lblValSum.Text) ? fieldValidation.ErrorMessage
                : string.Format("{0}\n{1}", lblValSum.Text, fieldValidation.ErrorMessage);
            Field.BackgroundColor = (Color)Application.Current.Resources["valBgRed"];
            return false;
        }

        /// <summary>
        /// Only the entries passed in get Color.Default back; any other field keeps its red.
        /// </summary>
        public static void ResetInvalidness(Label lblValSum, StackLayout stkValSum, params Entry[] Fields)
        {
            lblValSum.Text = string.Empty;
            stkValSum.IsVisible = false;
            foreach (Entry field in Fields) field.BackgroundColor = Color.Default;
        }

        /// <summary>
        /// Only shows the stack; the label's text comes from IsFieldValid.
        /// </summary>
        public static void ShowValSum(Label lblValSum, StackLayout stkValSum) { stkValSum.IsVisible = true; }

        #endregion

        #region Controls

        // Select the whole value, so that typing replaces the value loaded into the field
        public static void Entry_Focus(object sender)
        {
            Entry field = (Entry)sender;
            field.CursorPosition = 0;
            // An empty field has null Text, which gives a selection length of 0.
            field.SelectionLength = field.Text == null ? 0 : field.Text.Length;
        }

        // Work around control height issues on Android
        public static void FixEntryHeight(params Entry[] Fields) { FixHeight(Fields); }

        public static void FixPickerHeight(params Picker[] Pickers) { FixHeight(Pickers); }

        public static void FixBtnHeight(params Button[] Buttons) { FixHeight(Buttons); }

        private static void FixHeight(VisualElement[] Controls)
        {
            // Every control gets the same fixed height of 40.
            foreach (VisualElement control in Controls) control.HeightRequest = 40;
        }

        #endregion

        #region App info

        public static string GetVersionNum()
        {
            Version version = typeof(ViewUtil).Assembly.GetName().Version;
            return version == null ? string.Empty : version.ToString(3);
        }

        public static string GetHomePageUrl() { return "https://www.example.com/"; }

        #endregion
    }
}
