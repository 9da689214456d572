// Stand-in for the host platform's command framework: commands, command parameters, selection helpers, property-grid data models and the configuration-pane content they are shown in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using NationalInstruments.Composition;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Core
{
    /// <summary>A command of the editor: a WPF command with an id, a label and a weight that orders it.</summary>
    public interface ICommandEx : ICommand
    {
        string UniqueId { get; }

        string LabelTitle { get; }

        double Weight { get; }
    }

    /// <summary>Hands out the services something holds.</summary>
    public interface IQueryService
    {
        IEnumerable<T> QueryService<T>() where T : class;
    }

    /// <summary>What a command's handlers get: the instance parameter, the state the UI shows, and services.</summary>
    public interface ICommandParameter : IQueryService
    {
        object Parameter { get; set; }

        bool Visible { get; set; }

        object AssociatedVisual { get; set; }

        void SetService<T>(T service) where T : class;
    }

    /// <summary>A command parameter that carries text.</summary>
    public interface ITextCommandParameter : ICommandParameter
    {
        string Text { get; set; }
    }

    /// <summary>The base of the command parameters: keeps the instance parameter, the visibility and the services set on it.</summary>
    public class BaseCommandParameter : ICommandParameter
    {
        private readonly List<object> _services = new List<object>();

        public object Parameter { get; set; }

        public bool Visible { get; set; } = true;

        public object AssociatedVisual { get; set; }

        public IEnumerable<T> QueryService<T>() where T : class => _services.OfType<T>().Concat(new[] { this as T }.Where(s => s != null)).ToList();

        public void SetService<T>(T service) where T : class
        {
            _services.RemoveAll(s => s is T);
            _services.Add(service);
        }

        /// <summary>Tells a command source that its command changed; the stand-in keeps no command state to update.</summary>
        public static void HandleCommandChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>Tells a command source that its parameter changed; the stand-in keeps no command state to update.</summary>
        public static void HandleCommandParameterChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>A parameter that carries text.</summary>
    public class TextCommandParameter : BaseCommandParameter, ITextCommandParameter
    {
        public string Text { get; set; }
    }

    /// <summary>Something that runs a command: a visual with a command and a parameter.</summary>
    public interface ICommandSourceEx
    {
        ICommand Command { get; }

        object CommandParameter { get; }
    }

    /// <summary>Makes the visual a command is shown with.</summary>
    public interface ICommandVisualFactory
    {
    }

    /// <summary>Where a visual factory makes its visual.</summary>
    public interface ICommandVisualFactoryContext
    {
    }

    /// <summary>What a visual factory gets when it attaches a command to its visual.</summary>
    public interface ICommandAttachContext
    {
    }

    /// <summary>The base of visual factories: makes a visual and attaches the command to it.</summary>
    public abstract class VisualFactory : ICommandVisualFactory
    {
        public bool CreateLabel { get; set; } = true;

        public object Margin { get; set; }

        protected abstract PlatformVisual CreateVisual();

        public virtual bool CanReuse(ICommandVisualFactory other) => ReferenceEquals(this, other);

        public virtual void Attach(ICommandEx command, PlatformVisual visual, ICommandAttachContext context)
        {
        }

        public virtual void Detach(PlatformVisual visual)
        {
        }

        /// <summary>The command source of a visual this factory made: the visual itself, when it is one.</summary>
        public ICommandSourceEx GetCommandSourceForVisual(PlatformVisual visual) => visual?.Visual as ICommandSourceEx;
    }

    /// <summary>An image of the platform, the stand-in for an image that is not there.</summary>
    public sealed class PlatformImage
    {
        private PlatformImage()
        {
        }

        public PlatformImage(ImageSource image)
        {
        }

        public static PlatformImage NullImage { get; } = new PlatformImage();
    }

    public static class ResourceHelpers
    {
        /// <summary>Loads an image that the assembly of the type holds; the stand-in has no images, so there is none.</summary>
        public static ImageSource LoadImage(Type owner, string path) => null;

        /// <summary>Loads the image at a pack URI; the stand-in has no images, so there is none.</summary>
        public static ImageSource LoadImage(Uri uri) => null;
    }

    public enum PlatformModifierKeys
    {
        None = 0,
        Control = 2
    }

    /// <summary>A key combination that runs a command.</summary>
    public sealed class ShellKeyGesture
    {
        public ShellKeyGesture(Key key, PlatformModifierKeys modifiers)
        {
            Modifiers = modifiers;
        }

        public PlatformModifierKeys Modifiers { get; }
    }

    /// <summary>How a binding flows; the numbers are those of WPF's binding modes.</summary>
    public enum PlatformBindingMode
    {
        TwoWay = 0
    }

    /// <summary>A binding of the platform around a WPF binding.</summary>
    public sealed class PlatformBinding
    {
        private readonly object _binding;

        private PlatformBinding(object binding)
        {
            _binding = binding;
        }

        public Binding Binding => (Binding)_binding;

        public PlatformBindingMode Mode
        {
            get => (PlatformBindingMode)(int)Binding.Mode;
            set => Binding.Mode = (BindingMode)(int)value;
        }

        public IValueConverter Converter
        {
            get => Binding.Converter;
            set => Binding.Converter = value;
        }

        public object Source
        {
            get => Binding.Source;
            set => Binding.Source = value;
        }

        public static PlatformBinding CreateBinding(string path) => new PlatformBinding(new Binding(path));
    }

    /// <summary>A command that runs a handler with the WPF parameter.</summary>
    public class RelayCommandEx : ICommandEx
    {
        private readonly Action<object> _execute;

        public RelayCommandEx(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public string UniqueId { get; set; }

        public string LabelTitle { get; set; }

        public double Weight { get; set; }

        /// <summary>A handler that does nothing, for commands that only head a menu.</summary>
        public static void HandleNoOp(object parameter)
        {
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute?.Invoke(parameter);
    }

    /// <summary>A command with an instance parameter (and a weight of its own) that the editor shows in place of the command.</summary>
    public class ShellCommandInstance : ICommandEx
    {
        private double? _weight;
        private string _labelTitle;

        public ShellCommandInstance(ICommandEx command)
        {
            Command = command;
        }

        public ShellCommandInstance(ICommandEx command, object parameter)
        {
            Command = command;
            Parameter = parameter;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public ICommandEx Command { get; }

        /// <summary>Gets or sets the instance parameter: a value handed to the handlers in <see cref="ICommandParameter.Parameter"/>, or the command parameter itself.</summary>
        public object Parameter { get; set; }

        public string UniqueId => Command.UniqueId;

        /// <summary>Gets or sets the menu command under which the instance shows.</summary>
        public ICommandEx PopupMenuParent { get; set; }

        public string LabelTitle
        {
            get => _labelTitle ?? Command.LabelTitle;
            set => _labelTitle = value;
        }

        public double Weight
        {
            get => _weight ?? Command.Weight;
            set => _weight = value;
        }

        /// <summary>Gets the parameter the handlers get: the instance's own parameter object, or the given one carrying the instance parameter.</summary>
        public ICommandParameter PrepareParameter(ICommandParameter parameter)
        {
            if (Parameter is ICommandParameter own)
            {
                return own;
            }
            if (Parameter != null && parameter != null)
            {
                parameter.Parameter = Parameter;
            }
            return Command is ShellCommandInstance inner ? inner.PrepareParameter(parameter) : parameter;
        }

        /// <summary>Asks the command whether it can run on the selection, as the editor does before it shows it.</summary>
        public bool CanExecute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var prepared = PrepareParameter(parameter);
            switch (Command)
            {
                case ShellCommandInstance instance:
                    return instance.CanExecute(prepared, selection, host, site);
                case ShellSelectionCommand selectionCommand:
                    return selectionCommand.CanExecute(prepared, selection, host, site);
                case ShellRelayCommand relayCommand:
                    return relayCommand.CanExecute(prepared, host, site);
                default:
                    return Command.CanExecute(prepared);
            }
        }

        /// <summary>Runs the command on the selection, as the editor does when the user uses it.</summary>
        public void Execute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var prepared = PrepareParameter(parameter);
            switch (Command)
            {
                case ShellCommandInstance instance:
                    instance.Execute(prepared, selection, host, site);
                    break;
                case ShellSelectionCommand selectionCommand:
                    selectionCommand.Execute(prepared, selection, host, site);
                    break;
                case ShellRelayCommand relayCommand:
                    relayCommand.Execute(prepared, host, site);
                    break;
                default:
                    Command.Execute(prepared);
                    break;
            }
        }

        public bool CanExecute(object parameter) => Command.CanExecute(parameter is ICommandParameter p ? PrepareParameter(p) : parameter);

        public void Execute(object parameter) => Command.Execute(parameter is ICommandParameter p ? PrepareParameter(p) : parameter);
    }

    /// <summary>Helpers on commands: instances with a parameter, a weight or a label of their own.</summary>
    public static class CommandHelpers
    {
        /// <summary>The separator between groups of menu items.</summary>
        public static ICommandEx SeparatorItem { get; } = new RelayCommandEx(RelayCommandEx.HandleNoOp) { UniqueId = "NI.CommandHelpers:SeparatorItem" };

        public static ShellCommandInstance SetParameter(this ICommandEx command, object parameter) => new ShellCommandInstance(command, parameter);

        public static ShellCommandInstance SetWeight(this ICommandEx command, double weight) => new ShellCommandInstance(command) { Weight = weight };

        public static ShellCommandInstance SetLabelTitle(this ICommandEx command, string labelTitle) => new ShellCommandInstance(command) { LabelTitle = labelTitle };

        /// <summary>Tells whether the command of a command source can run with the source's parameter.</summary>
        public static bool CanExecuteCommandSource(ICommandSourceEx source) => source.Command?.CanExecute(source.CommandParameter) ?? false;

        /// <summary>Tells whether two commands are the same command, instances by the command they stand for.</summary>
        public static bool AreEqual(ICommandEx command, ICommandEx other) =>
            ReferenceEquals(command, other) || (command?.UniqueId != null && command.UniqueId == other?.UniqueId);

        /// <summary>Binds the shortcut of the command in the input bindings (the stand-in binds no shortcuts).</summary>
        public static void Add(System.Windows.Input.InputBindingCollection bindings, ICommandEx command)
        {
        }
    }
}

namespace NationalInstruments.Shell
{
    using NationalInstruments.Core;

    /// <summary>The base of the editor's commands: id, labels, images, weight and where the command shows.</summary>
    public abstract class ShellCommand : ICommandEx
    {
        private object _largeImageSource;
        private object _smallImageSource;

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public string UniqueId { get; set; }

        public string LabelTitle { get; set; }

        public double Weight { get; set; }

        /// <summary>Gets or sets the kind of UI the command shows as, e.g. "checkBox", "textBox" or "choice".</summary>
        public string UIType { get; set; }

        public ICommandEx PopupMenuParent { get; set; }

        public ShellKeyGesture Shortcut { get; set; }

        public ImageSource LargeImageSource
        {
            get => (ImageSource)_largeImageSource;
            set => _largeImageSource = value;
        }

        public ImageSource SmallImageSource
        {
            get => (ImageSource)_smallImageSource;
            set => _smallImageSource = value;
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }

    /// <summary>A command that acts on the selected view models.</summary>
    public interface ISelectionCommand : ICommandEx
    {
    }

    /// <summary>A command that acts on the view models the user selected.</summary>
    public class ShellSelectionCommand : ShellCommand, ISelectionCommand
    {
        /// <summary>Gets or sets whether the command also runs when nothing is selected (then on the document).</summary>
        public bool SupportsEmptySelection { get; set; }

        public virtual bool CanExecute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site) => true;

        public virtual void Execute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
        }

        /// <summary>Attaches the command to the visual the editor shows it with.</summary>
        public virtual void AttachToVisual(PlatformVisual visual, ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
        }

        /// <summary>Makes the command source run this command.</summary>
        protected void AttachToVisual(ICommandSourceEx source)
        {
        }

        public override bool CanExecute(object parameter) => CanExecute(parameter as ICommandParameter, Enumerable.Empty<IViewModel>(), null, null);

        public override void Execute(object parameter) => Execute(parameter as ICommandParameter, Enumerable.Empty<IViewModel>(), null, null);
    }

    /// <summary>A selection command that runs the handlers it is given.</summary>
    public class ShellSelectionRelayCommand : ShellSelectionCommand
    {
        private readonly ExecuteHandler _execute;
        private readonly CanExecuteHandler _canExecute;

        public delegate void ExecuteHandler(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site);

        public delegate bool CanExecuteHandler(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site);

        public ShellSelectionRelayCommand()
        {
        }

        public ShellSelectionRelayCommand(ExecuteHandler execute)
        {
            _execute = execute;
        }

        public ShellSelectionRelayCommand(ExecuteHandler execute, CanExecuteHandler canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site) =>
            _canExecute?.Invoke(parameter, selection, host, site) ?? true;

        public override void Execute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site) =>
            _execute?.Invoke(parameter, selection, host, site);
    }

    /// <summary>A command that acts on the document, not on a selection, through the handlers it is given.</summary>
    public class ShellRelayCommand : ShellCommand
    {
        private readonly ExecuteHandler _execute;
        private readonly CanExecuteHandler _canExecute;

        public delegate void ExecuteHandler(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site);

        public delegate bool CanExecuteHandler(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site);

        public ShellRelayCommand()
        {
        }

        public ShellRelayCommand(ExecuteHandler execute, CanExecuteHandler canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site) => _canExecute?.Invoke(parameter, host, site) ?? true;

        public void Execute(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site) => _execute?.Invoke(parameter, host, site);

        public override bool CanExecute(object parameter) => CanExecute(AsCommandParameter(parameter), null, null);

        public override void Execute(object parameter) => Execute(AsCommandParameter(parameter), null, null);

        private static ICommandParameter AsCommandParameter(object parameter) => parameter as ICommandParameter ?? new BaseCommandParameter { Parameter = parameter };
    }

    /// <summary>The kinds of UI a command shows as.</summary>
    public static class ShellCommandUITypes
    {
        public const string Button = "button";

        public const string CheckBox = "checkBox";

        public const string TextBox = "textBox";
    }

    /// <summary>A parameter that carries a value, with the label and image the UI shows.</summary>
    public class ValueCommandParameter : BaseCommandParameter
    {
        private object _smallImageSource;

        public object Value { get; set; }

        public string LabelTitle { get; set; }

        public ImageSource SmallImageSource
        {
            get => (ImageSource)_smallImageSource;
            set => _smallImageSource = value;
        }
    }

    /// <summary>A parameter with a check state (null when mixed).</summary>
    public interface ICheckableCommandParameter : ICommandParameter
    {
        bool? IsChecked { get; set; }
    }

    public class CheckableCommandParameter : BaseCommandParameter, ICheckableCommandParameter
    {
        public bool? IsChecked { get; set; }
    }

    /// <summary>One entry of a choice: its value, image and label.</summary>
    public class ChoiceCommandParameterChoice
    {
        public ChoiceCommandParameterChoice(object value, PlatformImage image, string label)
        {
            Value = value;
            Image = image;
            Label = label;
        }

        public object Value { get; }

        public PlatformImage Image { get; }

        public string Label { get; }
    }

    /// <summary>A parameter with choices and the one chosen.</summary>
    public interface IChoiceCommandParameter : ICommandParameter
    {
        IEnumerable<ChoiceCommandParameterChoice> Choices { get; set; }

        object Chosen { get; set; }
    }

    public class ChoiceCommandParameter : BaseCommandParameter, IChoiceCommandParameter
    {
        public IEnumerable<ChoiceCommandParameterChoice> Choices { get; set; }

        public object Chosen { get; set; }
    }

    /// <summary>Is told when the selection a command acts on is attached, changes or is detached.</summary>
    public interface ISelectionChangedObserver
    {
        void Attach(IEnumerable<IViewModel> selectedItems, ICompositionHost host, DocumentEditSite site);

        void SelectionChanged(IEnumerable<IViewModel> selectedItems, ICompositionHost host, DocumentEditSite site);

        void Detach();
    }

    /// <summary>Keeps the selection a command acts on; while it tracks the selection, it follows its changes.</summary>
    public class SelectionCommandParameter : ISelectionChangedObserver
    {
        public bool TrackSelection { get; set; } = true;

        public IEnumerable<IViewModel> SelectedItems { get; private set; } = Enumerable.Empty<IViewModel>();

        public void Attach(IEnumerable<IViewModel> selectedItems, ICompositionHost host, DocumentEditSite site) => SelectedItems = selectedItems.ToList();

        public void SelectionChanged(IEnumerable<IViewModel> selectedItems, ICompositionHost host, DocumentEditSite site)
        {
            if (TrackSelection)
            {
                SelectedItems = selectedItems.ToList();
            }
        }

        public void Detach() => SelectedItems = Enumerable.Empty<IViewModel>();
    }

    /// <summary>Helpers that commands use on the selection: its models, their common value, and changes in one transaction.</summary>
    public static class ShellCommandHelpers
    {
        /// <summary>Gets the models of the selected view models that are of the type.</summary>
        public static ICollection<T> GetSelectedModels<T>(this IEnumerable<IViewModel> selection) where T : class =>
            selection.Select(viewModel => viewModel.Model).OfType<T>().ToList();

        /// <summary>Gets the value the selected models of the type share; null when none is selected or they differ.</summary>
        public static TValue? GetSelectedValue<TModel, TValue>(this IEnumerable<IViewModel> selection, Func<TModel, TValue> getValue)
            where TModel : class
            where TValue : struct
        {
            var values = selection.GetSelectedModels<TModel>().Select(getValue).Distinct().Take(2).ToList();
            return values.Count == 1 ? values[0] : (TValue?)null;
        }

        /// <summary>Changes the elements in one transaction of the first element's transaction manager.</summary>
        public static void TransactOnElements<T>(this IEnumerable<T> elements, string transactionName, Action<T> action) where T : Element
        {
            var list = elements.ToList();
            if (list.Count == 0)
            {
                return;
            }
            using (var transaction = list[0].TransactionManager.BeginTransaction(transactionName, TransactionPurpose.User))
            {
                list.ForEach(action);
                transaction.Commit();
            }
        }
    }

    /// <summary>How the command content is refreshed.</summary>
    public enum RefreshCommandOption
    {
        None,
        DeleteCommandInstanceCache
    }

    /// <summary>
    /// The model behind a property editor: the value of one property over the selected elements. Reading gives the value
    /// they share (null when they differ); writing sets it on all of them, in one transaction, if they accept it.
    /// </summary>
    public abstract class PropertySymbolDataModel
    {
        protected PropertySymbolDataModel(IEnumerable<Element> models, PropertySymbol property)
        {
            Models = models.ToList();
            Identifier = property;
        }

        public IEnumerable<Element> Models { get; }

        public PropertySymbol Identifier { get; }

        public object Value
        {
            get
            {
                var values = Models.Select(model => model.GetPropertyValue(Identifier)).Distinct().Take(2).ToList();
                return values.Count == 1 ? values[0] : null;
            }

            set
            {
                if (!Models.Any() || !CanSetValueOnElements(value))
                {
                    return;
                }
                using (var transaction = Models.First().TransactionManager.BeginTransaction("Set " + Identifier.Name, TransactionPurpose.User))
                {
                    foreach (var model in Models)
                    {
                        model.SetPropertyValue(Identifier, value);
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>Tells whether the value may be set on the elements.</summary>
        protected virtual bool CanSetValueOnElements(object value) => true;
    }

    /// <summary>Makes the data model of a property editor over the selected elements.</summary>
    public abstract class PropertySymbolDataModelCreator
    {
        /// <summary>Makes the data model, or none when there are no elements.</summary>
        public PropertySymbolDataModel AttemptToCreate(IEnumerable<Element> models, PropertySymbol property, Type propertyType, bool startTransaction)
        {
            var list = models?.ToList() ?? new List<Element>();
            return list.Count == 0 ? null : ConstructDataModel(list, property, propertyType, startTransaction);
        }

        protected abstract PropertySymbolDataModel ConstructDataModel(IEnumerable<Element> models, PropertySymbol property, Type propertyType, bool startTransaction);
    }

    /// <summary>The data model of a property of UI models.</summary>
    public class UIModelPropertySymbolDataModel : PropertySymbolDataModel
    {
        private static readonly PropertySymbolDataModelCreator _creator = new Creator((models, property) => new UIModelPropertySymbolDataModel(models, property));

        public UIModelPropertySymbolDataModel(IEnumerable<Element> models, PropertySymbol property) : base(models, property)
        {
        }

        public static PropertySymbolDataModelCreator GetCreator() => _creator;

        /// <summary>A creator that makes its data models with a function.</summary>
        protected sealed class Creator : PropertySymbolDataModelCreator
        {
            private readonly Func<IEnumerable<Element>, PropertySymbol, PropertySymbolDataModel> _create;

            public Creator(Func<IEnumerable<Element>, PropertySymbol, PropertySymbolDataModel> create)
            {
                _create = create;
            }

            protected override PropertySymbolDataModel ConstructDataModel(IEnumerable<Element> models, PropertySymbol property, Type propertyType, bool startTransaction) => _create(models, property);
        }
    }

    /// <summary>The data model of a numeric property that lies in an interval.</summary>
    public class IntervalPropertySymbolDataModel : UIModelPropertySymbolDataModel
    {
        private static readonly PropertySymbolDataModelCreator _creator = new Creator((models, property) => new IntervalPropertySymbolDataModel(models, property));

        public IntervalPropertySymbolDataModel(IEnumerable<Element> models, PropertySymbol property) : base(models, property)
        {
        }

        public static new PropertySymbolDataModelCreator GetCreator() => _creator;
    }

    /// <summary>
    /// A command that edits one property of the selected elements through a data model; the editor binds the command's
    /// visual to that data model. Running it with a <see cref="ValueCommandParameter"/> sets the value.
    /// </summary>
    public class PropertySymbolCommand : ShellSelectionCommand
    {
        private object _converter;

        public PropertySymbolCommand(PropertySymbol targetProperty)
            : this(targetProperty, UIModelPropertySymbolDataModel.GetCreator())
        {
        }

        public PropertySymbolCommand(PropertySymbol targetProperty, IValueConverter converter)
            : this(targetProperty, UIModelPropertySymbolDataModel.GetCreator(), converter)
        {
        }

        public PropertySymbolCommand(PropertySymbol targetProperty, PropertySymbolDataModelCreator propertySymbolDataModelCreator)
        {
            TargetProperty = targetProperty;
            PropertySymbolDataModelCreator = propertySymbolDataModelCreator;
        }

        public PropertySymbolCommand(PropertySymbol targetProperty, PropertySymbolDataModelCreator propertySymbolDataModelCreator, IValueConverter converter)
            : this(targetProperty, propertySymbolDataModelCreator)
        {
            _converter = converter;
        }

        public PropertySymbol TargetProperty { get; }

        public PropertySymbolDataModelCreator PropertySymbolDataModelCreator { get; }

        public bool StartTransaction { get; set; } = true;

        public IValueConverter Converter
        {
            get => (IValueConverter)_converter;
            set => _converter = value;
        }

        /// <summary>Gets the part of the visual that is bound to the data model, or null for the visual itself.</summary>
        protected PlatformVisual GetBindingTarget(PlatformVisual visual) => null;

        /// <summary>Makes the data model over the selected elements.</summary>
        public PropertySymbolDataModel CreateDataModel(IEnumerable<IViewModel> selection) =>
            PropertySymbolDataModelCreator.AttemptToCreate(selection.Select(viewModel => viewModel.Model).Where(model => model != null).ToList(), TargetProperty, null, StartTransaction);

        public override bool CanExecute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            if (parameter is ValueCommandParameter valueParameter)
            {
                valueParameter.Value = CreateDataModel(selection)?.Value;
            }
            return SupportsEmptySelection || selection.Any();
        }

        public override void Execute(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var dataModel = CreateDataModel(selection);
            if (dataModel != null && parameter is ValueCommandParameter valueParameter)
            {
                dataModel.Value = valueParameter.Value;
            }
        }
    }

    /// <summary>Converts between the platform's brushes and WPF brushes.</summary>
    public class BrushToSMBrushConverter : IValueConverter
    {
        public bool ConvertToSMBrush { get; set; } = true;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value;
    }

    /// <summary>A value and the result it converts to.</summary>
    public class MatchPair
    {
        public object Value { get; set; }

        public object Result { get; set; }
    }

    /// <summary>Converts a value to the result of the pair it matches, or to the default result; and back.</summary>
    public class MatchedValueConverter : IValueConverter
    {
        public object DefaultValue { get; set; }

        public object DefaultResult { get; set; }

        public IList<MatchPair> Matches { get; } = new List<MatchPair>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            Matches.FirstOrDefault(pair => Equals(pair.Value, value)) is MatchPair match ? match.Result : DefaultResult;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            Matches.FirstOrDefault(pair => Equals(pair.Result, value)) is MatchPair match ? match.Value : DefaultValue;
    }
}

namespace NationalInstruments.Design
{
    using NationalInstruments.Core;
    using NationalInstruments.Shell;

    /// <summary>Where a view model puts its command content: commands and groups, in the panes the editor shows.</summary>
    public interface ICommandPresentationContext
    {
        /// <summary>The view models the content is made for.</summary>
        IEnumerable<IViewModel> Selection { get; }

        void Add(ICommandEx command);

        void Add(ICommandEx command, ICommandVisualFactory visualFactory);

        IDisposable AddGroup(ICommandEx command);

        IDisposable AddGroup(ICommandEx command, ICommandVisualFactory visualFactory);

        void Remove(ICommandEx command);

        void Remove(string uniqueId);

        IDisposable AddConfigurationPaneContent();

        IDisposable AddConfigurationPaneHeaderContent();

        IDisposable AddDocumentToolBarContent();

        /// <summary>Adds the header of the configuration pane: an icon, a title and a subtitle.</summary>
        void AddConfigurationHeaderContent(ICommandEx iconCommand, ICommandEx titleCommand, ICommandEx subtitleCommand = null);
    }

    /// <summary>Makes command content for a selection, e.g. for the mixed selections of an editing context.</summary>
    public interface IProvideCommandContent
    {
        string EditingContext { get; }

        void CreateCommandContent(ICommandPresentationContext context);
    }

    /// <summary>The group commands of the configuration pane.</summary>
    public static class ConfigurationPaneCommands
    {
        public static readonly ICommandEx FormatGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:FormatGroup", LabelTitle = "Format" };

        public static readonly ICommandEx VisualStyleGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:VisualStyleGroup", LabelTitle = "Visual Style" };

        public static readonly ICommandEx LayoutGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:LayoutGroup", LabelTitle = "Layout" };

        public static readonly ICommandEx BehaviorGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:BehaviorGroup", LabelTitle = "Behavior" };

        public static readonly ICommandEx DataItemsGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:DataItemsGroup", LabelTitle = "Data Items" };

        public static readonly ICommandEx RepresentationGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:RepresentationGroup", LabelTitle = "Representation" };

        public static readonly ICommandEx ScaleGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:ScaleGroup", LabelTitle = "Scale" };

        public static readonly ICommandEx ItemsGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:ItemsGroup", LabelTitle = "Items" };

        public static readonly ICommandEx DimensionsAndSizeGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:DimensionsAndSizeGroup", LabelTitle = "Dimensions and Size" };

        public static readonly ICommandEx AdaptToSourceGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:AdaptToSourceGroup", LabelTitle = "Adapt to Source" };

        /// <summary>Makes a group command without a heading of its own.</summary>
        public static ICommandEx CreateGenericGroupCommand() => new ShellSelectionRelayCommand { UniqueId = "NI.ConfigurationPaneCommands:GenericGroup" };
    }

    /// <summary>Shows a group as a combo box.</summary>
    public class ComboBoxLayoutFactory : ICommandVisualFactory
    {
        public static ComboBoxLayoutFactory ForConfigurationPane { get; } = new ComboBoxLayoutFactory();
    }

    /// <summary>Shows a command as an item of a combo box.</summary>
    public class ComboBoxItemFactory : ICommandVisualFactory
    {
        public static ComboBoxItemFactory ForConfigurationPane { get; } = new ComboBoxItemFactory();
    }

    /// <summary>Shows a choice command as a combo box of its choices.</summary>
    public class ChoiceComboBoxFactory : ICommandVisualFactory
    {
        public static ChoiceComboBoxFactory ForConfigurationPane { get; } = new ChoiceComboBoxFactory();

        public bool CreateLabel { get; set; } = true;
    }

    /// <summary>Shows a command as a numeric text box of a type, with a range, an increment and a unit.</summary>
    public class NumericTextBoxFactory : ICommandVisualFactory
    {
        public NumericTextBoxFactory(NIType dataType, Controls.Primitives.IRange range = null, double increment = 1.0, bool showUnitAnnotations = false, string unitAnnotations = null)
        {
            DataType = dataType;
            Range = range;
            Increment = increment;
            ShowUnitAnnotations = showUnitAnnotations;
            UnitAnnotations = unitAnnotations;
        }

        public NIType DataType { get; }

        public Controls.Primitives.IRange Range { get; }

        public double Increment { get; }

        public bool ShowUnitAnnotations { get; set; }

        public string UnitAnnotations { get; set; }
    }

    /// <summary>Shows a command as a colour box.</summary>
    public class ColorBoxFactory : ICommandVisualFactory
    {
        public bool ColorOnly { get; set; }
    }

    /// <summary>Lays out a group in columns.</summary>
    public class NColumnLayoutFactory : ICommandVisualFactory
    {
        public double ColumnSpacing { get; set; }

        public IEnumerable<System.Windows.Controls.ColumnDefinition> ColumnDefinitions { get; set; }
    }

    /// <summary>Shows a static text.</summary>
    public class StaticTextFactory : ICommandVisualFactory
    {
        private int _textVerticalAlignment;
        private int _textWrapping;

        public string Text { get; set; }

        public bool CreateLabel { get; set; } = true;

        public object Margin { get; set; }

        public VerticalAlignment TextVerticalAlignment
        {
            get => (VerticalAlignment)_textVerticalAlignment;
            set => _textVerticalAlignment = (int)value;
        }

        public TextWrapping TextWrapping
        {
            get => (TextWrapping)_textWrapping;
            set => _textWrapping = (int)value;
        }
    }

    /// <summary>A command for setting a numeric property, shown with an editor of the property's type.</summary>
    public class TypedNumericPropertySymbolCommand : PropertySymbolCommand
    {
        public TypedNumericPropertySymbolCommand(PropertySymbol targetProperty, PropertySymbolDataModelCreator propertySymbolDataModelCreator)
            : base(targetProperty, propertySymbolDataModelCreator)
        {
        }
    }
}

namespace NationalInstruments.CBSCommon.Controls.Factories
{
    using NationalInstruments.Core;

    /// <summary>Shows a command as a numeric text box with an error visual.</summary>
    public class ErrorNumericTextBoxFactory : ICommandVisualFactory
    {
        private int _labelOrientation;

        public ErrorNumericTextBoxFactory(NIType dataType)
        {
            DataType = dataType;
        }

        public NIType DataType { get; }

        public bool IsForConfigurationPane { get; set; }

        public bool ShowButtons { get; set; } = true;

        public System.Windows.Controls.Orientation LabelOrientation
        {
            get => (System.Windows.Controls.Orientation)_labelOrientation;
            set => _labelOrientation = (int)value;
        }
    }

    /// <summary>Layout values of error visuals.</summary>
    public static class ErrorVisualFactory
    {
        public static Thickness HorizontalLabelMargin => new Thickness(5, 0, 0, 0);
    }
}

namespace NationalInstruments.MocCommon.Design
{
    using NationalInstruments.Core;
    using NationalInstruments.Shell;

    /// <summary>Commands of the common controls.</summary>
    public static class MocCommonCommands
    {
        public static readonly ICommandEx ControlSettingsCommand = new ShellSelectionRelayCommand { UniqueId = "NI.MocCommonCommands:ControlSettingsGroup", LabelTitle = "Control Settings" };
    }
}

namespace NationalInstruments.Controls.Design
{
    using NationalInstruments.Core;
    using NationalInstruments.Shell;

    /// <summary>Commands of the numeric designers; the anchor of their images.</summary>
    public static class NumericDesignerCommands
    {
        public static readonly ICommandEx DataTypeCommand = new ShellSelectionRelayCommand { UniqueId = "NI.NumericCommands:DataType", LabelTitle = "Data type" };

        public static readonly ICommandEx TimeStampTextBoxFormatCommand = new ShellSelectionRelayCommand { UniqueId = "NI.NumericCommands:TimeStampTextBoxFormat", LabelTitle = "Format" };
    }

    /// <summary>The headings of numeric properties.</summary>
    public static class NumericHeaders
    {
        public static string NumericMaximumLabel => "Maximum";

        public static string NumericMinimumLabel => "Minimum";
    }
}

namespace NationalInstruments.SourceModel.Design
{
    /// <summary>Commands on images; the anchor of their images.</summary>
    public static class ImageCommands
    {
    }
}

namespace NationalInstruments.SourceModel.Providers
{
    using NationalInstruments.Core;
    using NationalInstruments.Shell;

    /// <summary>The menus of the editor.</summary>
    public static class MenuPathCommands
    {
        public static readonly ICommandEx RootMenu = new ShellSelectionRelayCommand { UniqueId = "NI.MenuPathCommands:RootMenu" };
    }
}

namespace NationalInstruments.Controls.Shell
{
    /// <summary>The editor's numeric text box.</summary>
    public class ShellNumericTextBox
    {
    }

    /// <summary>The editor's time stamp text box.</summary>
    public class ShellTimeStampTextBoxPrecisionDateTime
    {
    }

    /// <summary>The editor's drop-down colour picker.</summary>
    public class ShellDropDownColorPickerButton
    {
    }

    /// <summary>The editor's path selector.</summary>
    public class ShellPathSelector
    {
    }

    /// <summary>The editor's colour box.</summary>
    public class ShellColorBox
    {
    }
}

namespace NationalInstruments.FuseControls
{
    using NationalInstruments.Core;

    public static class FuseShellNumericTextBox
    {
        public static PlatformDependencyProperty ValueProperty => null;
    }

    public static class FuseShellDropDownColorPickerButton
    {
        public static PlatformDependencyProperty SelectedBrushProperty => null;
    }
}

namespace NationalInstruments.Controls
{
    using NationalInstruments.Core;

    public static class PathSelector
    {
        public static PlatformDependencyProperty PathProperty => null;
    }

    public static class LVColorBox
    {
        public static PlatformDependencyProperty BrushProperty => null;
    }
}

namespace NationalInstruments.Controls.Primitives
{
    using NationalInstruments.Core;

    public static class NumericControl<TValue, TDelta>
    {
        public static PlatformDependencyProperty ValueProperty => null;
    }
}

namespace NationalInstruments.DataTypes
{
    /// <summary>The radix an integer is shown in.</summary>
    public enum RadixBase
    {
        Decimal,
        Hexadecimal,
        Octal,
        Binary
    }

    /// <summary>The display format of a numeric value formatter.</summary>
    public enum NumericDisplayFormat
    {
        Default,
        Floating,
        SI,
        Integer,
        Hexadecimal,
        Octal,
        Binary
    }
}

namespace NationalInstruments.DataInfrastructure.Descriptors
{
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>Makes a delegate over a generic method closed over a type given at run time.</summary>
    public interface IGenericMaker<out TDelegate>
    {
        TDelegate Make(Type type);
    }

    public static class GenericMemberUtility
    {
        /// <summary>Takes the generic method that the expression calls; the maker closes it over a type and calls it with the two arguments.</summary>
        public static IGenericMaker<Func<T1, T2, TResult>> CreateMethodMaker<T1, T2, TResult>(Expression<Func<TResult>> call) =>
            new MethodMaker<T1, T2, TResult>(((MethodCallExpression)call.Body).Method.GetGenericMethodDefinition());

        private sealed class MethodMaker<T1, T2, TResult> : IGenericMaker<Func<T1, T2, TResult>>
        {
            private readonly MethodInfo _definition;

            public MethodMaker(MethodInfo definition)
            {
                _definition = definition;
            }

            public Func<T1, T2, TResult> Make(Type type)
            {
                var method = _definition.MakeGenericMethod(type);
                return (first, second) =>
                {
                    try
                    {
                        return (TResult)method.Invoke(null, new object[] { first, second });
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                };
            }
        }
    }

    /// <summary>Compares two values of a type.</summary>
    public interface IOpComparison<T>
    {
        int Compare(T left, T right);
    }

    /// <summary>The descriptors of the data types: what the platform knows how to do with values of a type.</summary>
    public static class DataTypeDescriptors
    {
        public static object GetDescriptorInstance<T>() => new ComparableDescriptor<T>();

        private sealed class ComparableDescriptor<T> : IOpComparison<T>
        {
            public int Compare(T left, T right) => Comparer<T>.Default.Compare(left, right);
        }
    }
}

namespace NationalInstruments.Controls.SourceModel
{
    using NationalInstruments.DynamicProperties;

    /// <summary>The arc of a scale: where it starts and how far (signed, in degrees) it sweeps.</summary>
    public struct ArcSweep
    {
        public ArcSweep(double startAngle, double sweepAngle)
        {
            StartAngle = startAngle;
            SweepAngle = sweepAngle;
        }

        public double StartAngle { get; }

        public double SweepAngle { get; }
    }

    public enum SpeedometerScaleType
    {
        Mph,
        Kph
    }

    /// <summary>The model of a vehicle gauge: scale arc, pointer and warning arc, and the maximum value.</summary>
    public class VehicleNumericControlModel : NumericControlModel
    {
        public static readonly PropertySymbol ScaleArcSymbol = ExposePropertySymbol<VehicleNumericControlModel>("ScaleArc", new ArcSweep(225, -270));

        /// <summary>The visibility of the warning arc, a WPF <see cref="Visibility"/> kept as its number (0 is Visible).</summary>
        public static readonly PropertySymbol WarningArcVisibilitySymbol = ExposePropertySymbol<VehicleNumericControlModel>("WarningArcVisibility", 0);

        public static readonly PropertySymbol PointerBrushSymbol = ExposePropertySymbol<VehicleNumericControlModel>("PointerBrush", null);

        public static readonly PropertySymbol WarningArcBrushSymbol = ExposePropertySymbol<VehicleNumericControlModel>("WarningArcBrush", null);

        /// <summary>The maximum value, the same property as <see cref="NumericControlModel.MaximumSymbol"/>.</summary>
        public static PropertySymbol MaximumValueSymbol => MaximumSymbol;

        public ArcSweep ScaleArc
        {
            get => ImmediateValueOrDefault<ArcSweep>(ScaleArcSymbol);
            set => SetOrReplaceImmediateValue(ScaleArcSymbol, value);
        }

        public Visibility WarningArcVisibility
        {
            get => (Visibility)Convert.ToInt32(GetPropertyValue(WarningArcVisibilitySymbol), System.Globalization.CultureInfo.InvariantCulture);
            set => SetOrReplaceImmediateValue(WarningArcVisibilitySymbol, value);
        }
    }
}

namespace NationalInstruments.PanelCommon.SourceModel
{
    using NationalInstruments.SourceModel;

    public static class PanelBindableExtensions
    {
        /// <summary>Gets the control as the binding editor sees it.</summary>
        public static IPanelBindable ToBindable(this UIModel model) => new PanelBindable(model);

        /// <summary>Makes the control a control or an indicator.</summary>
        public static void SetDirectionality(this UIModel model, Directionality directionality) => model.Directionality = directionality;
    }
}

namespace NationalInstruments.PanelCommon.SourceModel
{
    using NationalInstruments.Controls.Converters;
    using NationalInstruments.DataTypes;

    /// <summary>A model whose value type can be changed.</summary>
    public interface IAdaptToType
    {
        NIType RepresentationType { get; set; }
    }

    /// <summary>The model of a numeric value formatter: the display format it shows values in.</summary>
    public class NumericValueFormatterModel
    {
        public const string DefaultFormatter = ValueFormatterConverter.LVFormatterPrefix + "%g";

        public NumericDisplayFormat DisplayFormat { get; set; }

        /// <summary>Reads the display format of a formatter string.</summary>
        public static NumericValueFormatterModel FromFormatter(string formatter)
        {
            var format = NumericDisplayFormat.Floating;
            if (formatter != null && formatter.StartsWith(ValueFormatterConverter.LVSystemInternationalFormatterPrefix, StringComparison.OrdinalIgnoreCase))
            {
                format = NumericDisplayFormat.SI;
            }
            else if (formatter != null && formatter.Length > 0)
            {
                switch (char.ToLowerInvariant(formatter[formatter.Length - 1]))
                {
                    case 'd':
                        format = NumericDisplayFormat.Integer;
                        break;
                    case 'x':
                        format = NumericDisplayFormat.Hexadecimal;
                        break;
                    case 'o':
                        format = NumericDisplayFormat.Octal;
                        break;
                    case 'b':
                        format = NumericDisplayFormat.Binary;
                        break;
                }
            }
            return new NumericValueFormatterModel { DisplayFormat = format };
        }

        /// <summary>Writes the formatter string of the display format.</summary>
        public string ToFormatter()
        {
            switch (DisplayFormat)
            {
                case NumericDisplayFormat.SI:
                    return ValueFormatterConverter.LVSystemInternationalFormatterPrefix + "%p";
                case NumericDisplayFormat.Integer:
                    return ValueFormatterConverter.LVFormatterPrefix + "%d";
                case NumericDisplayFormat.Hexadecimal:
                    return ValueFormatterConverter.LVFormatterPrefix + "%x";
                case NumericDisplayFormat.Octal:
                    return ValueFormatterConverter.LVFormatterPrefix + "%o";
                case NumericDisplayFormat.Binary:
                    return ValueFormatterConverter.LVFormatterPrefix + "%b";
                default:
                    return DefaultFormatter;
            }
        }
    }

    public static class INumericModelExtensions
    {
        public static RadixBase DefaultRadixBase => RadixBase.Decimal;

        /// <summary>Gets the display format that shows integers in the model's radix.</summary>
        public static NumericDisplayFormat GetDisplayFormatFromRadix(this INumericModel model)
        {
            switch (model.Radix)
            {
                case RadixBase.Hexadecimal:
                    return NumericDisplayFormat.Hexadecimal;
                case RadixBase.Octal:
                    return NumericDisplayFormat.Octal;
                case RadixBase.Binary:
                    return NumericDisplayFormat.Binary;
                default:
                    return NumericDisplayFormat.Integer;
            }
        }

        /// <summary>Gets the formatter string the view shows the value with.</summary>
        public static string GetViewNumericValueFormatter(this INumericModel model) => model.ValueFormatter;
    }

    /// <summary>Keeps a numeric's formatter in step with its display format.</summary>
    public static class NumericValueFormatterBatchRule
    {
        public static void OnNumericDisplayFormatChanged(INumericModel model, NumericValueFormatterModel formatterModel, NumericDisplayFormat displayFormat) =>
            formatterModel.DisplayFormat = displayFormat;
    }
}

namespace NationalInstruments.DataTypes
{
    /// <summary>Questions on numeric types.</summary>
    public static class NumericTypeExtensions
    {
        public static NIType GetElementTypeIfArrayUsingEphemeral(this NIType type) => type.IsArray() ? type.GetElementType() : type;

        public static bool IsComplex(this NIType type) => type.Name.StartsWith("Complex", StringComparison.Ordinal);

        public static bool IsFloatingPoint(this NIType type) => type.ClrType == typeof(double) || type.ClrType == typeof(float);

        public static bool IsInteger(this NIType type)
        {
            switch (Type.GetTypeCode(type.ClrType))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return type.Rank == 0;
                default:
                    return false;
            }
        }

        /// <summary>The stand-in has no fixed-point types.</summary>
        public static bool IsAnyFixedPoint(this NIType type) => false;
    }
}

namespace NationalInstruments.SourceModel
{
    /// <summary>A literal value in a diagram; its model behaviour is the model of the value it shows.</summary>
    public class Literal : Element
    {
        public object ModelBehavior { get; set; }
    }
}

namespace NationalInstruments.Restricted
{
    public static class StringOrdinalExtensions
    {
        public static bool OrdinalStartsWith(this string text, string value, bool ignoreCase) =>
            text.StartsWith(value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }
}

namespace NationalInstruments.SourceModel
{
    /// <summary>A property expression that is a plain value.</summary>
    public class ValueExpression
    {
        public object Value { get; }
    }
}

namespace NationalInstruments.Core
{
    public static class EnumerableEmptyExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> items) => !items.Any();
    }
}
