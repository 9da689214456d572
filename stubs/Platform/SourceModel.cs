// Stand-in for the host platform's source model: elements with a property store, messages, envoy services.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.CommonModel;
using NationalInstruments.DynamicProperties;

namespace NationalInstruments.SourceModel
{
    /// <summary>A model element: a store of property values keyed by <see cref="PropertySymbol"/>, with defaults and change notice.</summary>
    public class Element
    {
        private readonly Dictionary<PropertySymbol, object> _values = new Dictionary<PropertySymbol, object>();
        private readonly Dictionary<PropertySymbol, PropertyExpression> _expressions = new Dictionary<PropertySymbol, PropertyExpression>();

        public event EventHandler<PropertySymbol> PropertyChanged;

        /// <summary>Gets the symbols this element knows: those of its type's static fields.</summary>
        protected virtual IEnumerable<PropertySymbol> Symbols =>
            GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy)
                .Where(f => typeof(PropertySymbol).IsAssignableFrom(f.FieldType))
                .Select(f => (PropertySymbol)f.GetValue(null));

        public PropertySymbol GetProperty(string name) => Symbols.FirstOrDefault(s => s.Name == name);

        public object GetPropertyValue(PropertySymbol symbol) => _values.TryGetValue(symbol, out var value) ? value : symbol.DefaultValue;

        public void SetPropertyValue(PropertySymbol symbol, object value)
        {
            _values[symbol] = value;
            PropertyChanged?.Invoke(this, symbol);
        }

        public bool IsSet(PropertySymbol symbol) => _values.ContainsKey(symbol) || _expressions.ContainsKey(symbol);

        public PropertyExpression GetPropertyExpression(PropertySymbol symbol) => _expressions.TryGetValue(symbol, out var expression) ? expression : null;

        public void SetPropertyExpression(PropertySymbol symbol, PropertyExpression expression)
        {
            _expressions[symbol] = expression;
            PropertyChanged?.Invoke(this, symbol);
        }

        public void SetOrReplaceImmediateValue(PropertySymbol symbol, object value)
        {
            _expressions.Remove(symbol);
            SetPropertyValue(symbol, value);
        }
    }

    /// <summary>A model element that is shown as a control.</summary>
    public class UIModel : Element
    {
    }

    public interface IMessage
    {
        object ReportingElement { get; }

        object OriginatingSource { get; }

        MessageSeverity Severity { get; }

        string Category { get; }

        string FormattedText { get; }
    }

    /// <summary>A message that an element reports.</summary>
    public class Message : IMessage
    {
        public Message(object reportingElement, MessageSeverity severity, string category, string formattedText)
        {
            ReportingElement = reportingElement;
            Severity = severity;
            Category = category;
            FormattedText = formattedText;
        }

        public object ReportingElement { get; }

        public object OriginatingSource { get; set; }

        public MessageSeverity Severity { get; }

        public string Category { get; }

        public string FormattedText { get; }
    }
}

namespace NationalInstruments.SourceModel.Envoys
{
    /// <summary>A service that the editor attaches to a document's envoy.</summary>
    public class EnvoyService
    {
    }
}

namespace NationalInstruments.SourceModel
{
    /// <summary>Groups changes to a model into undoable transactions.</summary>
    public interface ITransactionManager
    {
    }

    /// <summary>The editor's transaction manager; changes apply at once.</summary>
    public class TransactionManager : ITransactionManager
    {
    }
}

namespace NationalInstruments.SourceModel.Envoys
{
    /// <summary>Stands for a document of a project, and serves the envoy services attached to it.</summary>
    public class Envoy
    {
        public IList<object> Services { get; } = new List<object>();

        public IEnumerable<T> QueryService<T>() => Services.OfType<T>();
    }
}
