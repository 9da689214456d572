using System.Windows;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// Common Surface View Property used by of all InstrumentDesign screen surfaces.
	/// </summary>
	public static class ScreenSurfaceViewProperties
	{
		/// <summary>
		///  
		///  The Model Identifier.
		///  
		///  Specifies the unique identifier being used in runtime for look up.
		///  This is unique separately for the instrument specification and control model collections. 
		/// 
		/// </summary>
		public static readonly DependencyProperty ModelIdentifierProperty =
			DependencyProperty.RegisterAttached("ModelIdentifier", typeof(string), typeof(FrameworkElement), new PropertyMetadata(null));
		
		/// <summary>
		/// Gets the Model identifier.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <returns>The model identifier of the view.</returns>
		public static string GetModelIdentifier(FrameworkElement view)
		{
			// Returns null when no identifier has been set, which is the registered default.
			return (string)view.GetValue(ModelIdentifierProperty);
		}

		/// <summary>
		/// Sets the model identifier.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="value">The value.</param>
		public static void SetModelIdentifier(FrameworkElement view, string value)
		{
			// The identifier should be unique within its own collection (instrument specification
			// or control models), since runtime lookup uses it.
			view.SetValue(ModelIdentifierProperty, value);
		}
	}
}
