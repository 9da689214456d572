// Stand-in for the editor program's screen-file parser: finds the [XmlParserFactoryMethod] factories of the loaded
// assemblies, creates each element through its factory, sets its attributes as properties and hands it to its parent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;

namespace Host
{
    public static class ScreenLoader
    {
        /// <summary>Loads a screen file; the post-parse fixups of the models run once the whole tree is built.</summary>
        public static Element Load(string path, ICompositionHost host, params Assembly[] assemblies)
        {
            var factories = assemblies
                .SelectMany(HostCatalog.Types)
                .SelectMany(StaticMethods)
                .SelectMany(m => FactoryAttributes(m).Select(a => (Name: XName.Get(a.ElementName, a.Namespace), Method: m)))
                .GroupBy(f => f.Name)
                .ToDictionary(f => f.Key, f => f.First().Method);
            var info = new ElementCreateInfo(host, forParse: true);
            var root = Create(XDocument.Load(path).Root, factories, info);
            info.RunPostParseFixups();
            return root;
        }

        /// <summary>The static methods of a type; a type that needs WPF to load (Mono has none) has none here.</summary>
        private static IEnumerable<MethodInfo> StaticMethods(Type type)
        {
            try
            {
                // Models are elements; other types hold no model factory.
                return typeof(Element).IsAssignableFrom(type) ? type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) : Enumerable.Empty<MethodInfo>();
            }
            catch (TypeLoadException)
            {
                return Enumerable.Empty<MethodInfo>();
            }
        }

        /// <summary>The factory attributes of a method; a method whose signature names WPF types (Mono has no WPF) has none here.</summary>
        private static IEnumerable<XmlParserFactoryMethodAttribute> FactoryAttributes(MethodInfo method)
        {
            try
            {
                return method.GetCustomAttributes<XmlParserFactoryMethodAttribute>().ToList();
            }
            catch (System.IO.FileNotFoundException)
            {
                return Enumerable.Empty<XmlParserFactoryMethodAttribute>();
            }
        }

        private static Element Create(XElement xml, IDictionary<XName, MethodInfo> factories, ElementCreateInfo info)
        {
            if (!factories.TryGetValue(xml.Name, out var factory))
            {
                throw new InvalidOperationException($"No model factory for the element {xml.Name}.");
            }

            var element = (Element)factory.Invoke(null, new object[] { info });
            foreach (var attribute in xml.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var symbol = element.GetProperty(attribute.Name.LocalName) ?? throw new InvalidOperationException($"{xml.Name.LocalName} has no property {attribute.Name.LocalName}.");
                element.SetOrReplaceImmediateValue(symbol, Convert(attribute.Value, element.GetPropertyType(symbol)));
            }

            foreach (var child in xml.Elements())
            {
                element.AddParsed(Create(child, factories, info));
            }

            if (element is VisualModel && !(element is IViewElementParent) && !(element is LabelModel))
            {
                // The editor gives each control a label, which a control bound to a channel names after it.
                PanelLabel.SetShouldGetLabel(element, true);
            }

            return element;
        }

        /// <summary>Converts an attribute's text to the property's type; a brush is written as its colour, #AARRGGBB.</summary>
        private static object Convert(string text, Type type) =>
            type.IsEnum ? Enum.Parse(type, text)
            : type == typeof(SMBrush) ? new SMSolidColorBrush(SMColor.FromUInt32(uint.Parse(text.TrimStart('#'), NumberStyles.HexNumber)))
            : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
