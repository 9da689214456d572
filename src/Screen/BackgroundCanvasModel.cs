using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;
using System;
using System.IO;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// Defines the canvas model for the screen.
	/// </summary>
	public class BackgroundCanvasModel : CanvasModel, IBackgroundCanvasModel
	{
		/// <summary>
		/// The variable used to name the ImagePath
		/// </summary>
		public const String ImagePathName = "BackgroundImagePath";

		/// <summary>
		/// The variable used to name the background color
		/// </summary>
		public const String BackgroundColorName = "BackgroundColor";
		
		/// <summary>
		/// The image path symbol. This property is where the image is stored for use on the front panel.
		/// </summary>
		public static readonly PropertySymbol ImagePathSymbol = ExposePropertySymbol<BackgroundCanvasModel>(ImagePathName, string.Empty);

		/// <summary>
		/// The background color property's PropertySymbol.
		/// </summary>
		public static readonly PropertySymbol BackgroundColorSymbol = ExposePropertySymbol<BackgroundCanvasModel>(BackgroundColorName, new SMSolidColorBrush(SMColors.Transparent));

		/// <summary>
		/// The image path or resource ID
		/// </summary>
		public string ImagePath
		{
			// The default is an empty string, so callers can treat an unset path as empty rather
			// than null.
			get { return this.ImmediateValueOrDefault<string>(ImagePathSymbol); }
			set { this.SetOrReplaceImmediateValue(ImagePathSymbol, value); }
		}

		/// <summary>
		/// The backgroind color property value
		/// </summary>
		public SMBrush BackgroundColor
		{
			// When unset, the value defaults to a transparent solid brush, so the view's ToBrush
			// call gets a brush.
			get { return this.ImmediateValueOrDefault<SMBrush>(BackgroundColorSymbol); }
			set { this.SetOrReplaceImmediateValue(BackgroundColorSymbol, value); }
		}

		/// <summary>
		/// Returns the default value for a given property
		/// </summary>
		/// <param name="identifier">PropertySymbol for which to find the default value</param>
		/// <returns>default value for the specified property</returns>
		public override object DefaultValue(PropertySymbol identifier)
		{
			String name = identifier.Name;

			// Properties are matched by Name, so these names must equal the constants used to
			// register the symbols.
			if (name == ImagePathName)
			{
				return String.Empty;
			}

			// Background colour has no override here, so its default comes from the base class.
			return base.DefaultValue(identifier);
		}

		/// <summary>
		/// Get the property type for the specified property.
		/// </summary>
		/// <param name="identifier">identifier for the property whose type is requested.</param>
		/// <returns>System.Type corresponding to the specified property's type.</returns>
		/// <exception cref="System.ArgumentException">If the type cannot be determined.</exception>
		public override Type GetPropertyType(PropertySymbol identifier)
		{
			String name = identifier.Name;

			if (name == ImagePathName)
			{
				// The image path is typed as a path in the runtime type system, even though the
				// CLR property holds a string.
				return PFTypes.NITypeToRuntimeType(NITypes.Path);
			}
			if (name == BackgroundColorName)
			{
				return typeof(SMBrush);
			}
				
			// Names that are not handled here fall through to the base class, which may throw
			// ArgumentException.
			return base.GetPropertyType(identifier);
		}

		/// <summary>
		/// Create a background canvas.
		/// </summary>
		public BackgroundCanvasModel()
		{
		}
	}
}
