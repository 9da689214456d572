using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the source model class for the ScreenSurfaceCanvasModel, a custom canvas control which supports hover and hit test visibility features.
    /// </summary>
    public class ScreenSurfaceCanvasModel : BackgroundCanvasModel
    {
        private const string CanvasName = "ScreenSurfaceCanvas";

        /// <summary>
        /// Gets the Xml element name that this model serializes to.
        /// </summary>
        public override XName XmlElementName => XName.Get(CanvasName, "http://www.ni.com/ConfigurationBasedSoftware.Core");

        /// <summary>
        /// Instances of this canvas default to a minimum size of 10 by 10 rather than the base
        /// visual model's minimum.
        /// </summary>
        static ScreenSurfaceCanvasModel()
        {
            VisualModel.MinWidthSymbol.OverrideMetadata(new SerializablePropertySymbolMetadata(10f), typeof(ScreenSurfaceCanvasModel));
            VisualModel.MinHeightSymbol.OverrideMetadata(new SerializablePropertySymbolMetadata(10f), typeof(ScreenSurfaceCanvasModel));
        }

        #region XML Construction

        /// <summary>
        /// Creates a ScreenSurfaceCanvasModel.
        /// </summary>
        /// <param name="info">The create info for the new element.</param>
        /// <returns>A new ScreenSurfaceCanvasModel.</returns>
        [XmlParserFactoryMethod(CanvasName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static new ScreenSurfaceCanvasModel Create(IElementCreateInfo info)
        {
            ScreenSurfaceCanvasModel element = new ScreenSurfaceCanvasModel();
            element.Initialize(info);
            // Both the parser factory and the public constructor mark the canvas as wanting a
            // panel label, so either creation path gives the same labelling.
            PanelLabel.SetShouldGetLabel(element, true);
            return element;
        }

        /// <inheritdoc />
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // The base namespaces are extended with version zero of this element's namespace,
                // so older saved screens still parse.
                return base.ParsableNamespaceVersionCompatibility.Concat(
                    EnumerableHelper.ToEnumerable(new ParsableNamespaceVersionCompatibility("http://www.ni.com/ConfigurationBasedSoftware.Core", NamespaceSchema.VersionZero)));
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of class.
        /// </summary>
        public ScreenSurfaceCanvasModel()
        {
            PanelLabel.SetShouldGetLabel(this, true);
        }

        /// <summary>
        /// Gets the default value of <paramref name="identifier"/>.
        /// </summary>
        public override object DefaultValue(PropertySymbol identifier)
        {
            var name = identifier.Name;
            // The default background is a semi-transparent grey brush (alpha 0x50) so that an
            // untouched canvas still takes hit tests; a fully transparent or null brush would not.
            if (name == BackgroundColorName)
            {
                // Hit testable if has background.
                return SMBrush.FromBrush(new SolidColorBrush(Color.FromArgb(0x50, 0x50, 0x50, 0x50)));
            }

            return base.DefaultValue(identifier);
        }

        /// <summary>
        /// Gets the panel label as the string
        /// </summary>
        public override string ToString()
        {
            // Falls back to the base text when the panel control has no label.
            var label = this.ToPanelControl().Label;
            return label != null ? label.Text : base.ToString();
        }
    }
}
