// Stand-in for the host platform's source model: elements with a property store, a component tree, messages,
// transactions that apply at once and then run the batch rules of the root, parsing attributes and envoy services.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using NationalInstruments.CommonModel;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;

namespace NationalInstruments.SourceModel
{
    /// <summary>A model element: a store of property values keyed by <see cref="PropertySymbol"/>, with defaults, change notice and components.</summary>
    public class Element : INameable
    {
        private static readonly Dictionary<Type, List<PropertySymbol>> _exposed = new Dictionary<Type, List<PropertySymbol>>();
        private static readonly ReaderWriterLockSlim _modelLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private readonly Dictionary<PropertySymbol, object> _values = new Dictionary<PropertySymbol, object>();
        private readonly Dictionary<PropertySymbol, PropertyExpression> _expressions = new Dictionary<PropertySymbol, PropertyExpression>();
        private readonly List<Element> _components = new List<Element>();
        private ICompositionHost _host;
        private TransactionManager _transactionManager;
        private MessageScope _messageScope;
        private ModelNotificationManager _notificationManager;
        private readonly List<IModelObserver> _observers = new List<IModelObserver>();
        private bool _wasAttached;

        public event EventHandler<PropertySymbol> PropertyChanged;

        public static PropertySymbol ExposePropertySymbol<T>(string name, object defaultValue) => Expose(typeof(T), new SerializablePropertySymbol(name, defaultValue));

        public static PropertySymbol ExposeNonPersistedPropertySymbol<T>(string name, object defaultValue) => Expose(typeof(T), new PropertySymbol(name, defaultValue));

        /// <summary>Exposes a property that any element may hold, such as a project setting.</summary>
        public static PropertySymbol ExposeEnlistedAttachedProperty(XName name, PropertySerializer serializer, object unused, object defaultValue, Type type, PropertySymbolAttributes attributes) =>
            Expose(typeof(Element), new SerializablePropertySymbol(name.LocalName, defaultValue));

        public TransactionRecruiter TransactionRecruiter { get; } = new TransactionRecruiter();

        /// <summary>Adds an observer of this element's own property changes.</summary>
        public void AddObserver(IModelObserver observer) => _observers.Add(observer);

        public void RemoveObserver(IModelObserver observer) => _observers.Remove(observer);

        private static PropertySymbol Expose(Type owner, PropertySymbol symbol)
        {
            lock (_exposed)
            {
                if (!_exposed.TryGetValue(owner, out var list))
                {
                    _exposed[owner] = list = new List<PropertySymbol>();
                }
                list.Add(symbol);
            }
            return symbol;
        }

        /// <summary>Gets the symbols this element knows: those of its type's static fields and those exposed for its types.</summary>
        protected virtual IEnumerable<PropertySymbol> Symbols
        {
            get
            {
                var fields = GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy)
                    .Where(f => typeof(PropertySymbol).IsAssignableFrom(f.FieldType))
                    .Select(f => (PropertySymbol)f.GetValue(null));
                lock (_exposed)
                {
                    var exposed = _exposed.Where(pair => pair.Key.IsAssignableFrom(GetType())).SelectMany(pair => pair.Value).ToList();
                    return fields.Concat(exposed).Distinct().ToList();
                }
            }
        }

        public PropertySymbol GetProperty(string name) => Symbols.FirstOrDefault(s => s.Name == name);

        public object GetPropertyValue(PropertySymbol symbol) => _values.TryGetValue(symbol, out var value) ? value : DefaultValue(symbol);

        public void SetPropertyValue(PropertySymbol symbol, object value)
        {
            var oldValue = _values.TryGetValue(symbol, out var old) ? old : null;
            _values[symbol] = value;
            PropertyChanged?.Invoke(this, symbol);
            OnPropertyChanged(symbol, oldValue, value);
        }

        public bool IsSet(PropertySymbol symbol) => _values.ContainsKey(symbol) || _expressions.ContainsKey(symbol);

        public PropertyExpression GetPropertyExpression(PropertySymbol symbol) => _expressions.TryGetValue(symbol, out var expression) ? expression : null;

        public virtual void SetPropertyExpression(PropertySymbol symbol, PropertyExpression expression)
        {
            _expressions[symbol] = expression;
            PropertyChanged?.Invoke(this, symbol);
        }

        public T ImmediateValueOrDefault<T>(PropertySymbol symbol) => (T)GetPropertyValue(symbol);

        public void SetOrReplaceImmediateValue(PropertySymbol symbol, object value)
        {
            _expressions.Remove(symbol);
            SetPropertyValue(symbol, value);
        }

        public virtual IEnumerable<KeyValuePair<PropertySymbol, object>> AllSetPropertyValues => _values.ToList();

        /// <summary>Records the change in the current transaction and tells the observers of the root.</summary>
        private void OnPropertyChanged(PropertySymbol symbol, object oldValue, object newValue)
        {
            var item = new PropertyExpressionReplaceValueTransactionItem(this, symbol, oldValue, newValue);
            TransactionManager?.Record(item);
            OnPropertyTransacted(item);
            _observers.ToList().ForEach(o => o.ModelPropertyChanged(this, symbol.Name, item));
            GetModelNotificationManager()?.NotifyPropertyChanged(this, symbol.Name, item);
        }

        protected virtual void OnPropertyTransacted(TransactionItem item)
        {
        }

        public virtual object DefaultValue(PropertySymbol identifier) => identifier.GetDefaultFor(GetType());

        public virtual Type GetPropertyType(PropertySymbol identifier) => identifier.GetDefaultFor(GetType())?.GetType() ?? typeof(object);

        public virtual QueryResult<T> QueryService<T>() where T : class => new QueryResult<T>(this as T);

        public virtual XName XmlElementName => XName.Get(GetType().Name);

        public virtual IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility => Enumerable.Empty<ParsableNamespaceVersionCompatibility>();

        public virtual bool CreateDefaultParentNamespace => true;

        protected virtual bool UsesUniqueIdentifier => false;

        public virtual ICompositionHost Host
        {
            get => _host ?? Owner?.Host;
            set => _host = value;
        }

        public Element Owner { get; private set; }

        public IEnumerable<Element> Components => _components.ToList();

        public ComponentCollection ComponentsForModify => new ComponentCollection(this);

        /// <summary>Gets whether the element hangs in a tree whose root has a host.</summary>
        public bool Rooted => Root.Host != null && !Root.Host.IsDisposed;

        public Element Root => Owner == null ? this : Owner.Root;

        public MessageScope MessageScope => Owner == null ? (_messageScope ?? (_messageScope = new MessageScope())) : Root.MessageScope;

        public virtual ITransactionManager TransactionManager
        {
            get => Owner == null ? (_transactionManager ?? (_transactionManager = new TransactionManager(this))) : Root.TransactionManager;
        }

        public IModelNotificationManager GetModelNotificationManager() =>
            Owner == null ? (_notificationManager ?? (_notificationManager = new ModelNotificationManager())) : Root.GetModelNotificationManager();

        public IDisposable AcquireModelReadLock()
        {
            _modelLock.EnterReadLock();
            return new DisposeAction(_modelLock.ExitReadLock);
        }

        public void AddComponent(Element component)
        {
            _components.Add(component);
            component.Owner = this;
            if (IsAttachedToDocument)
            {
                component.NotifyAttachment(true);
            }

            var item = new OwnerComponentTransactionItem(this, component, OwnerComponentChangeType.Add);
            TransactionManager?.Record(item);
            GetModelNotificationManager()?.NotifyComponentAdded(this, component, _components.Count - 1, item);
            _observers.ToList().ForEach(o => o.ComponentAdded(this, component, _components.Count - 1, item));
        }

        public void RemoveComponent(Element component)
        {
            if (_components.Remove(component))
            {
                if (IsAttachedToDocument)
                {
                    component.NotifyAttachment(false);
                }

                var item = new OwnerComponentTransactionItem(this, component, OwnerComponentChangeType.Remove);
                TransactionManager?.Record(item);
                GetModelNotificationManager()?.NotifyComponentRemoved(this, component, item);
                _observers.ToList().ForEach(o => o.ComponentRemoved(this, component, item));
                component.Owner = null;
            }
        }

        protected virtual void Initialize(IElementCreateInfo info)
        {
            if (info?.Host != null)
            {
                Host = info.Host;
            }
        }

        protected virtual void OnDeleting()
        {
        }

        /// <summary>Called the first time the element is attached to a document: loaded by an envoy, or added to a loaded model.</summary>
        protected virtual void OnFirstAttach()
        {
        }

        /// <summary>Called when the element is detached from its document: removed from a loaded model, or closed with it.</summary>
        protected virtual void OnDetaching()
        {
        }

        private bool IsAttachedToDocument => Root is Definition definition && definition.ReferencingEnvoy?.ReferenceDefinition == definition;

        /// <summary>Tells the element and its descendants that they are attached to a document or are being detached from it.</summary>
        internal void NotifyAttachment(bool attached)
        {
            foreach (var element in GetSelfAndDescendantsBreadthFirst().ToList())
            {
                if (!attached)
                {
                    element.OnDetaching();
                }
                else if (!element._wasAttached)
                {
                    element._wasAttached = true;
                    element.OnFirstAttach();
                }
            }
        }

        protected virtual void AddParsedComponent(Element component) => AddComponent(component);

        /// <summary>Lets a loader hand a parsed child to its parent, as the host's parser does.</summary>
        public void AddParsed(Element component) => AddParsedComponent(component);

        protected virtual void OnDetached(IElementServices contentServices)
        {
        }

        public IEnumerable<Element> GetDescendantsBreadthFirst() => GetSelfAndDescendantsBreadthFirst().Skip(1);

        public IEnumerable<Element> GetSelfAndDescendantsBreadthFirst()
        {
            var queue = new Queue<Element>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                var element = queue.Dequeue();
                yield return element;
                foreach (var child in element.Components)
                {
                    queue.Enqueue(child);
                }
            }
        }

        public T GetFirstAncestorOfType<T>() where T : class
        {
            for (var current = Owner; current != null; current = current.Owner)
            {
                if (current is T match)
                {
                    return match;
                }
            }
            return null;
        }

        public T GetFirstSelfAndAncestorOfType<T>() where T : class => this as T ?? GetFirstAncestorOfType<T>();

        public object CreateModelReferenceIdentifier() => this;

        /// <summary>Reports a message of this element in its root's message scope.</summary>
        public Message ReportMessage(MessageSeverity severity, string category, object originatingSource, MessageDescriptor descriptor, string text)
        {
            var message = new Message(this, severity, category, text) { OriginatingSource = originatingSource, Descriptor = descriptor };
            MessageScope.AllMessages.Add((IMessage)message);
            return message;
        }

        public T ModelValueOrDefault<T>(PropertySymbol symbol) => ImmediateValueOrDefault<T>(symbol);

        public void SetModelValue(PropertySymbol symbol, object value) => SetOrReplaceImmediateValue(symbol, value);

        /// <summary>Gets the name its label gives the element.</summary>
        public string GetName() => PanelCommon.SourceModel.IPanelControlModelExtensions.ToPanelControl(this).Label?.Text ?? string.Empty;

        public void SetName(string name)
        {
            var label = PanelCommon.SourceModel.IPanelControlModelExtensions.ToPanelControl(this).Label;
            if (label != null)
            {
                label.Text = name;
            }
        }
    }

    /// <summary>The components of an element, changed through the element so that changes are told.</summary>
    public sealed class ComponentCollection
    {
        private readonly Element _owner;

        public ComponentCollection(Element owner)
        {
            _owner = owner;
        }

        public void AddRange(IEnumerable<Element> components)
        {
            foreach (var component in components.ToList())
            {
                _owner.AddComponent(component);
            }
        }

        public void RemoveWhere(Func<object, bool> predicate)
        {
            foreach (var component in _owner.Components.Where(c => predicate(c)).ToList())
            {
                _owner.RemoveComponent(component);
            }
        }
    }

    /// <summary>Runs an action when disposed.</summary>
    public sealed class DisposeAction : IDisposable
    {
        private Action _action;

        public DisposeAction(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            _action?.Invoke();
            _action = null;
        }
    }

    /// <summary>The services an element hands out: the first non-null of the values given.</summary>
    public class QueryResult<T> : IEnumerable<T> where T : class
    {
        private readonly List<T> _items;

        public QueryResult(T item)
        {
            _items = item == null ? new List<T>() : new List<T> { item };
        }

        private QueryResult(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public static QueryResult<T> FromPair(T first, object second) => new QueryResult<T>(new[] { first, second as T }.Where(i => i != null));

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A model element that is shown as a control.</summary>
    public class UIModel : Element
    {
        public static readonly PropertySymbol TransientNameSymbol = ExposeNonPersistedPropertySymbol<UIModel>("TransientName", string.Empty);

        public static readonly PropertySymbol BaseNameSymbol = ExposeNonPersistedPropertySymbol<UIModel>("BaseName", string.Empty);

        public virtual XamlGenerationHelper XamlGenerationHelper => null;

        public virtual Directionality Directionality { get; set; } = Directionality.Input;

        public virtual string SpecificKind => string.Empty;

        public virtual bool CanDelete => true;

        public virtual IMergeTarget FindMergeTarget() => null;

        public virtual Controls.SourceModel.ViewAlignment ViewAlignment => Controls.SourceModel.ViewAlignment.TopLeft;

        protected virtual IDocumentation CreateDocumentation() => null;

        /// <summary>Collapses the property changes of a transaction: one item for each element and property, from the first old value to the last new value.</summary>
        public static IEnumerable<CollapsedPropertyExpressionTransactionItem> CollapsedPropertyExpressionItems(TransactionItemCollection transactions) =>
            transactions.OfType<PropertyExpressionTransactionItem>()
                .GroupBy(item => (item.TargetElement, item.PropertyName))
                .Select(group => new CollapsedPropertyExpressionTransactionItem(group.First(), group.Last()))
                .ToList();

        /// <summary>Copies the set properties that both models know onto the replacement.</summary>
        public void TransferPropertiesForReplace(UIModel replacement, IUIModelReplacementOptions options)
        {
            foreach (var pair in AllSetPropertyValues)
            {
                var symbol = replacement.GetProperty(pair.Key.Name);
                if (symbol != null)
                {
                    replacement.SetOrReplaceImmediateValue(symbol, pair.Value);
                }
            }
        }

        public void OnComponentsTransferredForReplace(UIModel replacement)
        {
        }
    }

    /// <summary>A model with a label text of its own.</summary>
    public class UIComponentModel : UIModel
    {
        public static readonly PropertySymbol LabelSymbol = ExposePropertySymbol<UIComponentModel>("Label", string.Empty);

        public string Label
        {
            get => ImmediateValueOrDefault<string>(LabelSymbol);
            set => SetOrReplaceImmediateValue(LabelSymbol, value);
        }
    }

    /// <summary>Options of a control replacement.</summary>
    public interface IUIModelReplacementOptions
    {
    }

    /// <summary>Whether a control shows a value (input) or lets the user write one (output).</summary>
    public enum Directionality
    {
        BoundToTWay = -1,
        None,
        Input,
        Output,
        InOut,
        Out,
        ReadOnly,
        Invalid
    }

    public interface IDirectionalControl
    {
        Directionality Directionality { get; set; }
    }

    /// <summary>A model with bounds on a panel.</summary>
    public interface IViewElement
    {
        float Left { get; set; }

        float Top { get; set; }

        float Width { get; set; }

        float Height { get; set; }

        SMRect Bounds { get; set; }

        /// <summary>The model that holds the logic of the element: the element itself.</summary>
        Element LogicalModel { get; }
    }

    /// <summary>A model that holds view elements.</summary>
    public interface IViewElementParent
    {
        IEnumerable<IViewElement> Children { get; }
    }

    public static class ViewElementExtensions
    {
        public static IViewElement AsIViewElement(this IViewElementParent parent) => parent as IViewElement;

        public static Element GetParent(this IViewElement element) => (element as Element)?.Owner;
    }

    /// <summary>A control with bounds and visibility.</summary>
    public class VisualModel : UIComponentModel, IViewElement
    {
        public static readonly PropertySymbol LeftSymbol = ExposePropertySymbol<VisualModel>("Left", 0f);
        public static readonly PropertySymbol TopSymbol = ExposePropertySymbol<VisualModel>("Top", 0f);
        public static readonly PropertySymbol WidthSymbol = ExposePropertySymbol<VisualModel>("Width", 100f);
        public static readonly PropertySymbol HeightSymbol = ExposePropertySymbol<VisualModel>("Height", 100f);
        public static readonly PropertySymbol VisibleSymbol = ExposePropertySymbol<VisualModel>("Visible", true);
        public static readonly PropertySymbol MinWidthSymbol = ExposePropertySymbol<VisualModel>("MinWidth", 0f);
        public static readonly PropertySymbol MinHeightSymbol = ExposePropertySymbol<VisualModel>("MinHeight", 0f);
        public static readonly PropertySymbol BackgroundSymbol = ExposePropertySymbol<VisualModel>("Background", null);


        public float Left { get => ImmediateValueOrDefault<float>(LeftSymbol); set => SetOrReplaceImmediateValue(LeftSymbol, value); }

        public float Top { get => ImmediateValueOrDefault<float>(TopSymbol); set => SetOrReplaceImmediateValue(TopSymbol, value); }

        public float Width { get => ImmediateValueOrDefault<float>(WidthSymbol); set => SetOrReplaceImmediateValue(WidthSymbol, value); }

        public float Height { get => ImmediateValueOrDefault<float>(HeightSymbol); set => SetOrReplaceImmediateValue(HeightSymbol, value); }

        public bool Visible { get => ImmediateValueOrDefault<bool>(VisibleSymbol); set => SetOrReplaceImmediateValue(VisibleSymbol, value); }

        public SMRect Bounds
        {
            get => new SMRect(Left, Top, Width, Height);
            set
            {
                Left = value.X;
                Top = value.Y;
                Width = value.Width;
                Height = value.Height;
            }
        }

        public bool IsVisualChild => Owner is IViewElementParent;

        public VisualModel VisualParent => Owner as VisualModel;

        public Definition Definition => GetFirstAncestorOfType<Definition>();

        public Element LogicalModel => this;
    }

    /// <summary>A visual model that holds child controls.</summary>
    public class CanvasModel : VisualModel, IViewElementParent, NationalInstruments.Design.ICanvasModel
    {
        public IEnumerable<IViewElement> Children => Components.OfType<IViewElement>();

        public void AddChild(IViewElement child) => AddComponent((Element)child);
    }


    /// <summary>A button model.</summary>
    public class BooleanButtonModel : BooleanControlModel
    {
        public static readonly PropertySymbol ValueSymbol = ExposePropertySymbol<BooleanButtonModel>("Value", false);

        public object Content { get; set; }

        private int _clickMode;

        /// <summary>Gets or sets when the button clicks; kept as a number, so that the model loads where WPF does not.</summary>
        public bool Value
        {
            get => ImmediateValueOrDefault<bool>(ValueSymbol);
            set => SetOrReplaceImmediateValue(ValueSymbol, value);
        }

        public bool Enabled { get; set; } = true;

        public SMBrush FalseBackground { get; set; }

        public SMBrush BorderBrush { get; set; }

        public System.Windows.Controls.ClickMode ClickMode
        {
            get => (System.Windows.Controls.ClickMode)_clickMode;
            set => _clickMode = (int)value;
        }
    }

    /// <summary>An image shown as content.</summary>
    public class ImageModel : VisualModel
    {
    }

    /// <summary>The root of a document's model.</summary>
    public class Definition : Element
    {
        private readonly List<Action> _loadCompleteCallbacks = new List<Action>();

        public Envoys.Envoy ReferencingEnvoy { get; set; }

        /// <summary>Runs the callback once the definition's file has loaded; a loaded one runs it at once.</summary>
        public void AddSourceFileBackgroundLoadCompleteCallback(Action callback)
        {
            if (ReferencingEnvoy != null)
            {
                callback();
            }
            else
            {
                _loadCompleteCallbacks.Add(callback);
            }
        }

        internal void OnSourceFileLoaded()
        {
            _loadCompleteCallbacks.ForEach(c => c());
            _loadCompleteCallbacks.Clear();
        }

        public XName Name { get; set; } = XName.Get("Untitled");

        /// <summary>The element of the file the definition is stored in; the stand-in's definitions have none.</summary>
        public Element File => null;

        protected virtual void CreateBatchRules(ICollection<ModelBatchRule> rules)
        {
        }
    }

    /// <summary>A definition that can merge in another.</summary>
    public class MergeableDefinition : Definition
    {
    }

    public interface IMergeTarget
    {
    }

    /// <summary>Creates the XAML of a control.</summary>
    public class XamlGenerationHelper
    {
        public XamlGenerationHelper()
        {
        }

        public XamlGenerationHelper(UIModel model)
        {
            Model = model;
        }

        public UIModel Model { get; }

        public virtual Type ControlType => null;

        public virtual NameWithNamespace AttributeName(UIModel model, PropertySymbol propertyName) => DefaultAttributeName(propertyName);

        public NameWithNamespace DefaultAttributeName(PropertySymbol propertyName) => new NameWithNamespace(propertyName.Name, string.Empty);

        public virtual void VisitProperty(UIModel model, PropertySymbol propertySymbol, PropertyExpression propertyValue, TypelessXamlElement uiElement, XamlGenerationContext context) =>
            uiElement.AttributePropertyValues[AttributeName(model, propertySymbol)] = propertyValue?.Text;
    }

    /// <summary>Names the XML namespace of the models that stand for aliases.</summary>
    public static class BasicModelsConstants
    {
        public const string AliasModelNamespaceString = "http://www.ni.com/ConfigurationBasedSoftware.Core";

        public static readonly XNamespace AliasModelNamespace = XNamespace.Get(AliasModelNamespaceString);
    }

    /// <summary>The name of an XAML attribute.</summary>
    public class NameWithNamespace
    {
        public NameWithNamespace(string name, string namespaceName)
        {
            Name = name;
            Namespace = namespaceName;
        }

        public string Name { get; }

        public string Namespace { get; }
    }

    /// <summary>An element of generated XAML with its attributes.</summary>
    public class TypelessXamlElement
    {
        public IDictionary<NameWithNamespace, object> AttributePropertyValues { get; } = new Dictionary<NameWithNamespace, object>();
    }

    public class XamlGenerationContext
    {
    }

    /// <summary>The bounds of a container before and after a transaction.</summary>
    public class BoundsChange<T>
    {
        public BoundsChange(T targetElement, SMRect oldBounds, SMRect newBounds)
        {
            TargetElement = targetElement;
            OldBounds = oldBounds;
            NewBounds = newBounds;
        }

        public T TargetElement { get; }

        public SMRect OldBounds { get; }

        public SMRect NewBounds { get; }

        public bool IsResize => OldBounds.Width != NewBounds.Width || OldBounds.Height != NewBounds.Height;

        public SMRect Difference => new SMRect(NewBounds.X - OldBounds.X, NewBounds.Y - OldBounds.Y, NewBounds.Width - OldBounds.Width, NewBounds.Height - OldBounds.Height);
    }

    public static class RootEditElementTagHelpers
    {
        /// <summary>Tells whether the transaction names no root element to edit, or one of the type given; here none is named.</summary>
        public static bool IsRootElementUnsetOrMatches<T>(IRuleInitializeContext context) => true;
    }

    public interface IDocumentation
    {
        string Name { get; }
    }

    public interface ISearchable
    {
        IEnumerable<SearchableProperty> SearchableProperties { get; set; }

        Action<ReplaceInfo> ReplaceFunction { get; set; }

        bool Searchable { get; set; }

        string EditorRootDisplayName { get; set; }

        bool IsRootElementForEditor { get; set; }
    }

    /// <summary>Knows the project the user has open.</summary>
    public interface IActiveProjectProvider
    {
        Shell.Project ActiveProject { get; }
    }

    /// <summary>Where messages of a model are kept.</summary>
    public class MessageScope
    {
        public MessageCollection AllMessages { get; } = new MessageCollection();
    }

    /// <summary>The messages of a model.</summary>
    public interface IMessageCollection : IEnumerable<MessageEntry>
    {
        void ClearBy(Func<IMessage, bool> predicate);

        void ClearByReportingElement(object reportingElement);
    }

    /// <summary>A message as the message collection holds it.</summary>
    public sealed class MessageEntry
    {
        public MessageEntry(IMessage message)
        {
            Message = message;
        }

        public IMessage Message { get; }
    }

    public class MessageCollection : List<MessageEntry>, IMessageCollection, System.Collections.Specialized.INotifyCollectionChanged
    {
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        public void Add(IMessage message)
        {
            var entry = new MessageEntry(message);
            Add(entry);
            CollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, entry));
        }

        public void ClearBy(Func<IMessage, bool> predicate)
        {
            if (RemoveAll(m => predicate(m.Message)) > 0)
            {
                CollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }
        }

        public void ClearByReportingElement(object reportingElement) => ClearBy(m => Equals(m.ReportingElement, reportingElement));

        public void Remove(Element reportingElement, IMessage message) => RemoveAll(m => ReferenceEquals(m.Message, message));

        /// <summary>Clears the messages of the category that the element reported; without an element, those of any element.</summary>
        public void ClearByCategory(string category, Element reportingElement = null) => ClearBy(m => m.Category == category && (reportingElement == null || Equals(m.ReportingElement, reportingElement)));

        public void ClearMessageByCategoryAndReportingElement(string category, Element reportingElement) => ClearByCategory(category, reportingElement);

        public void ClearByOriginatingSource(object originatingSource) => ClearBy(m => Equals(m.OriginatingSource, originatingSource));
    }

    public static class MessageExtensions
    {
        public static Message ReportError(this Element element, string category, object originatingSource, MessageDescriptor descriptor, string text) =>
            element.ReportMessage(MessageSeverity.Error, category, originatingSource, descriptor, text);

        public static Message ReportWarning(this Element element, string category, object originatingSource, MessageDescriptor descriptor, string text) =>
            element.ReportMessage(MessageSeverity.Warning, category, originatingSource, descriptor, text);

        public static void ReportMessage(this Element element, Message message) => element.MessageScope.AllMessages.Add(message);

        /// <summary>Gets the messages the element reported.</summary>
        public static IEnumerable<IMessage> GetMessages(this Element element) => element.MessageScope.AllMessages.Select(m => m.Message).Where(m => Equals(m.ReportingElement, element)).ToList();

        public static bool IsRootElementUnsetOrMatches<T>(this IRuleInitializeContext context) => true;
    }

    public interface IMessage
    {
        object ReportingElement { get; }

        object OriginatingSource { get; }

        MessageSeverity Severity { get; }

        string Category { get; }

        string FormattedText { get; }

        MessageDescriptor Descriptor { get; }
    }

    /// <summary>A message that an element reports.</summary>
    public class Message : IMessage
    {
        public Message(Element reportingElement, MessageSeverity severity, string category, MessageDescriptor descriptor, string formattedText)
            : this(reportingElement, severity, category, formattedText)
        {
            Descriptor = descriptor;
        }

        public Message(Element reportingElement, Element originatingSource, MessageSeverity severity, string category, MessageDescriptor descriptor)
            : this(reportingElement, severity, category, category)
        {
            OriginatingSource = originatingSource;
            Descriptor = descriptor;
        }

        public Message(object reportingElement, MessageSeverity severity, string category, string formattedText)
        {
            ReportingElement = reportingElement;
            Severity = severity;
            Category = category;
            FormattedText = formattedText;
        }

        public object ReportingElement { get; set; }

        public object OriginatingSource { get; set; }

        public MessageSeverity Severity { get; }

        public string Category { get; }

        public string FormattedText { get; }

        public MessageDescriptor Descriptor { get; set; }
    }

    // ---- Parsing ----

    public enum ParseReason
    {
        None,
        Normal,
        LoadFile,
        MergeAndLoad
    }

    public interface IElementServices
    {
    }

    public interface IFixupRegistrar
    {
        void RegisterPostParseFixup(Element element, Action<Element, IElementServices> fixup);

        void RegisterParseCompleteFixup(Element element, Action<Element, IElementServices> fixup);
    }

    public interface IElementCreateInfo
    {
        ICompositionHost Host { get; }

        bool ForParse { get; }

        ParseReason ParseReason { get; }

        IFixupRegistrar FixupRegistrar { get; }
    }

    /// <summary>What a loader or the editor hands a model factory; post-parse fixups run when the loader asks.</summary>
    public class ElementCreateInfo : IElementCreateInfo, IFixupRegistrar
    {
        private readonly List<(Element Element, Action<Element, IElementServices> Fixup)> _fixups = new List<(Element, Action<Element, IElementServices>)>();

        public static ElementCreateInfo ForNew { get; } = new ElementCreateInfo(null);

        public ElementCreateInfo(ICompositionHost host, bool forParse = false)
        {
            Host = host;
            ForParse = forParse;
            ParseReason = forParse ? ParseReason.LoadFile : ParseReason.None;
        }

        public ICompositionHost Host { get; }

        public bool ForParse { get; }

        public ParseReason ParseReason { get; }

        public IFixupRegistrar FixupRegistrar => this;

        public void RegisterPostParseFixup(Element element, Action<Element, IElementServices> fixup) => _fixups.Add((element, fixup));

        /// <summary>
        /// Parse-complete fixups go into the same list as post-parse ones, so RunPostParseFixups
        /// runs both kinds in one pass, in the order they were registered, unlike the platform,
        /// which runs parse-complete fixups only after the whole parse is done.
        /// </summary>
        public void RegisterParseCompleteFixup(Element element, Action<Element, IElementServices> fixup) => _fixups.Add((element, fixup));

        public void RunPostParseFixups()
        {
            foreach (var (element, fixup) in _fixups)
            {
                // Each fixup gets null for its element services in this stub, whereas the platform
                // hands fixups the services of the parsed content, so a fixup that reads them gets
                // null here.
                fixup(element, null);
            }
            _fixups.Clear();
        }
    }

    /// <summary>Marks a static method that creates the model of an XML element.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class XmlParserFactoryMethodAttribute : Attribute
    {
        public XmlParserFactoryMethodAttribute(string elementName, string namespaceName)
        {
            ElementName = elementName;
            Namespace = namespaceName;
        }

        public string ElementName { get; }

        public string Namespace { get; }
    }

    /// <summary>Names a type whose property symbols an element also has.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExposeAttachedPropertiesAttribute : Attribute
    {
        public ExposeAttachedPropertiesAttribute(Type type, string namespaceName, params string[] names)
        {
            Type = type;
            Namespace = namespaceName;
        }

        public Type Type { get; }

        public string Namespace { get; }
    }

    // ---- Observers ----

    public interface IModelObserver
    {
        void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem);

        void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem);

        void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem);

        bool ModelDetached(Element modelElement);
    }

    public interface IModelNotificationManager
    {
        void AddWatchAllObserver(IModelObserver observer);

        void RemoveWatchAllObserver(IModelObserver observer);

        void NotifyPropertyChanged(Element element, string propertyName, TransactionItem item);

        void NotifyComponentAdded(Element owner, Element component, int index, TransactionItem item);

        void NotifyComponentRemoved(Element owner, Element component, TransactionItem item);
    }

    /// <summary>Tells the observers of a model tree of its changes.</summary>
    public class ModelNotificationManager : IModelNotificationManager
    {
        private readonly List<IModelObserver> _observers = new List<IModelObserver>();

        public void AddWatchAllObserver(IModelObserver observer) => _observers.Add(observer);

        public void RemoveWatchAllObserver(IModelObserver observer) => _observers.Remove(observer);

        public void NotifyPropertyChanged(Element element, string propertyName, TransactionItem item) => _observers.ToList().ForEach(o => o.ModelPropertyChanged(element, propertyName, item));

        public void NotifyComponentAdded(Element owner, Element component, int index, TransactionItem item) => _observers.ToList().ForEach(o => o.ComponentAdded(owner, component, index, item));

        public void NotifyComponentRemoved(Element owner, Element component, TransactionItem item) => _observers.ToList().ForEach(o => o.ComponentRemoved(owner, component, item));
    }

    // ---- Transactions ----

    public enum TransactionState
    {
        Done,
        Undone,
        Commit
    }

    public enum TransactionPurpose
    {
        NonUser,
        User,
        UserNoHistory,
        UserChange,
        UndoableInteractive,
        Programmatic,
        DataChange,
        DataOnly,
        Default,
        CommitAlways,
        CommitIfModelChanges,
        FastPersistent,
        FixCorruption,
        InteractiveUpdate,
        ModelSynchronization,
        Preview,
        SynchronizeActions
    }

    public enum TransactionHints
    {
        None,
        Semantic,
        Visual
    }

    public enum TransactionItemCallbackReason
    {
        Undone,
        Redone,
        Undo,
        Redo
    }

    public enum BeginTransactionState
    {
        Begin,
        RecruitCurrent,
        Shortcut,
        Transact = Begin
    }

    public enum ListChangeType
    {
        Add,
        Remove
    }

    /// <summary>A tag that marks a transaction.</summary>
    public interface ITransactionTag
    {
        string TagName { get; }
    }

    public class BasicTag : ITransactionTag
    {
        public BasicTag(string tagName)
        {
            TagName = tagName;
        }

        public string TagName { get; }
    }

    /// <summary>Marks a transaction in which the user resizes a control.</summary>
    public class UserResizeTransactionTag : ITransactionTag
    {
        public Element ResizedItem { get; }

        public string TagName => nameof(UserResizeTransactionTag);
    }

    public static class ElementsAddedViaMergeScriptTag
    {
        public const string ElementsAddedViaMergeScriptTagName = "ElementsAddedViaMergeScript";
    }

    public class TransactionTagCollection : List<ITransactionTag>
    {
        public T GetFirstTag<T>() where T : class => this.OfType<T>().FirstOrDefault();

        public void AddTag(ITransactionTag tag) => Add(tag);
    }

    public interface ITagCollectionOwner
    {
        TransactionTagCollection Tags { get; }
    }

    /// <summary>A transaction: its name, purpose and tags.</summary>
    public class Transaction : ITagCollectionOwner
    {
        public Transaction(string name, TransactionPurpose purpose)
        {
            Name = name;
            Purpose = purpose;
        }

        public string Name { get; }

        public TransactionPurpose Purpose { get; }

        public TransactionTagCollection Tags { get; } = new TransactionTagCollection();

        public bool HasTag(string tagName) => Tags.Any(t => t.TagName == tagName);

        public void AddTag(ITransactionTag tag) => Tags.Add(tag);
    }

    /// <summary>A change to a model.</summary>
    public class TransactionItem
    {
        public TransactionItem(Element targetElement, string propertyName)
        {
            TargetElement = targetElement;
            PropertyName = propertyName;
        }

        public Element TargetElement { get; }

        public Element TargetModel => TargetElement;

        public string PropertyName { get; }

        public TransactionState State { get; set; }

        public object InitiatingRule { get; set; }

        public Transaction ParentTransaction { get; set; } = new Transaction(string.Empty, TransactionPurpose.NonUser);
    }

    /// <summary>A change of a property value.</summary>
    public class PropertyExpressionTransactionItem : TransactionItem
    {
        public PropertyExpressionTransactionItem(Element targetElement, PropertySymbol property, object oldValue, object newValue)
            : base(targetElement, property.Name)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public PropertySymbol Property { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    /// <summary>A change that replaced the value of a property.</summary>
    public class PropertyExpressionReplaceValueTransactionItem : PropertyExpressionTransactionItem
    {
        public PropertyExpressionReplaceValueTransactionItem(Element targetElement, PropertySymbol property, object oldValue, object newValue)
            : base(targetElement, property, oldValue, newValue)
        {
        }
    }

    /// <summary>The changes of one property in a transaction, from the first old value to the last new value.</summary>
    public class CollapsedPropertyExpressionTransactionItem : PropertyExpressionTransactionItem
    {
        public CollapsedPropertyExpressionTransactionItem(PropertyExpressionTransactionItem first, PropertyExpressionTransactionItem last)
            : base(first.TargetElement, first.Property, first.OldValue, last.NewValue)
        {
            InitiatingRule = last.InitiatingRule;
            ParentTransaction = last.ParentTransaction;
        }
    }

    public enum OwnerComponentChangeType
    {
        Add,
        Remove
    }

    /// <summary>A component added to or removed from its owner.</summary>
    public class OwnerComponentTransactionItem : TransactionItem
    {
        public OwnerComponentTransactionItem(Element owner, Element component, OwnerComponentChangeType changeType)
            : base(component, null)
        {
            ChangeType = changeType;
            OldOwner = changeType == OwnerComponentChangeType.Remove ? owner : null;
            NewOwner = changeType == OwnerComponentChangeType.Add ? owner : null;
        }

        public OwnerComponentChangeType ChangeType { get; }

        public Element OldOwner { get; }

        public Element NewOwner { get; }
    }

    public class TransactionItemCollection : List<TransactionItem>
    {
        public TransactionItemCollection(IEnumerable<TransactionItem> items) : base(items)
        {
        }
    }

    public interface IActiveTransaction : IDisposable
    {
        void Commit();

        void CommitAndDiscardUnsafely();

        /// <summary>Ends the transaction without committing it (the stand-in keeps the changes already made).</summary>
        void Cancel();
    }

    /// <summary>Groups changes to a model into transactions.</summary>
    public interface ITransactionManager
    {
        IActiveTransaction BeginTransaction(string name, TransactionPurpose purpose, params ITransactionTag[] tags);

        IActiveTransaction BeginTransaction(string name);

        /// <summary>Begins a transaction when none is open; otherwise gives null and the change joins the open one.</summary>
        IActiveTransaction BeginTransactionIfNecessary(string name, TransactionPurpose purpose);

        void TransactTopLevel(string name, TransactionPurpose purpose, Action action);

        void TransactTopLevelAndDiscard(string name, Action action);

        void TransactTopLevelAndDiscardMarkingDirty(string name, Action action);

        void TransactWhenPossibleAndRecommitIfNecessary(string name, TransactionPurpose purpose, Action action);

        void AttachNamedPostTransactionSideEffect(object owner, string name, Action sideEffect);

        void Record(TransactionItem item);

        BeginTransactionState ShouldBeginTransaction();

        object InteractiveTransactionOwner { get; }

        Transaction ActiveCompositeTransaction { get; }

        /// <summary>Whether the model counts as changed when no transaction says otherwise.</summary>
        bool DefaultDirtyState { get; set; }
    }

    /// <summary>
    /// The editor's transaction manager: changes apply at once; when the outermost transaction commits, the batch rules of the
    /// root run over its changes (first the intermediate pass, then the final one), then the side effects and idle work
    /// queued during it run.
    /// </summary>
    public class TransactionManager : ITransactionManager
    {
        private readonly Element _root;
        private readonly List<(object Owner, string Name, Action Action)> _sideEffects = new List<(object, string, Action)>();
        private List<TransactionItem> _items;
        private int _depth;
        private BatchRule _runningRule;

        public TransactionManager()
        {
        }

        public TransactionManager(Element root)
        {
            _root = root;
        }

        public Transaction ActiveCompositeTransaction { get; private set; }

        /// <summary>The tool whose interactive operation (such as a placement) the changes belong to, or null.</summary>
        public object InteractiveTransactionOwner { get; set; }

        public bool DefaultDirtyState { get; set; }

        public IActiveTransaction BeginTransaction(string name, TransactionPurpose purpose, params ITransactionTag[] tags)
        {
            if (_depth++ == 0)
            {
                _items = new List<TransactionItem>();
                ActiveCompositeTransaction = new Transaction(name, purpose);
            }
            ActiveCompositeTransaction.Tags.AddRange(tags);
            return new ActiveTransaction(this);
        }

        public IActiveTransaction BeginTransaction(string name) => BeginTransaction(name, TransactionPurpose.User);

        public IActiveTransaction BeginTransactionIfNecessary(string name, TransactionPurpose purpose) => _depth > 0 ? null : BeginTransaction(name, purpose);

        public void TransactTopLevel(string name, TransactionPurpose purpose, Action action)
        {
            using (var transaction = BeginTransaction(name, purpose))
            {
                action();
                transaction.Commit();
            }
        }

        /// <summary>
        /// Runs as an ordinary NonUser top-level transaction, so batch rules and side effects run
        /// as for any commit; this stub keeps no undo history and so has nothing to discard,
        /// whereas the platform leaves such a transaction out of its undo history.
        /// </summary>
        public void TransactTopLevelAndDiscard(string name, Action action) => TransactTopLevel(name, TransactionPurpose.NonUser, action);

        /// <summary>
        /// Does the same as the discarding variant and leaves DefaultDirtyState and any dirty flag
        /// untouched, although the platform marks the model as changed after such a transaction.
        /// </summary>
        public void TransactTopLevelAndDiscardMarkingDirty(string name, Action action) => TransactTopLevel(name, TransactionPurpose.NonUser, action);

        public void TransactWhenPossibleAndRecommitIfNecessary(string name, TransactionPurpose purpose, Action action) => TransactTopLevel(name, purpose, action);

        /// <summary>Runs the side effect when the open transaction ends (once a name), or at once when none is open.</summary>
        public void AttachNamedPostTransactionSideEffect(object owner, string name, Action sideEffect)
        {
            if (_depth == 0)
            {
                sideEffect();
                return;
            }
            _sideEffects.RemoveAll(e => ReferenceEquals(e.Owner, owner) && e.Name == name);
            _sideEffects.Add((owner, name, sideEffect));
        }

        /// <summary>Runs the work when no transaction is open.</summary>
        public System.Threading.Tasks.Task ExecuteWhenIdleAsync(Action work)
        {
            AttachNamedPostTransactionSideEffect(work, "idle", work);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>Tells a caller to join the open transaction, or to begin one.</summary>
        public BeginTransactionState ShouldBeginTransaction() => _depth > 0 ? BeginTransactionState.RecruitCurrent : BeginTransactionState.Begin;

        public void Record(TransactionItem item)
        {
            if (_items != null)
            {
                item.InitiatingRule = _runningRule;
                item.ParentTransaction = ActiveCompositeTransaction;
                _items.Add(item);
            }
        }

        private void End(bool commit)
        {
            if (--_depth > 0)
            {
                return;
            }
            var items = _items;
            var transaction = ActiveCompositeTransaction;
            _items = null;
            if (commit && items.Count > 0)
            {
                RunRules(items, transaction);
            }
            ActiveCompositeTransaction = null;
            var sideEffects = _sideEffects.ToList();
            _sideEffects.Clear();
            sideEffects.ForEach(e => e.Action());
        }

        private void RunRules(List<TransactionItem> items, Transaction transaction)
        {
            var host = _root?.Host;
            if (host == null)
            {
                return;
            }
            var rules = host.GetSharedExportedValues<BatchRuleFactory>()
                .Where(factory => factory.TargetType.IsInstanceOfType(_root))
                .Select(factory => factory.CreateRule())
                .ToList();
            var collection = new TransactionItemCollection(items);
            foreach (var rule in rules)
            {
                var levels = rule.InitializeForTransaction(new RuleContext(transaction));
                _items = items;
                _runningRule = rule;
                try
                {
                    if ((levels & ModelBatchRuleExecuteLevels.Intermediate) != 0)
                    {
                        rule.Run(collection, new RuleContext(transaction) { ShouldRunIntermediateRules = true });
                    }
                    if ((levels & ~ModelBatchRuleExecuteLevels.Intermediate) != 0)
                    {
                        rule.Run(collection, new RuleContext(transaction) { ShouldRunFinalRules = true });
                    }
                }
                finally
                {
                    _items = null;
                    _runningRule = null;
                }
            }
        }

        private sealed class ActiveTransaction : IActiveTransaction
        {
            private TransactionManager _manager;
            private bool _committed;

            public ActiveTransaction(TransactionManager manager)
            {
                _manager = manager;
            }

            public void Commit() => _committed = true;

            /// <summary>
            /// In this stub it only marks the transaction committed, exactly as Commit does, so
            /// batch rules still run when it is disposed, whereas the platform commits without
            /// keeping the transaction for undo.
            /// </summary>
            public void CommitAndDiscardUnsafely() => _committed = true;

            public void Cancel() => _committed = false;

            public void Dispose()
            {
                _manager?.End(_committed);
                _manager = null;
            }
        }
    }

    /// <summary>Enlists changes for undo and redo; the stand-in editor keeps no undo history, so nothing is kept.</summary>
    public class TransactionRecruiter
    {
        public void EnlistListItem<T>(Element owner, string name, Func<Element, IList<T>> list, ListChangeType changeType, T oldItem, T newItem, int index, TransactionHints hints)
        {
        }

        public void EnlistNonPersistedEditorChange<T>(string name, T oldValue, T newValue, Action<T, TransactionItemCallbackReason> callback, TransactionHints hints = TransactionHints.Semantic)
        {
        }

        public void EnlistPropertyItem(Element owner, string name, object oldValue, object newValue, object expression, TransactionHints hints)
        {
        }
    }

    // ---- Batch rules ----

    [Flags]
    public enum ModelBatchRuleExecuteLevels
    {
        None = 0,
        Intermediate = 1,
        Final = 2,
        PostExecuteOnTopLevelTargetElement = 4,
        PostExecuteOnInlineElement = 8,
        AfterSchemaChangeHandlers = 16,
        Inner = 32,
        Outer = 64
    }

    public interface IRuleInitializeContext
    {
        bool HasTag(Type tagType);
    }

    public interface IRuleExecuteContext
    {
        bool ShouldRunFinalRules { get; }

        bool ShouldRunIntermediateRules { get; }

        bool HasTag(Type tagType);
    }

    internal sealed class RuleContext : IRuleInitializeContext, IRuleExecuteContext
    {
        private readonly Transaction _transaction;

        public RuleContext(Transaction transaction)
        {
            _transaction = transaction;
        }

        public bool ShouldRunFinalRules { get; set; }

        public bool ShouldRunIntermediateRules { get; set; }

        public bool HasTag(Type tagType) => _transaction.Tags.Any(tagType.IsInstanceOfType);
    }

    /// <summary>A rule that the editor runs over the changes of a transaction.</summary>
    public abstract class BatchRule
    {
        public virtual ModelBatchRuleExecuteLevels InitializeForTransaction(IRuleInitializeContext context) => ModelBatchRuleExecuteLevels.Final;

        internal void Run(TransactionItemCollection transactions, IRuleExecuteContext context) => ExecuteCore(transactions, context);

        protected virtual void ExecuteCore(TransactionItemCollection transactions, IRuleExecuteContext context)
        {
            foreach (var item in transactions)
            {
                Execute(item, context);
            }
        }

        protected virtual void Execute(TransactionItem item, IRuleExecuteContext context)
        {
        }

        /// <summary>Tells that a container became smaller than a child; the editor shows it, here it is noted.</summary>
        protected void CheckForResizeTooSmall(IRuleExecuteContext context, SMRect containerBounds, bool width, bool height, IViewElement child)
        {
        }
    }

    public class ModelBatchRule : BatchRule
    {
    }

    public class CoreBatchRule : ModelBatchRule
    {
    }

    public class VerticalGrowNodeBoundsRule : ModelBatchRule
    {
    }

    public class UIModelContextBatchRule : ModelBatchRule
    {
    }

    public abstract class BatchRuleFactory
    {
        public abstract Type TargetType { get; }

        public abstract BatchRule CreateRule();
    }

    /// <summary>Creates a new rule of its type for each transaction.</summary>
    public class BatchRuleFactory<T> : BatchRuleFactory where T : BatchRule, new()
    {
        public override Type TargetType => GetType().GetCustomAttributes(typeof(ExportBatchRuleFactoryAttribute), true).Cast<ExportBatchRuleFactoryAttribute>().First().TargetType;

        public override BatchRule CreateRule() => new T();
    }

    /// <summary>Exports a batch-rule factory for models of a type.</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportBatchRuleFactoryAttribute : ExportAttribute
    {
        public ExportBatchRuleFactoryAttribute(Type targetType) : base(typeof(BatchRuleFactory))
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
    }
}

namespace NationalInstruments.SourceModel.Persistence
{
    public static class NamespaceSchema
    {
        public static readonly Version VersionZero = new Version(0, 0);
    }
}

namespace NationalInstruments.SourceModel.Envoys
{
    /// <summary>A service that the editor attaches to a document's envoy; it hears when the document's model loads and closes.</summary>
    public class EnvoyService
    {
        public Envoy AssociatedEnvoy { get; private set; }

        public ICompositionHost Host => AssociatedEnvoy?.Host;

        public void Attach(Envoy envoy) => AssociatedEnvoy = envoy;

        protected virtual void OnModelLoaded(Envoy associatedEnvoy)
        {
        }

        protected virtual void OnModelClosing(Envoy associatedEnvoy)
        {
        }

        protected virtual void OnModelClosed(Envoy associatedEnvoy)
        {
        }

        internal void ModelLoaded() => OnModelLoaded(AssociatedEnvoy);

        internal void ModelClosing() => OnModelClosing(AssociatedEnvoy);

        internal void ModelClosed() => OnModelClosed(AssociatedEnvoy);
    }

    /// <summary>Stands for a document of a project, and serves the envoy services attached to it.</summary>
    public class Envoy
    {
        private Definition _definition;

        public Envoy(ICompositionHost host = null)
        {
            Host = host;
        }

        public ICompositionHost Host { get; }

        public IList<object> Services { get; } = new List<object>();

        public IEnumerable<T> QueryService<T>() => Services.OfType<T>();

        public Definition ReferenceDefinition => _definition;

        /// <summary>Attaches the envoy services that the host composes, each a new instance.</summary>
        public void AttachServices()
        {
            foreach (var service in Host.GetSharedExportedValues<EnvoyService>())
            {
                service.Attach(this);
                Services.Add(service);
            }
        }

        public bool IsReferencedFileLoaded() => _definition != null;

        /// <summary>Sets the loaded model and tells the services.</summary>
        public void Load(Definition definition)
        {
            _definition = definition;
            definition.ReferencingEnvoy = this;
            definition.NotifyAttachment(true);
            definition.OnSourceFileLoaded();
            foreach (var service in Services.OfType<EnvoyService>().ToList())
            {
                try
                {
                    service.ModelLoaded();
                }
                catch (Exception e) when ((e is TypeLoadException || e is System.IO.FileNotFoundException) && (e.Message.Contains("WindowsBase") || e.Message.Contains("Presentation")))
                {
                    // WPF does not run here (Mono): a service that needs it is closed and detached, as a failed service is.
                    Console.Error.WriteLine($"{service.GetType().Name} needs WPF, which does not run here; it is detached: {e.Message}");
                    service.ModelClosing();
                    Services.Remove(service);
                }
            }
        }

        /// <summary>Closes the model and tells the services.</summary>
        public void Close()
        {
            Services.OfType<EnvoyService>().ToList().ForEach(s => s.ModelClosing());
            _definition?.NotifyAttachment(false);
            _definition = null;
            Services.OfType<EnvoyService>().ToList().ForEach(s => s.ModelClosed());
        }

        /// <summary>
        /// Loads nothing and gives a disposable whose Dispose does nothing, unlike the platform,
        /// which loads the referenced file; in this stub a model is set only through Load.
        /// </summary>
        public System.Threading.Tasks.Task<IDisposable> LoadAsync() => System.Threading.Tasks.Task.FromResult<IDisposable>(new DisposeAction(null));

        /// <summary>
        /// Writes nothing and completes at once, whereas the platform saves the document's file.
        /// </summary>
        public System.Threading.Tasks.Task SaveAsync() => System.Threading.Tasks.Task.CompletedTask;

        /// <summary>Whether the document's file was deleted from the project.</summary>
        public bool IsDeleted { get; set; }

        /// <summary>Whether the document may be changed.</summary>
        public bool CanModify { get; set; } = true;

        /// <summary>The transaction manager of the loaded model.</summary>
        public ITransactionManager TransactionManager => _definition?.TransactionManager;
    }
}
