using System.Collections.Generic;
using System.Windows.Data;
using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Restricted;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Commands
{
	/// <summary>
	/// PropertySymbolCommand with the ability to override ShellSelectionRelayCommand's CanExecuteHandler
	/// Allows you to pass in another handler to the default   
	/// </summary>
	public class DynamicCanExecutePropertySymbolCommand : PropertySymbolCommand
	{
		/// <summary>
		/// Called in place of the base CanExecute; every constructor sets it, and it is not checked
		/// for null.
		/// </summary>
		private readonly ShellSelectionRelayCommand.CanExecuteHandler _canExecuteHandler;

		/// <summary>
		/// Creates a ShellSelectionCommand, bound to the provided PropertySymbol and ShellSelectionCommand's CanExecuteHandler
		/// </summary>
		/// <param name="targetProperty">The PropertySymbol used to map the command.</param>
		/// <param name="converter">If provided with a converter, the target property will be converted when the command
		/// is executed.</param>
		/// <param name="canExecuteHandler"> The CanExecuteHandler to override
		/// ShellSelectionCommand's CanExecute. </param>
		public DynamicCanExecutePropertySymbolCommand(PropertySymbol targetProperty, IValueConverter converter, ShellSelectionRelayCommand.CanExecuteHandler canExecuteHandler)
			: base(targetProperty, converter)
		{
			_canExecuteHandler = canExecuteHandler;
		}

		/// <summary>
		/// Creates a ShellSelectionCommand, bound to the provided PropertySymbol and ShellSelectionCommand's CanExecuteHandler.
		/// </summary>
		/// <param name="targetProperty">The PropertySymbol used to map the command.</param>
		/// <param name="canExecuteHandler"> The CanExecuteHandler to override
		/// ShellSelectionCommand's CanExecute. </param>
		public DynamicCanExecutePropertySymbolCommand(PropertySymbol targetProperty, ShellSelectionRelayCommand.CanExecuteHandler canExecuteHandler)
			: base(targetProperty)
		{
			_canExecuteHandler = canExecuteHandler;
		}

		/// <summary>
		/// Creates a ShellSelectionCommand, bound to the provided PropertySymbol and ShellSelectionCommand's CanExecuteHandler
		/// </summary>
		/// <param name="targetProperty">The PropertySymbol used to map the command.</param>
		/// <param name="propertySymbolDataModelCreator">The PropertySymbolDataModelFactory used to create the DataModel for this command.</param>
		/// <param name="converter">If provided with a converter, the target property will be converted when the command
		/// is executed.</param>
		/// <param name="canExecuteHandler"> The CanExecuteHandler to override
		/// ShellSelectionCommand's CanExecute. </param>
		public DynamicCanExecutePropertySymbolCommand(PropertySymbol targetProperty, PropertySymbolDataModelCreator propertySymbolDataModelCreator,
			IValueConverter converter, ShellSelectionRelayCommand.CanExecuteHandler canExecuteHandler)
			: base(targetProperty, propertySymbolDataModelCreator, converter)
		{
			_canExecuteHandler = canExecuteHandler;
		}

		/// <summary>
		/// Creates a ShellSelectionCommand, bound to the provided PropertySymbol and ShellSelectionCommand's CanExecuteHandler.
		/// </summary>
		/// <param name="targetProperty">The PropertySymbol used to map the command.</param>
		/// <param name="propertySymbolDataModelCreator">The PropertySymbolDataModelFactory used to create the DataModel for this command.</param>
		/// <param name="canExecuteHandler"> The CanExecuteHandler to override
		/// ShellSelectionCommand's CanExecute. </param>
		public DynamicCanExecutePropertySymbolCommand(PropertySymbol targetProperty, PropertySymbolDataModelCreator propertySymbolDataModelCreator,
			ShellSelectionRelayCommand.CanExecuteHandler canExecuteHandler)
			: base(targetProperty, propertySymbolDataModelCreator)
		{
			_canExecuteHandler = canExecuteHandler;
		}

		/// <summary>
		/// Determines if this command can be executed based on the provided selection.
		/// </summary>
		/// <param name="parameter">The parameter for this particular command instance.</param>
		/// <param name="selection">The selection on which to operate upon.</param>
		/// <param name="host">The composition host.</param>
		/// <param name="site">The document edit site.</param>
		/// <returns>True if this command should be enabled with the provied selection, false otherwise.</returns>
		public override bool CanExecute(ICommandParameter parameter, IEnumerable<IViewModel> selection,
			ICompositionHost host, DocumentEditSite site)
		{
			// Base enable logic is replaced entirely: the result comes only from the supplied
			// handler, so a null handler throws here.
			return _canExecuteHandler.Invoke(parameter, selection, host, site);
		}
	}
}
