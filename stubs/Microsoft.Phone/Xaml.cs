// Stand-in for the Windows Phone 8 XAML reader: fills a component from the XAML embedded in its assembly.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    static class Xaml
    {
        static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static XElement Read(Assembly assembly, string file)
        {
            return XElement.Load(assembly.GetManifestResourceStream(file));
        }

        public static Type ClassOf(Assembly assembly, XElement xaml)
        {
            return assembly.GetType((string)xaml.Attribute(x + "Class"));
        }

        // Creates the element (or fills the component), sets its attributes and adds its children.
        public static object Load(XElement xaml, object element, object root)
        {
            element = element ?? Activator.CreateInstance(TypeOf(xaml.Name, root));
            var type = element.GetType();
            foreach (var attribute in xaml.Attributes())
            {
                if (attribute.Name == x + "Name")
                    ((FrameworkElement)root).Names[attribute.Value] = element;
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace == x)
                    continue;
                var e = type.GetEvent(attribute.Name.LocalName);
                if (e != null)
                    e.AddEventHandler(element, Delegate.CreateDelegate(e.EventHandlerType, root, attribute.Value));
                // Attributes that match no event or property are skipped silently, where the real
                // XAML parser fails. Values are converted by Convert.ChangeType rather than by
                // XAML type converters, so a brush or thickness given as text cannot be set.
                var property = type.GetProperty(attribute.Name.LocalName);
                if (property != null)
                    Set(element, property, attribute.Value, root);
            }
            foreach (var child in xaml.Elements())
            {
                var name = child.Name.LocalName.Split('.');
                var property = type.GetProperty(name.Length > 1 ? name[1] : element is Controls.Panel ? "Children" : "Content");
                if (property == null)
                    continue;
                foreach (var item in name.Length > 1 ? child.Elements() : new[] { child })
                {
                    var value = property.GetValue(element, null);
                    var loaded = Load(item, null, root);
                    var key = item.Attribute(x + "Key");
                    if (key != null)
                        ((IDictionary)value)[key.Value] = loaded;
                    else if (value is IList)
                        ((IList)value).Add(loaded);
                    else
                        property.SetValue(element, loaded, null);
                }
            }
            return element;
        }

        static void Set(object element, PropertyInfo property, string value, object root)
        {
            // Only the form {Binding Path} is handled: one-way, against the root's DataContext as
            // it stands at load time. Real XAML bindings also take options such as Mode or
            // Converter and follow the element's own inherited DataContext.
            if (value.StartsWith("{Binding "))
            {
                var path = value.Substring(9).TrimEnd('}');
                var source = ((FrameworkElement)root).DataContext;
                PropertyChangedEventHandler update = delegate(object sender, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == path)
                        property.SetValue(element, Convert.ChangeType(source.GetType().GetProperty(path).GetValue(source, null), property.PropertyType, CultureInfo.InvariantCulture), null);
                };
                update(source, new PropertyChangedEventArgs(path));
                ((INotifyPropertyChanged)source).PropertyChanged += update;
            }
            else
                property.SetValue(element, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
        }

        // The default namespace maps to the stand-in's types; clr-namespace:X;assembly=Y to that assembly, or the application's.
        static Type TypeOf(XName name, object root)
        {
            if (name.NamespaceName.StartsWith("clr-namespace:"))
            {
                var parts = name.NamespaceName.Substring(14).Split(new[] { ";assembly=" }, StringSplitOptions.None);
                var assembly = parts.Length > 1 ? Assembly.Load(parts[1]) : root.GetType().Assembly;
                return assembly.GetType(parts[0] + "." + name.LocalName);
            }
            foreach (var space in new[] { "", ".Controls", ".Shapes", ".Media" })
            {
                var type = typeof(Xaml).Assembly.GetType("System.Windows" + space + "." + name.LocalName);
                if (type != null)
                    return type;
            }
            return null;
        }
    }
}
