using NationalInstruments.Common;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System.Collections.ObjectModel;
using System.Linq;
using LabelCommands_PanelCommon = NationalInstruments.PanelCommon.Design.LabelCommands;
using TextModel = NationalInstruments.SourceModel.TextModel;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// Provides command content to an insrtument design mixed selection command context.
	/// </summary>
	public class ScreenSurfaceMixedSelectionCommandContent : IProvideCommandContent, IChainedService, IWeightedService
	{
		/// <summary>
		/// Singleton instance for this class.
		/// </summary>
		private static ScreenSurfaceMixedSelectionCommandContent _instance;

		/// <summary>
		/// A list of font families that needs to be supplied in PanelSelectionCommandContentHelper.AddContentFontSubgroupIfNeeded
		/// </summary>
		private readonly ReadOnlyCollection<string> _fontFamilies;

		/// <summary>
		/// Protected constructor to maintain singleton pattern.
		/// </summary>
		protected ScreenSurfaceMixedSelectionCommandContent()
		{
		}

		/// <summary>
		/// Constructor for DI
		/// </summary>
		/// <param name="fontFamilies">font families this should provide</param>
		public ScreenSurfaceMixedSelectionCommandContent(
			ReadOnlyCollection<string> fontFamilies)
		{
			// The protected constructor leaves this null, so the singleton Instance passes null
			// font families to the font subgroup helper.
			_fontFamilies = fontFamilies;
		}

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static ScreenSurfaceMixedSelectionCommandContent Instance => _instance ?? (_instance = new ScreenSurfaceMixedSelectionCommandContent());

		/// <inheritdoc/>
		public string EditingContext => GetType().FullName;

		/// <inheritdoc/>
		public virtual void CreateCommandContent(ICommandPresentationContext context)
		{
			// The header is added ahead of the configuration pane, outside its scope.
			PanelCommonCommands.AddHeader(context);

			using (context.AddConfigurationPaneContent())
			{
				// With an empty selection, All is true, so the common groups are still added.
				if (context.Selection.All(PanelSelectionCommandContentHelper.ShouldHaveCommonConfigurationPane))
				{
					using (context.AddGroup(
						ConfigurationPaneCommands.VisualStyleGroupCommand.SetWeight(0.2)))
					{
						// The model is cast with "as", so a selection entry whose model is not an
						// Element passes null to IsConnectedToTypeDefinition.
						bool isDataTypeSelected = context.Selection.Any(viewModel =>
						{
							return (viewModel.Model as Element).IsConnectedToTypeDefinition();
						});

						if (context.Selection.All(x => PanelLabel.GetShouldGetLabel(x.Model as Element)))
						{
							// The separator weight 0.59 places label editing within the visual
							// style group, which itself has weight 0.2.
							context.Add(new ShellCommandInstance(CommandHelpers.SeparatorItem) { Weight = 0.59 });
							LabelCommands_PanelCommon.AddLabelEditing(context);
						}

						if (!isDataTypeSelected)
						{
							// Font settings are offered only to text and string controls, and
							// never while any selected item is tied to a type definition.
							PanelSelectionCommandContentHelper.AddContentFontSubgroupIfNeeded(context, _fontFamilies, viewModel => viewModel.Model is TextModel || viewModel.Model is StringControlModel);
						}
					}

					PanelSelectionCommandContentHelper.AddControlIndicatorContentIfNeeded(context);
				}

				// This test is separate from the common-pane test, so a selection made only of
				// shapes can show both sets of content.
				if (context.Selection.All(x => x.Model is ShapeModel))
				{
					ShapeViewModel.AddShapeContent(context);
				}
			}
		}

		/// <summary>
		/// Gets the weight of this service.
		/// </summary>
		/// <typeparam name="T">the command content type for the requested weight</typeparam>
		/// <returns>the chain layer weight</returns>
		public double GetWeight<T>()
		{
			// The same weight, 0.1, is returned for every command content type T.
			return 0.1;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is handled.
		/// </summary>
		/// <typeparam name="T">The command context type</typeparam>
		/// <returns>is handled</returns>
		public bool GetHandled<T>()
		{
			// Handled is always true, whatever the type T.
			return true;
		}
	}
}
