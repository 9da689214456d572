using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.FuseControls;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;
using NationalInstruments.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Base class for all commands to the View Element (PropertySymbol) model.
    /// Restricts the property to be only applied to the screen.
    /// Overrides the AttachToVisual to bind the visual to the property of the surface of the screen being edited
    /// </summary>
    public class ScreenPropertySymbolCommand : DynamicCanExecutePropertySymbolCommand
    {
        /// <summary>
        /// Creates a ScreenPropertySymbolCommand with the specified target property and using the PropertySymbolDataModelCreator property
        /// </summary>
        public ScreenPropertySymbolCommand(PropertySymbol targetProperty, IValueConverter converter, ShellSelectionRelayCommand.CanExecuteHandler canExecuteHandler) : base(targetProperty, converter, canExecuteHandler)
        {
        }

        /// <summary>
        /// Creates a ScreenPropertySymbolCommand with the specified target property and using the PropertySymbolDataModelCreator property
        /// </summary>
        public ScreenPropertySymbolCommand(PropertySymbol targetProperty, ShellSelectionRelayCommand.CanExecuteHandler canExecuteHandler) : base(targetProperty, canExecuteHandler)
        {
        }

        /// <summary>
        /// Creates a ScreenPropertySymbolCommand with the specified target property and property symbol data model creator
        /// </summary>
        public ScreenPropertySymbolCommand(PropertySymbol targetProperty, PropertySymbolDataModelCreator propertySymbolDataModelCreator, IValueConverter converter, ShellSelectionRelayCommand.CanExecuteHandler canExecuteHandler) : base(targetProperty, propertySymbolDataModelCreator, converter, canExecuteHandler)
        {
        }

        /// <summary>
        /// Attaches this command to the specified visual and will act on the property symbol of the screen surface using the provided data model creator.
        /// </summary>
        /// <param name="visual">The PlatformVisual to attach this command to.</param>
        /// <param name="parameter">The parameter to pass to the command.</param>
        /// <param name="selection">The view models of the elements that the command will execute against.</param>
        /// <param name="host">The composition host containing the view.</param>
        /// <param name="site">The document edit site containing the edit control to this visual.</param>
        public override void AttachToVisual(PlatformVisual visual, ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Attaching to the command source comes first so the visual is wired to this command
            // even when the edit control is not a screen editor and no binding is made below.
            AttachToVisual(visual.AsType<ICommandSourceEx>());

            ((IQueryService)parameter)
                .QueryService<SelectionCommandParameter>()
                .FirstOrDefault()
                ?.Attach(selection, host, site);

            // The binding path "Value" is resolved against the data model created below, not
            // against the visual.
            var binding = PlatformBinding.CreateBinding("Value");
            binding.Mode = PlatformBindingMode.TwoWay;
            binding.Converter = Converter;
            // PropertyChanged pushes every edit to the screen surface at once instead of waiting
            // for focus loss.
            binding.Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // The nested binding target is preferred when there is one; otherwise the visual
            // itself is bound.
            var bindingTarget = GetBindingTarget(visual) ?? visual;

            // Only screen edit controls have a screen surface; for any other edit control the
            // visual is left unbound.
            if (site.EditControl is BaseScreenEditControl panelControl)
            {
                var screenSurfaceModel = panelControl.ScreenDocument.Screen.ScreenSurface;
                // The model is always built from the screen surface, whatever the selection holds,
                // which is what restricts this command to the screen.
                binding.Source = PropertySymbolDataModelCreator.AttemptToCreate(new List<Element> { screenSurfaceModel }, TargetProperty, null, StartTransaction);
                var ribbonItemValueProperty = GetRibbonItemValueProperty(bindingTarget);
                bindingTarget.SetBinding(ribbonItemValueProperty, binding);
                // The clear action is stored as a service so that when the parameter detaches, the
                // binding placed on the ribbon item is removed.
                parameter.SetService<ClearBindingParameter>(new ClearBindingParameter(() => bindingTarget.ClearValue(ribbonItemValueProperty)));
            }
        }
       
        /// <summary>
        /// Get the Value property for the given UI element 
        /// Used so that the correct property is used in the bindings for when the UI elemnent loads
        /// </summary>
        private static PlatformDependencyProperty GetRibbonItemValueProperty(PlatformVisual visual)
        {
            // Most checks compare exact types, so a subclass of these Shell editors falls through
            // to a later branch. Only ToggleButton and ComboBox match subclasses.
            var type = visual.AsPlatformSpecificView.GetType();
            if (type == typeof(ShellNumericTextBox))
            {
                return FuseShellNumericTextBox.ValueProperty;
            }
            else if (type == typeof(ShellTimeStampTextBoxPrecisionDateTime))
            {
                return NumericControl<PrecisionDateTime, PrecisionTimeSpan>.ValueProperty;
            }
            else if (visual.AsPlatformSpecificView is ToggleButton)
            {
                return ToggleButton.IsCheckedProperty;
            }
            else if (type == typeof(ShellDropDownColorPickerButton))
            {
                return FuseShellDropDownColorPickerButton.SelectedBrushProperty;
            }
            else if (type == typeof(ShellPathSelector))
            {
                return PathSelector.PathProperty;
            }
            else if (type == typeof(ShellColorBox))
            {
                return LVColorBox.BrushProperty;
            }
            else if (visual.AsPlatformSpecificView is ComboBox)
            {
                return Selector.SelectedValueProperty;
            }
            // Any editor not listed is bound through its Text property, so a new editor type needs
            // its own branch here.
            return TextBox.TextProperty;
        }

        /// <summary>
        /// Attach and SelectionChanged do nothing; only Detach has work, which is clearing the
        /// binding.
        /// </summary>
        internal class ClearBindingParameter : ISelectionChangedObserver
        {
            private readonly Action _clearAction;

            public ClearBindingParameter(Action action)
            {
                _clearAction = action;
            }

            public void Attach(IEnumerable<IViewModel> selectedItems, ICompositionHost host, DocumentEditSite site)
            {
            }

            public void SelectionChanged(IEnumerable<IViewModel> selectedItems, ICompositionHost host, DocumentEditSite site)
            {
            }

            public void Detach()
            {
                _clearAction.Invoke();
            }
        }
    }
}
