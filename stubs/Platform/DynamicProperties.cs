// Stand-in for the host platform's property system: symbols, expressions and their serializers.
using System;

namespace NationalInstruments.DynamicProperties
{
    /// <summary>Names a property of an element and gives its default.</summary>
    public class PropertySymbol
    {
        public PropertySymbol(string name, object defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        public string Name { get; }

        public object DefaultValue { get; }

        public override string ToString() => Name;
    }

    /// <summary>A property symbol whose value is saved with the element.</summary>
    public class SerializablePropertySymbol : PropertySymbol
    {
        public SerializablePropertySymbol(string name, object defaultValue) : base(name, defaultValue)
        {
        }

        public PropertySerializer GetSerializer(object element) => PropertySerializer.Default;

        public object GetDefaultValue(object element) => DefaultValue;
    }

    /// <summary>Reads and writes a property value.</summary>
    public class PropertySerializer
    {
        internal static readonly PropertySerializer Default = new PropertySerializer();

        /// <summary>A bound property is set when it has an expression; otherwise when its value differs from the default.</summary>
        public bool IsSet(PropertySymbol symbol, object element, object value, object defaultValue) =>
            value is PropertyExpression || !Equals(value, defaultValue);
    }

    /// <summary>A binding of a property to something other than an immediate value.</summary>
    public class PropertyExpression
    {
        public PropertyExpression(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
