using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// A set of useful methods to initialize the screenSurfaceCanvas.
	/// </summary>
	public static class ScreenSurfaceHelpers
    {
		/// <summary>
		/// Get or sets state of whether to show smart guides
		/// while manipulating objects.
		/// </summary>
		public static bool ShowSmartGuides
		{
			// The preference is stored under the ScreenSurfaceCanvas type and defaults to true
			// when it has never been set.
			get { return PreferencesHelper.GetPreference<bool>(typeof(ScreenSurfaceCanvas), "PanelShowSmartGuides", true); }
			set { PreferencesHelper.SetPreference(typeof(ScreenSurfaceCanvas), "PanelShowSmartGuides", value); }
		}

		/// <summary>
		/// Initializes all grid alignment properties for the given <see cref="ScreenSurfaceCanvas"/>.
		/// </summary>
		/// <param name="screenSurfaceCanvas">The <see cref="ScreenSurfaceCanvas"/> this helper method will apply to.</param>
		public static void InitializeGridAlignment(this ScreenSurfaceCanvas screenSurfaceCanvas)
		{
			// Set grid related properties
			DesignerSurfaceProperties.SetCanSnapToGrid(screenSurfaceCanvas, false);
			// Object snapping is allowed here, but whether it is on follows the smart-guide
			// preference below.
			DesignerSurfaceProperties.SetCanSnapToObjects(screenSurfaceCanvas, true);
			DesignerSurfaceProperties.SetSnapToGrid(screenSurfaceCanvas, true);
			// The preference is read once per call, so a later change reaches a canvas only when
			// this method runs again.
			DesignerSurfaceProperties.SetSnapToObjects(screenSurfaceCanvas, ShowSmartGuides);
			DesignerSurfaceProperties.SetShowLeftSnaplines(screenSurfaceCanvas, ShowSmartGuides);
			DesignerSurfaceProperties.SetShowRightSnaplines(screenSurfaceCanvas, ShowSmartGuides);
			DesignerSurfaceProperties.SetShowTopSnaplines(screenSurfaceCanvas, ShowSmartGuides);
			DesignerSurfaceProperties.SetShowBottomSnaplines(screenSurfaceCanvas, ShowSmartGuides);
			DesignerSurfaceProperties.SetShowVerticalCenterSnaplines(screenSurfaceCanvas, ShowSmartGuides);
			DesignerSurfaceProperties.SetShowHorizontalCenterSnaplines(screenSurfaceCanvas, ShowSmartGuides);
			DesignerSurfaceProperties.SetShowGridlines(screenSurfaceCanvas, false);
			// A 1x1 grid with grid snapping on keeps positions on whole units while no gridlines
			// are shown.
			DesignerSurfaceProperties.SetSnapToGridSize(screenSurfaceCanvas, new SMSize(1f, 1f));
		}
    }
}
