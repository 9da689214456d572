// Stand-in for the host platform's panel layer: labels and names of panel controls, panels, searchable and documentation
// services, and the array-viewer and numeric-model bases.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.CommonModel;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;

namespace NationalInstruments.PanelCommon.SourceModel
{
    public interface IPanelLabel
    {
        string Text { get; set; }

        /// <summary>Adds an observer of the label's changes.</summary>
        void AddObserver(IModelObserver observer);
    }

    /// <summary>The colours the controls are designed with.</summary>
    public static class ControlColorTable
    {
        /// <summary>The namespace of the design whose colours the controls take.</summary>
        public static string DesignNamespace { get; set; }
    }

    public interface IPanelControlModel
    {
        IPanelLabel Label { get; }

        string Name { get; }

        string BaseName { get; set; }
    }

    /// <summary>The label of a control: a component of it.</summary>
    public class LabelModel : VisualModel, IPanelLabel
    {
        public const string PanelNamespace = "http://www.ni.com/PanelCommon";

        public static readonly PropertySymbol TextSymbol = ExposePropertySymbol<LabelModel>("Text", string.Empty);

        [XmlParserFactoryMethod("Label", PanelNamespace)]
        public static LabelModel Create(IElementCreateInfo info)
        {
            var label = new LabelModel();
            label.Initialize(info);
            return label;
        }

        public string Text { get => ImmediateValueOrDefault<string>(TextSymbol); set => SetOrReplaceImmediateValue(TextSymbol, value); }
    }

    public static class IPanelControlModelExtensions
    {
        /// <summary>Gets the panel view of a control: its label component and the name the label gives it.</summary>
        public static IPanelControlModel ToPanelControl(this Element control) => control == null ? null : new PanelControl(control);

        private sealed class PanelControl : IPanelControlModel
        {
            private readonly Element _control;

            public PanelControl(Element control)
            {
                _control = control;
            }

            public IPanelLabel Label => _control.Components.OfType<LabelModel>().FirstOrDefault();

            public string Name => Label?.Text ?? BaseName;

            public string BaseName
            {
                get => _control.GetPropertyValue(UIModel.BaseNameSymbol) is string name && name.Length > 0 ? name : _control.XmlElementName.LocalName;
                set => _control.SetOrReplaceImmediateValue(UIModel.BaseNameSymbol, value);
            }
        }
    }

    public static class PanelLabel
    {
        /// <summary>Tells whether the element has a label.</summary>
        public static bool GetShouldGetLabel(Element element) => element != null && element.ToPanelControl().Label != null;

        /// <summary>Gives a control a label when it has none.</summary>
        public static void SetShouldGetLabel(Element element, bool shouldGetLabel)
        {
            if (shouldGetLabel && element.ToPanelControl().Label == null)
            {
                element.AddComponent(new LabelModel());
            }
        }
    }

    public class GuidelinePanelBatchRule : ModelBatchRule
    {
    }

    public class PanelBatchRule : ModelBatchRule
    {
    }

    /// <summary>An array control's model.</summary>
    public interface IArrayModel
    {
    }

    /// <summary>A control as the binding editor sees it.</summary>
    public interface IPanelBindable
    {
        UIModel Model { get; }

        /// <summary>How the control is bound: as a control or as an indicator.</summary>
        Directionality Directionality { get; }
    }

    public class PanelBindable : IPanelBindable
    {
        public PanelBindable(UIModel model)
        {
            Model = model;
        }

        public UIModel Model { get; }

        public Directionality Directionality => Model.Directionality;
    }

    public interface IPropertyBindingInfoService
    {
        PropertySymbol DefaultBindableProperty(UIModel model);

        IEnumerable<PropertySymbol> BindableProperties(UIModel model);

        IEnumerable<PropertySymbol> NonBindablePanelProperties { get; }

        IPanelBindable ToBindable(UIModel model);
    }

    public static class Content
    {
        public static readonly PropertySymbol IdentifierPropertySymbol = new PropertySymbol("Identifier", string.Empty);
    }

    /// <summary>A searchable service over an element, with the properties that search and replace cover.</summary>
    public class DefaultSearchableService : ISearchable
    {
        public DefaultSearchableService(Element element)
        {
            Element = element;
        }

        public Element Element { get; }

        public IEnumerable<SearchableProperty> SearchableProperties { get; set; } = Enumerable.Empty<SearchableProperty>();

        public Action<ReplaceInfo> ReplaceFunction { get; set; }

        public bool Searchable { get; set; } = true;

        public string EditorRootDisplayName { get; set; }

        public bool IsRootElementForEditor { get; set; }
    }

    /// <summary>The documentation of a model, naming it.</summary>
    public class Documentation : IDocumentation
    {
        public Documentation(IDocumentation baseDocumentation)
        {
            Name = baseDocumentation?.Name;
        }

        public string Name { get; set; }
    }

    public interface INumericModel
    {
        bool CanShowUnitAnnotation { get; }

        string UnitAnnotation { get; set; }

        QueryResult<T> QueryService<T>() where T : class;

        /// <summary>The type of the value (an array type for arrays).</summary>
        NIType ModelType { get; }

        bool CanShowRadix { get; }

        RadixBase Radix { get; set; }

        SMVisibility RadixVisibility { get; set; }

        /// <summary>The formatter string the view shows the value with, e.g. "LV:%g".</summary>
        string ValueFormatter { get; set; }

        /// <summary>Changes the value formatter through its model.</summary>
        void ApplyNumericValueFormatterChange(Action<NumericValueFormatterModel> change);
    }

    public interface IRootPanel
    {
    }

    public enum PanelSizeMode
    {
        Resizable,
        Locked
    }

    /// <summary>The panel of controls that a document shows.</summary>
    public class ControlPanelModel : CanvasModel, IRootPanel
    {
        public PanelSizeMode PanelSizeMode { get; set; }

        public virtual bool AutoAdjustSize => false;

        public bool ResizablePanel => PanelSizeMode == PanelSizeMode.Resizable;

        public virtual void TransferProperties(UIModel replaced, UIModel replacement, IUIModelReplacementOptions options)
        {
        }

        public virtual void OnComponentsTransferred(UIModel replaced, UIModel replacement)
        {
        }

        protected virtual void OnAddToContext(UIModel addedModel, LabelModel label, string previousName)
        {
        }
    }

    public static class GuidelinePanelModel
    {
        public static float GetDefaultFrontPanelWidth(bool resizable) => 800f;

        public static float GetDefaultFrontPanelHeight(bool resizable) => 600f;
    }

    /// <summary>A model that takes part when a control is replaced by another.</summary>
    public interface IParticipateInReplacement
    {
        void Replace(Element oldElement, Element newElement);
    }

    /// <summary>An array control: the array type and the control that shows one element.</summary>
    public class ArrayViewerModel : VisualModel
    {
        private NIType _representationType = NITypes.DoubleArray1D;

        public NIType RepresentationType
        {
            get => _representationType;
            set
            {
                var old = _representationType;
                _representationType = value;
                if (!Equals(old, value))
                {
                    OnTypeChanged(old, value);
                }
            }
        }

        public NIType ArrayType => RepresentationType;

        public UIModel ArrayElement { get; set; }

        protected virtual void OnTypeChanged(NIType oldType, NIType newType)
        {
        }
    }
}

namespace NationalInstruments.MocCommon.SourceModel
{
    public static class DirectionExtensions
    {
        public static Directionality GetDirection(this UIModel model) => model.Directionality;
    }
}

namespace NationalInstruments.Design
{
    /// <summary>A model that holds controls on a canvas.</summary>
    public interface ICanvasModel
    {
    }
}

namespace NationalInstruments.PanelCommon.SourceModel
{
    /// <summary>Creates the XAML of a canvas.</summary>
    public class CanvasXamlHelper : XamlGenerationHelper
    {
        public CanvasXamlHelper(UIModel model) : base(model)
        {
        }
    }
}

namespace NationalInstruments.MocCommon.SourceModel
{
    public class MocClusterModelBatchRule : ModelBatchRule
    {
    }
}

namespace NationalInstruments.MocCommon.SourceModel.BindingModel
{
    public interface IModelPropertyInfo
    {
    }

    public interface IModelPropertyInfoMetadataView
    {
    }
}
