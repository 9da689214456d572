/*
 * A numeric text box model that is stored under its own XML element name in the
 * configuration-based-software namespace, is built from XML through a registered parser factory
 * method, and generates XAML through a helper that rewrites one property. Parsing accepts the
 * namespace versions the base class accepts plus version zero of that namespace. During XAML
 * generation, IsReadOnly is not written as is; an InteractionMode attribute computed from the
 * model replaces it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	//XML namespace, tag name, and parsing defintions
	public class ChannelArrayNumericTextBoxModel : NumericTextBoxModel
	{
		#region Defaults

		private const string ChannelArrayNumericTextName = "ChannelArrayNumericText";

		#endregion

		#region Construction/Initialization

		/// <summary>
		/// Protected, so instances come from the factory method, which runs Initialize with the
		/// create info before handing the model out.
		/// </summary>
		protected ChannelArrayNumericTextBoxModel()
		{
		}

		#endregion

		#region XML support

		public override System.Xml.Linq.XName XmlElementName => XName.Get(ChannelArrayNumericTextName, CoreConstants.ConfigurationBasedSoftwareNamespace);

		public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
		{
			get
			{
				return
					base.ParsableNamespaceVersionCompatibility.Concat(
						new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());
			}
		}

		[XmlParserFactoryMethod(ChannelArrayNumericTextName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
		public static ChannelArrayNumericTextBoxModel CreateChannelArrayNumericTextBoxModel(IElementCreateInfo info)
		{
			var newModel = new ChannelArrayNumericTextBoxModel();
			newModel.Initialize(info);
			return newModel;
		}

		#endregion

		public override XamlGenerationHelper XamlGenerationHelper => new ChannelArrayNumericTextBoxXamlHelper(this);

		protected class ChannelArrayNumericTextBoxXamlHelper : NumericTextBoxModel.NumericTextBoxXamlHelper
		{
			public ChannelArrayNumericTextBoxXamlHelper(ChannelArrayNumericTextBoxModel model) : base(model)
			{
			}

			public override void VisitProperty(UIModel model, PropertySymbol propertySymbol,
				PropertyExpression propertyValue, TypelessXamlElement uiElement, XamlGenerationContext context)
			{
				// IsReadOnly becomes an InteractionMode attribute with an empty namespace, valued
				// by CalculateInteractionMode; the early return keeps the base from also writing
				// IsReadOnly, while every other property goes to the base.
				if (propertySymbol.Name == "IsReadOnly")
				{
					var propertyExpectedByXaml = new NameWithNamespace("InteractionMode", string.Empty);
					var value = ((NumericTextBoxModel) model).CalculateInteractionMode();
					uiElement.AttributePropertyValues.Add(propertyExpectedByXaml, value);
					return;
				}
				base.VisitProperty(model, propertySymbol, propertyValue, uiElement, context);
			}
		}
	}
}
