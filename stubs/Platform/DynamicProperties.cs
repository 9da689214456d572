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
            _default = defaultValue;
        }

        public PropertySymbol(string name, object defaultValue, Type valueType, Type ownerType)
            : this(name, defaultValue)
        {
        }

        public string Name { get; }

        public object DefaultValue => _default;

        private readonly object _default;
        private readonly System.Collections.Generic.Dictionary<Type, object> _defaults = new System.Collections.Generic.Dictionary<Type, object>();

        /// <summary>Gets the default for elements of a type: the one overridden for it or its nearest base, else the symbol's own.</summary>
        public object GetDefaultFor(Type elementType)
        {
            for (var type = elementType; type != null; type = type.BaseType)
            {
                if (_defaults.TryGetValue(type, out var value))
                {
                    return value;
                }
            }
            return _default;
        }

        public void OverrideMetadata(SerializablePropertySymbolMetadata metadata, Type elementType) => _defaults[elementType] = metadata.DefaultValue;

        public override string ToString() => Name;

        /// <summary>Gets the default of the property on an element.</summary>
        public object GetDefaultValue(object element) => element is SourceModel.Element e ? e.DefaultValue(this) : DefaultValue;
    }

    /// <summary>A property symbol whose value is saved with the element.</summary>
    public class SerializablePropertySymbol : PropertySymbol
    {
        public SerializablePropertySymbol(string name, object defaultValue) : base(name, defaultValue)
        {
        }

        public PropertySerializer GetSerializer(object element) => PropertySerializer.Default;
    }

    /// <summary>Reads and writes a property value.</summary>
    public class PropertySerializer
    {
        internal static readonly PropertySerializer Default = new PropertySerializer();

        public PropertySerializer()
        {
        }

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

namespace NationalInstruments.DynamicProperties
{
    /// <summary>An XML namespace and the schema version of it that a model reads.</summary>
    public class ParsableNamespaceVersionCompatibility
    {
        public ParsableNamespaceVersionCompatibility(string namespaceName, Version version)
        {
            Namespace = namespaceName;
            Version = version;
        }

        public string Namespace { get; }

        public Version Version { get; }
    }
}

namespace NationalInstruments.DynamicProperties
{
    /// <summary>The default of a property symbol for elements of one type.</summary>
    public class SerializablePropertySymbolMetadata
    {
        public SerializablePropertySymbolMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; }
    }
}

namespace NationalInstruments.DynamicProperties
{
    [Flags]
    public enum PropertySymbolAttributes
    {
        None = 0,
        AffectsMeasure = 1
    }
}

namespace NationalInstruments.SourceModel.Persistence
{
    public static class PropertySerializers
    {
        public static readonly DynamicProperties.PropertySerializer DoubleSerializer = new DynamicProperties.PropertySerializer();
    }
}
