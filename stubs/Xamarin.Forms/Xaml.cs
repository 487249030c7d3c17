// Stand-in for Xamarin.Forms' XAML support at run time: builds what a page's embedded XAML says onto the page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions CompilationOptions) { }
    }

    public static class Extensions
    {
        const string FormsXmlns = "http://xamarin.com/schemas/2014/forms";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Dictionary<string, double> NamedSizes = new Dictionary<string, double> { { "Micro", 10 }, { "Small", 14 }, { "Medium", 17 }, { "Large", 22 } };

        // Builds the XAML embedded for CallingType (its file name, as the build embeds it) onto View, its root
        public static TXaml LoadFromXaml<TXaml>(this TXaml View, Type CallingType) where TXaml : Element
        {
            Dictionary<string, object> names = new Dictionary<string, object>();
            using (Stream xaml = CallingType.Assembly.GetManifestResourceStream(CallingType.Name + ".xaml"))
            {
                Build(XDocument.Load(xaml).Root, View, View, names);
            }
            View.NameScope = names;
            return View;
        }

        static object Build(XElement Node, object Target, object Root, Dictionary<string, object> Names)
        {
            Type type = TypeOf(Node.Name);
            // An element given by its text alone, such as <Color x:Key="...">#RRGGBB</Color>
            if (!Node.HasElements && Node.Value.Trim().Length > 0) return ConvertTo(Node.Value.Trim(), type);

            object built = Target ?? Activator.CreateInstance(type);
            foreach (XAttribute attribute in Node.Attributes().Where(x => !x.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                EventInfo handled = built.GetType().GetEvent(name);
                if (attribute.Name == X + "Name")
                {
                    Names[attribute.Value] = built;
                    ((Element)built).StyleId = attribute.Value;
                }
                else if (attribute.Name.Namespace == X) continue; // x:Class and x:Key
                else if (name.Contains(".")) ((Element)built).AttachedProperties[name] = attribute.Value;
                else if (handled != null) handled.AddEventHandler(built, Delegate.CreateDelegate(handled.EventHandlerType, Root, attribute.Value));
                else SetProperty(built, name, Resolve(attribute.Value));
            }

            foreach (XElement child in Node.Elements())
            {
                // A property element (ContentPage.Content, Grid.ColumnDefinitions, Application.Resources) or a content child
                if (child.Name.LocalName.Contains("."))
                {
                    PropertyInfo property = built.GetType().GetProperty(child.Name.LocalName.Split('.')[1]);
                    foreach (XElement value in child.Elements()) Add(built, property, value, Root, Names);
                }
                else Add(built, ContentPropertyAttribute.Of(built.GetType()), child, Root, Names);
            }
            return built;
        }

        static void Add(object Owner, PropertyInfo Property, XElement Node, object Root, Dictionary<string, object> Names)
        {
            object value = Build(Node, null, Root, Names);
            object current = Property.GetValue(Owner);
            if (current is ResourceDictionary resources) resources.Add(Node.Attribute(X + "Key").Value, value);
            else if (current is IList list) list.Add(value);
            else Property.SetValue(Owner, value);

            if (value is Element element && Owner is Element parent) element.Parent = parent;
        }

        static object Resolve(string Value)
        {
            const string StaticResource = "{StaticResource ";
            // Only the application's resources are searched here. Xamarin.Forms looks through the
            // element's own resources and its parents' resources first.
            return Value.StartsWith(StaticResource) ? Application.Current.Resources[Value.Substring(StaticResource.Length).TrimEnd('}').Trim()] : Value;
        }

        internal static void SetProperty(object Target, string Name, object Value)
        {
            PropertyInfo property = Target.GetType().GetProperty(Name);
            property.SetValue(Target, Value is string text ? ConvertTo(text, property.PropertyType) : Value);
        }

        static object ConvertTo(string Text, Type TargetType)
        {
            if (TargetType.IsEnum) return Enum.Parse(TargetType, Text);
            if (TargetType == typeof(Type)) return TypeOf(XName.Get(Text, FormsXmlns));
            if (TargetType == typeof(Color)) return (Color?)typeof(Color).GetProperty(Text)?.GetValue(null) ?? Color.FromHex(Text);
            if (TargetType == typeof(ImageSource)) return new ImageSource { File = Text };
            if (TargetType == typeof(GridLength))
                return Text.EndsWith("*") ? new GridLength(Number(Text.TrimEnd('*')), GridUnitType.Star) : new GridLength(Number(Text), GridUnitType.Absolute);
            if (TargetType == typeof(Thickness))
            {
                double[] sides = Text.Split(',').Select(Number).ToArray();
                // Two values, which Xamarin.Forms takes as horizontal and vertical, throw an
                // index-out-of-range error here.
                return sides.Length == 1 ? new Thickness(sides[0], sides[0], sides[0], sides[0]) : new Thickness(sides[0], sides[1], sides[2], sides[3]);
            }
            // These sizes are fixed in this stub. Xamarin.Forms takes named font sizes from the
            // platform.
            if (TargetType == typeof(double) && NamedSizes.ContainsKey(Text)) return NamedSizes[Text];
            return Convert.ChangeType(Text, TargetType, CultureInfo.InvariantCulture);
        }

        static double Number(string Text) { return double.Parse(Text, CultureInfo.InvariantCulture); }

        // The default xmlns is Xamarin.Forms; a clr-namespace: prefix names the namespace
        static Type TypeOf(XName Name)
        {
            string space = Name.NamespaceName == FormsXmlns ? "Xamarin.Forms" : Name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
            return AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(space + "." + Name.LocalName)).First(x => x != null);
        }
    }
}
