// Stand-in host: does a phone's part for the Spread Rate Calculator on a terminal. It starts the real App, prints
// the page on top of its navigation stack, and hands that page the user's commands, one a line on standard input:
// NAME clicks a button or taps an image, NAME=TEXT types into an entry or picks an item, back goes back a page.
using System;
using System.Collections.Generic;
using System.Linq;
using SpreadRateCalculator;
using Xamarin.Forms;

namespace Host
{
    static class Program
    {
        static void Main()
        {
            NavigationPage navigation = (NavigationPage)new App().MainPage;
            Show(navigation.CurrentPage);

            string command;
            while ((command = Console.ReadLine()) != null)
            {
                command = command.Trim();
                if (command == "back") navigation.PopAsync();
                else if (command.Length > 0) Use(navigation.CurrentPage, command);
                Show(navigation.CurrentPage);
            }
        }

        static void Use(Page Current, string Command)
        {
            string[] parts = Command.Split(new[] { '=' }, 2);
            string text = parts.Length > 1 ? parts[1] : null;
            Element control = Shown(Current).FirstOrDefault(x => x.StyleId == parts[0]);

            if (control == null) Console.WriteLine("{0} is not on this page.", parts[0]);
            else if (control is Button button && text == null) button.SendClicked();
            else if (control is Image image && text == null) image.SendTapped();
            else if (control is Entry entry && entry.IsEnabled && text != null)
            {
                entry.Focus();
                entry.Text = text;
            }
            else if (control is Picker picker && text != null && picker.ItemsSource.Contains(text)) picker.SelectedItem = text;
            else Console.WriteLine("{0} cannot take '{1}'.", parts[0], Command);
        }

        static void Show(Page Current)
        {
            Console.WriteLine();
            Console.WriteLine("== {0} ==", Current.GetType().Name);
            foreach (Element control in Shown(Current))
            {
                string line = control switch
                {
                    Label label when !string.IsNullOrEmpty(label.Text) => label.Text + Colour(label.TextColor),
                    Entry entry => string.Format("{0}: {1}{2}", entry.StyleId, entry.Text, Colour(entry.BackgroundColor)),
                    Button button => string.Format("[{0}] {1}{2}", button.StyleId, button.Text, Colour(button.TextColor)),
                    Picker picker => string.Format("{0}: {1}  ({2})", picker.StyleId, picker.SelectedItem, string.Join(", ", picker.ItemsSource.Cast<object>())),
                    Image image => string.Format("[{0}] {1}", image.StyleId, image.Source),
                    _ => null
                };
                if (line != null) Console.WriteLine(line);
            }
        }

        // The page's controls in page order, leaving out all that sits in an invisible layout
        static IEnumerable<Element> Shown(Element Parent)
        {
            if (Parent is VisualElement visual && !visual.IsVisible) return Enumerable.Empty<Element>();
            return new[] { Parent }.Concat(Parent.LogicalChildren.SelectMany(Shown));
        }

        // A colour where one is set, by its resource name where it has one; White is the form's own text colour
        static string Colour(Color Value)
        {
            if (Value == Color.Default || Value == Color.White) return string.Empty;
            string key = Application.Current.Resources.FirstOrDefault(x => Value.Equals(x.Value)).Key;
            return string.Format(" [{0}]", key ?? Value.ToString());
        }
    }
}
