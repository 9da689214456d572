using NationalInstruments.Core;
using NationalInstruments.Design;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// Defines the interface for the screen canvas model, containing the image path and background color.
	/// </summary>
	public interface IBackgroundCanvasModel : ICanvasModel
	{
		/// <summary>
		/// Defines the image path.
		/// </summary>
		string ImagePath { get; set; }

		/// <summary>
		/// Defines the background color.
		/// </summary>
		SMBrush BackgroundColor { get; set; }
	}
}
