using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NationalInstruments.DynamicProperties;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.MocCommon.SourceModel.BindingModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.Controls.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Provides bindable information for HMI Screen controls
    /// </summary>
    [Export(typeof(IPropertyBindingInfoService))]
    public class ScreenControlPropertyBindingInfoService : IPropertyBindingInfoService
    {
        /// <summary>
        /// Naming, identity, label and minimum size properties are never offered for binding on
        /// screen controls.
        /// </summary>
        private static readonly PropertySymbol[] _nonBindableProperties = new PropertySymbol[]
        {
            UIModel.BaseNameSymbol,
            Content.IdentifierPropertySymbol,
            VisualModel.LabelSymbol,
            VisualModel.MinHeightSymbol,
            VisualModel.MinWidthSymbol,
            UIModel.TransientNameSymbol
        };

        /// <summary>
        /// Gets or sets the model property info.
        /// </summary>
        [ImportMany(RequiredCreationPolicy = CreationPolicy.Any)]
        public IEnumerable<Lazy<IModelPropertyInfo, IModelPropertyInfoMetadataView>> ModelPropertyInfoImports
        {
            get;
            set;
        }

        /// <summary>
        /// The default bindable property for a given Control
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The default property symbol</returns>
        public PropertySymbol DefaultBindableProperty(UIModel model)
        {
            // Only a numeric text box inside an array gets a default binding, its value; every
            // other control gets null.
            if (model is NumericTextBoxModel && model.Owner is IArrayModel)
            {
                return NumericControlModel.ValueSymbol;
            }
            return null;
        }

        /// <summary>
        /// The bindable properties for a given control
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The property symbols</returns>
        public IEnumerable<PropertySymbol> BindableProperties(UIModel model)
        {
            // No extra properties are added as bindable; the set is left to the other sources.
            return Enumerable.Empty<PropertySymbol>();
        }

        /// <summary>
        /// Property Symbols that should NEVER be bindable
        /// </summary>
        public IEnumerable<PropertySymbol> NonBindablePanelProperties 
        {
            get { return _nonBindableProperties; } 
        }

        /// <summary>
        /// Provides a binding facade for a given UIModel
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The binding facade</returns>
        public IPanelBindable ToBindable(UIModel model)
        {
            // A new facade is created on each call, so callers should not rely on getting the same
            // instance twice.
            return new PanelBindable(model);
        }
    }
}
