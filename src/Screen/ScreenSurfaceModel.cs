/*
 * Holds the root canvas model of a screen. It registers the background brush and image path as
 * exposed properties, gives their types and defaults, and supplies a XAML helper that targets
 * ScreenSurfaceCanvas. Instances come only from the parser factory, which runs the private
 * constructor and then Initialize; every parsed component is added as a view child. During control
 * replacement, Replace can clear the new control's channel, and TransferProperties copies
 * properties while keeping the replacement's own directionality. QueryService hands out a root
 * searchable service that is excluded from search, plus a new binding-info service on each query.
 */
using NationalInstruments;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brush = System.Windows.Media.Brush;
using Colors = System.Windows.Media.Colors;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>Provides a base implementation for a screen model.</summary>
    public class ScreenSurfaceModel : ControlPanelModel, IBackgroundCanvasModel, IParticipateInReplacement
    {
        /// <summary>The PropertySymbol for the BackgroundColor.</summary>
        public static readonly PropertySymbol BackgroundColorSymbol = ExposePropertySymbol<ScreenSurfaceModel>(BackgroundColorName, new SMSolidColorBrush(SMColors.Transparent));

        /// <summary>The PropertySymbol for the ImagePath.</summary>
        public static readonly PropertySymbol ImagePathSymbol = ExposePropertySymbol<ScreenSurfaceModel>(ImagePathName, string.Empty);

        /// <summary>
        /// The shared name of the BackgroundColor property.
        /// </summary>
        public const string BackgroundColorName = "BackgroundColor";

        /// <summary>
        /// The shared name of the ImagePath property.
        /// </summary>
        public const string ImagePathName = "BackgroundImagePath";

        /// <summary>
        /// This name feeds both XmlElementName and the parser factory attribute. Keeping one
        /// constant keeps the written and parsed element names identical, so files saved under this
        /// name can be parsed back into this model.
        /// </summary>
        private const string ElementName = "ScreenSurface";

        /// <summary>
        /// Gets XmlElementName
        /// </summary>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(ElementName, CoreConstants.ConfigurationBasedSoftwareNamespace);
            }
        }

        /// <summary>
        /// Gets ParsableNamespaceVersionCompatibility
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Extends the base compatibility list with one entry, for the configuration-based
                // software namespace at VersionZero. That is the same namespace this model's
                // element is written under.
                return base.ParsableNamespaceVersionCompatibility
                    .Concat(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());
            }
        }

        #region Default Property Values

        /// <inheritdoc />
        public override object DefaultValue(PropertySymbol identifier)
        {
            string localName = identifier.Name;
            // The symbol was registered with a transparent brush, but this override reports white
            // for BackgroundColorName. Every other property falls through to the base defaults.
            switch (localName)
            {
                case BackgroundColorName:
                    // A new SMBrush is built on every call, so callers never share one default
                    // instance.
                    return SMBrush.FromBrush(new SolidColorBrush(Colors.White));
            }
            return base.DefaultValue(identifier);
        }

        #endregion Default Property Values

        #region Types

        /// <summary>
        /// Inherits all canvas XAML generation and changes only the control type, so the generated
        /// XAML creates a ScreenSurfaceCanvas rather than the base canvas type.
        /// </summary>
        private class ScreenSurfaceXamlHelper : CanvasXamlHelper
        {
            public ScreenSurfaceXamlHelper(ScreenSurfaceModel screenSurface)
                : base(screenSurface)
            {
            }

            public override Type ControlType
            {
                get
                {
                    return typeof(ScreenSurfaceCanvas);
                }
            }
        }

        #endregion Types

        #region Type Mapping

        /// <inheritdoc/>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            switch (identifier.Name)
            {
                case ImagePathName:
                    // The image path reports the runtime type of the NI path type, not
                    // System.String, even though the ImagePath accessor reads the value as a
                    // string.
                    return PFTypes.NITypeToRuntimeType(NITypes.Path);
                case BackgroundColorName:
                    return typeof(SMBrush);
                default:
                    return base.GetPropertyType(identifier);
            }
        }

        #endregion

        /// <summary>
        /// The constructor is private, so CreateScreenSurface is the only way to make an instance.
        /// Every screen surface starts with its panel size mode Locked.
        /// </summary>
        private ScreenSurfaceModel()
        {
            PanelSizeMode = PanelSizeMode.Locked;
        }

        /// <summary>
        /// The factory method used to create utility control model during parsing.
        /// For more information about parsing, see <see cref="XmlParser&lt;TStore&gt;"/>.
        /// </summary>
        /// <param name="info">The <see cref="IElementCreateInfo"/> to use for creation.</param>
        /// <returns>The new element housing this utility.</returns>
        [XmlParserFactoryMethod(ScreenSurfaceModel.ElementName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static NationalInstruments.SourceModel.Element CreateScreenSurface(IElementCreateInfo info)
        {
            ScreenSurfaceModel result = new ScreenSurfaceModel();
            // Initialize must run before the element is handed back to the parser.
            result.Initialize(info);
            return result;
        }

        /// <inheritdoc/>
        protected override void AddParsedComponent(Element component)
        {
            // Every parsed component is cast to IViewElement. A component that does not implement
            // it throws InvalidCastException here instead of being skipped.
            AddChild((IViewElement)component);
        }

        /// <summary>	Gets a value indicating whether automatic adjust size. </summary>
        ///
        /// <value>	true if automatic adjust size, false if not. </value>
        public override bool AutoAdjustSize
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets/Sets a color for the canvas.
        /// </summary>
        /// <value>SMBrush</value>
        public SMBrush BackgroundColor
        {
            get
            {
                // Returns the immediate value when one is set, otherwise the default for
                // BackgroundColorSymbol.
                return ImmediateValueOrDefault<SMBrush>(BackgroundColorSymbol);
            }
            set
            {
                SetOrReplaceImmediateValue(BackgroundColorSymbol, value);
            }
        }

        /// <summary>
        /// Gets/Sets a background image for the panel.
        /// </summary>
        /// <value>string</value>
        public string ImagePath
        {
            get
            {
                return ImmediateValueOrDefault<string>(ImagePathSymbol);
            }
            set
            {
                SetOrReplaceImmediateValue(ImagePathSymbol, value);
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<KeyValuePair<PropertySymbol, object>> AllSetPropertyValues
        {
            get
            {
                // Filters only the transient name symbol out of the base's set values; all other
                // set properties pass through in their original order.
                return from propertyPair in base.AllSetPropertyValues
                       where !propertyPair.Key.Equals(UIModel.TransientNameSymbol)
                       select propertyPair;
            }
        }

        #region IReplaceable Members

        /// <inheritdoc />
        public void Replace(Element oldElement, Element newElement)
        {
            IChannelBoundModel newChannelService = newElement.QueryService<IChannelBoundModel>().FirstOrDefault();
            IChannelBoundModel oldChannelService = oldElement.QueryService<IChannelBoundModel>().FirstOrDefault();
            // Nothing is done unless the old element carries a channel-bound service with a set
            // channel.
            if (!ChannelUtilities.IsSet(oldChannelService?.Channel))
            {
                return;
            }

            bool isOldTargetWritable = Host.ActiveSystemReflector().IsWritable(oldChannelService.Channel);
            Directionality? directionality = newElement.QueryService<UIModel>().FirstOrDefault()?.GetDirection();
            // Example: the old channel is not writable and the new control reports Output. The new
            // control's channel is then cleared. If the new element has no UIModel, its direction
            // is null and the channel is kept. An Input direction also keeps it.
            if (directionality == Directionality.Output && !isOldTargetWritable && newChannelService != null)
            {
                //switching to output and usage does not match. Channel must be cleared
                newChannelService.Channel = string.Empty;
            }
        }

        #endregion

        /// <inheritdoc />
        public override NationalInstruments.SourceModel.XamlGenerationHelper XamlGenerationHelper
        {
            get
            {
                // A new helper is created on every access; none is cached.
                return new ScreenSurfaceXamlHelper(this);
            }
        }

        /// <inheritdoc/>
        public override QueryResult<T> QueryService<T>()
        {
            if(typeof(T) == typeof(ISearchable))
            {
                // Reuses the base service when one exists and otherwise creates a default one. The
                // three settings below are applied again on every query, so the root stays
                // excluded from search and always carries the editor root name.
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault();
                if (searchableService == null)
                {
                    searchableService = new DefaultSearchableService(this);
                }
                searchableService.Searchable = false;
                searchableService.EditorRootDisplayName = LocalizedStrings.EditorRootName;
                searchableService.IsRootElementForEditor = true;
                // T is ISearchable here, so the as-cast always yields the service.
                return new QueryResult<T>(searchableService as T);
            }
            if( typeof(T) == typeof(IPropertyBindingInfoService))
            {
                // Each query asks the host for a fresh binding-info service instance.
                return new QueryResult<T>(Host.CreateInstance<Hmi.Core.Controls.ViewModels.ScreenControlPropertyBindingInfoService>() as T);
            }
            return base.QueryService<T>();
        }

        /// <inheritdoc/>
        public override void TransferProperties(UIModel replaced, UIModel replacement, IUIModelReplacementOptions options)
        {
            IDirectionalControl directionalControl = replacement as IDirectionalControl;
            // The replacement's directionality is captured before any transfer. A non-directional
            // replacement falls back to Input, but that value is never written back.
            Directionality directionality = directionalControl?.Directionality ?? Directionality.Input;
            // The model's own transfer runs first. Then every shared ITransferPropertyService gets
            // its turn, in the order the host returns them.
            replaced.TransferPropertiesForReplace(replacement, options);
            foreach (ITransferPropertyService service in replacement.Host.GetSharedExportedValues<ITransferPropertyService>())
            {
                service.TransferProperties(replaced, replacement);
            }
            // Restores the captured directionality, so values copied from the replaced control
            // cannot overwrite the replacement's own.
            if (directionalControl != null)
                directionalControl.Directionality = directionality;
        }

        /// <inheritdoc/>
        public override void OnComponentsTransferred(UIModel replaced, UIModel replacement)
        {
            replaced.OnComponentsTransferredForReplace(replacement);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Uses the owning base screen's text when one exists, and the base model's text
            // otherwise.
            return BaseScreenModel.GetBaseScreen(this)?.ToString() ?? base.ToString();
        }

        /// <inheritdoc />
        protected override void OnAddToContext(UIModel addedModel, LabelModel label, string previousName)
        {
            // Only labels of models that implement IControlLabelVisibility take their visibility
            // from DefaultLabelVisibility. Other labels are left as they are.
            if (addedModel is IControlLabelVisibility embeddedLabelModel)
            {
                label.Visible = embeddedLabelModel.DefaultLabelVisibility;
            }
        }
    }
}
