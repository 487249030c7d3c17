// Stand-in for Xamarin.Forms: the elements, values and services that the Spread Rate Calculator's files call,
// with no renderer. Properties keep their values, and events fire where the real framework fires them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    #region Elements

    public class Element
    {
        internal Dictionary<string, object> NameScope;

        public Element Parent { get; set; }
        public string StyleId { get; set; }

        // Attached properties (Grid.Column, NavigationPage.HasNavigationBar, ...), kept as the XAML gives them
        public Dictionary<string, string> AttachedProperties { get; } = new Dictionary<string, string>();

        /// <summary>
        /// A name that the page's XAML does not define throws KeyNotFoundException in this stub,
        /// where Xamarin.Forms returns null.
        /// </summary>
        public T FindByName<T>(string Name) { return (T)NameScope[Name]; }

        // The children that the type's ContentProperty holds: a layout's Children, or a single Content
        public IEnumerable<Element> LogicalChildren
        {
            get
            {
                PropertyInfo content = ContentPropertyAttribute.Of(GetType());
                object value = content == null ? null : content.GetValue(this);
                return value as IEnumerable<Element> ?? (value is Element element ? new[] { element } : new Element[0]);
            }
        }
    }

    public class VisualElement : Element
    {
        Style style;

        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; } = Color.Default;
        public double HeightRequest { get; set; } = -1;
        /// <summary>
        /// The setters are copied onto the element once, when the style is set. Setting null throws
        /// here, while Xamarin.Forms accepts null and also takes off a replaced style's values.
        /// </summary>
        public Style Style { get { return style; } set { style = value; value.ApplyTo(this); } }

        public event EventHandler Focused;

        /// <summary>
        /// This always raises Focused and returns true, whatever IsEnabled or IsVisible hold. In
        /// Xamarin.Forms the platform renderer grants focus, and it can refuse it.
        /// </summary>
        public bool Focus()
        {
            Focused?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public LayoutOptions HorizontalOptions { get; set; }
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
    }

    public class Entry : View
    {
        string text;

        public string Text
        {
            get { return text; }
            set
            {
                if (text == value) return;
                string oldText = text;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(oldText, value));
            }
        }

        public int CursorPosition { get; set; }
        public int SelectionLength { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string ParamOldTextValue, string ParamNewTextValue)
        {
            OldTextValue = ParamOldTextValue;
            NewTextValue = ParamNewTextValue;
        }

        public string OldTextValue { get; private set; }
        public string NewTextValue { get; private set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;

        public event EventHandler Clicked;

        public void SendClicked() { Clicked?.Invoke(this, EventArgs.Empty); }
    }

    public class Picker : View
    {
        int selectedIndex = -1;

        public string Title { get; set; }
        public IList ItemsSource { get; set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Any index is stored as given, while Xamarin.Forms clamps SelectedIndex to the range
            // from -1 to the last item. Here an index past the end makes SelectedItem null.
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < ItemsSource.Count ? ItemsSource[selectedIndex] : null; }
            set { SelectedIndex = ItemsSource.IndexOf(value); }
        }

        public event EventHandler SelectedIndexChanged;
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }

        // A tap on the image runs its recognizers' commands
        public void SendTapped()
        {
            // Each command runs once per call, whatever NumberOfTapsRequired holds, and gets null
            // as its parameter.
            foreach (TapGestureRecognizer recognizer in GestureRecognizers) recognizer.Command.Execute(null);
        }
    }

    public class ImageSource
    {
        public string File { get; set; }

        public override string ToString() { return File; }
    }

    public class TapGestureRecognizer
    {
        public ICommand Command { get; set; }
        public int NumberOfTapsRequired { get; set; }
    }

    public class Command : ICommand
    {
        readonly Action execute;

        public Command(Action ParamExecute) { execute = ParamExecute; }

        /// <summary>
        /// Handlers are dropped, so no one subscribed to CanExecuteChanged is ever called.
        /// Xamarin.Forms keeps them and raises the event from ChangeCanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object Parameter) { return true; }

        public void Execute(object Parameter) { execute(); }
    }

    #endregion

    #region Layouts

    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        public IList<T> Children { get; } = new List<T>();
    }

    public class StackLayout : Layout<View>
    {
        public double Spacing { get; set; } = 6;
        public StackOrientation Orientation { get; set; }
    }

    public class Grid : Layout<View>
    {
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public double ColumnSpacing { get; set; } = 6;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; }
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        public View Content { get; set; }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public View Content { get; set; }
    }

    #endregion

    #region Pages and the application

    public class Page : VisualElement
    {
        public INavigation Navigation { get; internal set; }

        public IPlatformElementConfiguration<T, Page> On<T>() { return new PlatformElementConfiguration<T, Page>(); }

        protected virtual void OnAppearing() { }

        internal void SendAppearing() { OnAppearing(); }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content { get; set; }
    }

    public interface INavigation
    {
        Task PushAsync(Page NewPage);
        Task<Page> PopAsync();
    }

    // Keeps the page stack: a page pushed onto it appears, and a pop goes back to the page below
    public class NavigationPage : Page, INavigation
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page Root) { PushAsync(Root); }

        public Page CurrentPage { get { return stack[stack.Count - 1]; } }

        public Task PushAsync(Page NewPage)
        {
            NewPage.Navigation = this;
            NewPage.Parent = this;
            stack.Add(NewPage);
            NewPage.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            if (stack.Count == 1) return Task.FromResult<Page>(null);
            Page popped = CurrentPage;
            stack.Remove(popped);
            CurrentPage.SendAppearing();
            return Task.FromResult(popped);
        }
    }

    public class Application : Element
    {
        public Application() { Current = this; }

        public static Application Current { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public Page MainPage { get; set; }
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    [ContentProperty("Setters")]
    public class Style
    {
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal void ApplyTo(VisualElement Target)
        {
            foreach (Setter setter in Setters) Xaml.Extensions.SetProperty(Target, setter.Property, setter.Value);
        }
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public static class Device
    {
        public const string Android = "Android";

        // The app's own platform, so that its Android branches run
        public static string RuntimePlatform { get { return Android; } }

        // This stand-in device has no browser: the address goes to standard output
        public static void OpenUri(Uri Address) { Console.WriteLine(Address); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string ParamName) { Name = ParamName; }

        public string Name { get; private set; }

        // The property that a type's content children go to, or null where it names none
        internal static PropertyInfo Of(Type Owner)
        {
            ContentPropertyAttribute content = Owner.GetCustomAttribute<ContentPropertyAttribute>();
            return content == null ? null : Owner.GetProperty(content.Name);
        }
    }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TElement : Element { }

    class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement> where TElement : Element { }

    #endregion

    #region Values

    public record struct Color(long Argb)
    {
        public static Color Default { get { return new Color(-1); } }
        public static Color White { get { return FromHex("#FFFFFF"); } }
        public static Color Yellow { get { return FromHex("#FFFF00"); } }
        public static Color Red { get { return FromHex("#FF0000"); } }

        // #RRGGBB or #AARRGGBB
        public static Color FromHex(string Hex)
        {
            string digits = Hex.TrimStart('#');
            // Only six- and eight-digit forms are handled. A three- or four-digit shorthand, which
            // Xamarin.Forms expands, is read here as a plain hex number.
            return new Color(Convert.ToInt64(digits.Length == 6 ? "FF" + digits : digits, 16));
        }

        // The colour's name where it has one, else its hex value
        public override string ToString()
        {
            Color self = this;
            PropertyInfo named = typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => self.Equals(x.GetValue(null)));
            return named != null ? named.Name : string.Format("#{0:X8}", Argb);
        }
    }

    public record struct Thickness(double Left, double Top, double Right, double Bottom);

    public record struct GridLength(double Value, GridUnitType GridUnitType);

    public enum GridUnitType { Absolute, Star, Auto }

    public enum LayoutOptions { Fill, Start, Center, End, FillAndExpand, StartAndExpand, CenterAndExpand, EndAndExpand }

    public enum StackOrientation { Vertical, Horizontal }

    public enum TextAlignment { Start, Center, End }

    #endregion
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class iOS { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    using FormsPage = Xamarin.Forms.Page;

    public static class Page
    {
        // This stand-in device has no notch or status bar to keep clear of
        public static Thickness SafeAreaInsets(this IPlatformElementConfiguration<iOS, FormsPage> Config) { return new Thickness(); }
    }
}
