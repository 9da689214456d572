/*
 * Decides which shared configuration-pane content (label, font, control/indicator behavior and
 * size) to show for the current panel selection, and adds it to a command presentation context.
 * Predicate helpers sort each selected view model by its model type or by an
 * ICommonConfigurationPaneControl service it exposes. AddCommonConfigurationPaneContent adds
 * nothing unless every selected item qualifies. After that, it adds each group only when all items
 * pass that group's own test. The two IfNeeded helpers apply the same all-items rule to add a font
 * subgroup or a behavior group on their own.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.VI.SourceModel;
using NationalInstruments.Commands;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Design.ConfigurationPaneContent;
using NationalInstruments.Design.Resizing;
using NationalInstruments.Hmi.Core.Commands;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// Helpers for creating the command content for a selection.
    /// </summary>
    public static class PanelSelectionCommandContentHelper
    {
        internal static ICommonConfigurationPaneControl GetCommonConfigurationPaneOptions(this IViewModel viewModel)
        {
            // Returns the first matching service the view model offers, or null when it offers
            // none. Callers treat null as "no custom pane options".
            return viewModel.QueryService<ICommonConfigurationPaneControl>().FirstOrDefault();
        }

        internal static bool ShouldHaveCommonConfigurationPane(IViewModel viewModel)
        {
            if (viewModel != null)
            {
                var model = viewModel.Model;
                // Image and shape models are rejected before the service check, so they get no
                // common pane even if they expose the service.
                if (model is ImageModel || model is ShapeModel)
                    return false;

                if (viewModel.GetCommonConfigurationPaneOptions() != null ||
                    viewModel.Model is StringControlModel ||
                    viewModel.Model is ArrayViewerModel ||
                    viewModel.Model is ClusterModel ||
                    viewModel.Model is LVTabControlModel)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds common contents to configuration pane for the selected View Elements.
        /// </summary>
        /// <param name="context">The context to which to add the configuration pane content.</param>
        /// <example>
        /// <code>
        /// [ExportCommandGroupContentProvider(typeof(ShellCommandGroups), nameof(ShellCommandGroups.ConfigurationPaneContent))]
        /// internal static class ConfigurationPaneContent
        /// {
        ///     [InvokableMethod(InvokableMethodFlags.IsClickable)]
        ///     public static void CommonConfigurationPaneContent(ICommandPresentationContext context)
        ///     {
        ///         PanelSelectionCommandContentHelper.AddCommonConfigurationPaneContent(context);
        ///     }
        /// }
        /// </code>
        /// </example>

        public static void AddCommonConfigurationPaneContent(ICommandPresentationContext context)
        {
            // All returns true on an empty selection, so an empty selection passes this test. The
            // Any check below then stops it. A single item that fails the test drops the whole
            // common pane.
            if (!context.Selection.All(ShouldHaveCommonConfigurationPane))
                return;

            if (context.Selection.Any())
                using (context.AddConfigurationPaneContent())
                {
                    using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand.SetWeight(.15)))
                    {
                        // The as-cast gives null for a model that is not an Element. That null is
                        // what PanelLabel receives in that case.
                        if (context.Selection.All(x => PanelLabel.GetShouldGetLabel(x.Model as Element)))
                        {
                            context.Add(CommandHelpers.SeparatorItem.SetWeight(.59));
                            context.AddLabelEditing();
                        }

                        // A tab control passes here even without text content. Otherwise each item
                        // must pass HasTextContent, so a plain TextModel with no service blocks
                        // the font editor for the whole selection.
                        if (context.Selection.All(viewModel => IsLVCommonControl(viewModel) || HasTextContent(viewModel)))
                        {
                            context.AddContentFontEditor(null, vm => vm.Model is TextModel);
                        }
                    }

                    // The control/indicator radio group only makes sense when every selected model
                    // can switch direction. One item that does not implement IDirectionalControl
                    // removes the group.
                    if (context.Selection.All(viewModel => viewModel.Model is IDirectionalControl))
                    {
                        using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                        {
                            context.Add(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand,
                                ChoiceRadioGroupFactory.ForConfigurationPane);
                        }
                    }

                    // Any with a negated test is the same as saying every item is a
                    // ViewElementViewModel whose Resizable flag is set. A single fixed-size item
                    // hides the size editor.
                    if (!context.Selection.Any(vm => !(vm is ViewElementViewModel) || !((ViewElementViewModel)vm).Resizable))
                    {
                        using (context.AddGroup(ConfigurationPaneCommands.LayoutGroupCommand))
                        {
                            context.AddSizeEditor();
                        }
                    }
                }
        }

        internal static bool IsLVCommonControl(IViewModel viewModel)
        {
            // The null-conditional access makes a null view model return false instead of
            // throwing.
            if (viewModel?.Model is LVTabControlModel)
            {
                return true;
            }

            return false;
        }

        internal static bool HasTextContent(IViewModel viewModel)
        {
            if (viewModel != null)
            {
                // Answers are checked in order. A service answer wins over any model type, then
                // string controls answer true, then TextModel answers false.
                var commonConfigurationPaneControl = viewModel.GetCommonConfigurationPaneOptions();
                if (commonConfigurationPaneControl != null)
                {
                    return commonConfigurationPaneControl.HasTextContent;
                }

                if (viewModel.Model is StringControlModel)
                {
                    return true;
                }

                if (viewModel.Model is TextModel)
                {
                    return false;
                }
            }
            // Any other model, and a null view model, counts as having text content.
            return true;
        }

        internal static void AddContentFontSubgroupIfNeeded(ICommandPresentationContext context,
            ReadOnlyCollection<string> fontFamilies,
            Func<IViewModel, bool> filter)
        {
            if (context.Selection.All(HasTextContent))
            {
                context.Add(CommandHelpers.SeparatorItem.SetWeight(.79));
                using (context.AddGroup(ContentFontSettingCommand.ContentFontSubgroupCommand))
                {
                    // Full font styles are offered only when every item passes the filter. For
                    // example, with two selected items where one fails, only bold and italic are
                    // offered.
                    var fontStyleCommand = context.Selection.All(filter)
                        ? ContentFontSettingCommand.FontStyleFullSupportedCommand
                        : ContentFontSettingCommand.FontStyleBoldItalicCommand;

                    context.AddFontEditor(ContentFontSettingCommand.FontFamilyCommand,
                        fontFamilies,
                        ContentFontSettingCommand.FontSizeCommand,
                        fontStyleCommand);
                }
            }
        }

        /// <summary>
        /// Adds the same behavior group as AddCommonConfigurationPaneContent, with a trailing
        /// separator after the radio group.
        /// </summary>
        internal static void AddControlIndicatorContentIfNeeded(ICommandPresentationContext context)
        {
            if (context.Selection.All(viewModel => viewModel.Model is IDirectionalControl))
            {
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    context.Add(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand,
                        ChoiceRadioGroupFactory.ForConfigurationPane);
                    context.Add(CommandHelpers.SeparatorItem);
                }
            }
        }
    }
}
