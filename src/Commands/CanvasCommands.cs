using Microsoft.Win32;
using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Design;
using NationalInstruments.SourceModel.Providers;
using NationalInstruments.Restricted;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace NationalInstruments.Hmi.Core.Commands
{
	/// <summary>
	/// Holds the commands for HMI Canvas-Related Properties
	/// </summary>
	public static class CanvasCommands
	{
		/// <summary>
		/// The set background color command for the screen background
		/// </summary>
		public static readonly PropertySymbolCommand ScreenBackgroundBrushCommand;

		/// <summary>
		/// The set background color command for objects
		/// </summary>
		public static readonly PropertySymbolCommand BackgroundBrushCommand;

		/// <summary>
		/// The command for setting an image path
		/// </summary>
		public static readonly ISelectionCommand SetImagePathCommand;

		/// <summary>
		/// The command for removing an image path
		/// </summary>
		public static readonly ISelectionCommand RemoveImagePathCommand;
		
		/// <summary>
		/// The command for setting the path of the current screen
		/// </summary>
		public static readonly ICommandEx SetBackgroundImagePathCommand;

		/// <summary>
		/// The command for removing the background image path from the current
		/// screen
		/// </summary>
		public static readonly ICommandEx RemoveBackgroundImagePathCommand;

		/// <summary>
		/// The command for setting the screen width.
		/// </summary>
		public static readonly PropertySymbolCommand ScreenWidthCommand;

		/// <summary>
		/// The command for setting the screen height.
		/// </summary>
		public static readonly PropertySymbolCommand ScreenHeightCommand;

		static CanvasCommands()
		{
			// Each readonly field is assigned through an out parameter, which is allowed only
			// because this is the static constructor.
			InitializeScreenBackgroundBrushCommand(out ScreenBackgroundBrushCommand);
			InitializeBaseBackgroundBrushCommand(out BackgroundBrushCommand);
			InitializeSetImagePathCommand(out SetImagePathCommand);
			InitializeRemoveImagePathCommand(out RemoveImagePathCommand);
			InitializeSetBackgroundImagePathCommand(out SetBackgroundImagePathCommand);
			InitializeRemoveBackgroundImagePathCommand(out RemoveBackgroundImagePathCommand);
			InitializeScreenWidthCommand(out ScreenWidthCommand);
			InitializeScreenHeightCommand(out ScreenHeightCommand);
		}

		#region Commands

		/// <summary>
		/// Execute Handler for setting a background image path
		/// </summary>
		/// <param name="parameter">The command parameter</param>
		/// <param name="selection">The current selection</param>
		/// <param name="host">The host</param>
		/// <param name="site">The active site</param>
		public static void OnSetImagePath(
		ICommandParameter parameter,
		IEnumerable<IViewModel> selection,
		ICompositionHost host,
		DocumentEditSite site)
		{
			string fileName;
			if (GetFilePath(out fileName))
			{
				SetImagePath(selection, site, fileName);
			}
		}

		/// <summary>
		/// Execute handler for setting the screen's image path
		/// </summary>
		/// <param name="parameter">The command parameter</param>
		/// <param name="host">The host</param>
		/// <param name="site">The active site</param>
		public static void OnSetScreenBackgroundImagePath(
		   ICommandParameter parameter,
		   ICompositionHost host,
		   DocumentEditSite site)
		{
			string fileName;
			if (GetFilePath(out fileName))
			{
				SetImagePath(null, site, fileName);
			}
		}

		/// <summary>
		/// Whether or not the selection is elligable to the remove
		/// image path command
		/// </summary>
		/// <param name="parameter">The command parameter</param>
		/// <param name="selection">The current selection</param>
		/// <param name="host">The host</param>
		/// <param name="site">The active site</param>
		/// <returns>Whether or not the selection is elligable to the remove
		/// image path command</returns>
		private static bool CanRemoveImagePath(
		   ICommandParameter parameter,
		   IEnumerable<IViewModel> selection,
		   ICompositionHost host,
		   DocumentEditSite site)
		{
			bool returnVal = false;
			IList<IViewModel> selectionList = selection as IList<IViewModel> ?? selection.ToList();
			// True when at least one selected canvas has a non-empty image path; non-canvas items
			// are ignored, and an empty selection yields false.
			foreach (BackgroundCanvasViewModel backingValue in selectionList.OfType<BackgroundCanvasViewModel>())
			{
				if (!string.IsNullOrEmpty(((IBackgroundCanvasModel)backingValue.Model).ImagePath))
				{
					returnVal = true;
				}
			}

			return returnVal;
		}

		/// <summary>
		/// Execute Handler for remove a background image path
		/// </summary>
		/// <param name="parameter">The command parameter</param>
		/// <param name="selection">The current selection</param>
		/// <param name="host">The host</param>
		/// <param name="site">The active site</param>
		internal static void OnRemoveImagePath(
		   ICommandParameter parameter,
		   IEnumerable<IViewModel> selection,
		   ICompositionHost host,
		   DocumentEditSite site)
		{
			// Materialized once so the selection is not enumerated twice, for the transaction
			// owner and for the loop. Unlike SetImagePath there is no empty check, so First throws
			// on an empty selection; CanRemoveImagePath returns false in that case, which keeps
			// the command disabled.
			IEnumerable<IViewModel> selectionList = selection as IList<IViewModel> ?? selection.ToList();
			using (IActiveTransaction transaction = selectionList.Select(
				s => (Element)s.Model).First().TransactionManager.BeginTransaction("Setting Image Path", TransactionPurpose.UserNoHistory))
			{
				foreach (BackgroundCanvasViewModel backingValue in selectionList.OfType<BackgroundCanvasViewModel>())
				{
					((IBackgroundCanvasModel)backingValue.Model).ImagePath = string.Empty;
				}

				transaction.Commit();
			}
		}

		/// <summary>
		/// Execute handler for removing the screen's background image path
		/// </summary>
		/// <param name="parameter">The command parameter</param>
		/// <param name="host">The host</param>
		/// <param name="site">The active site</param>
		public static void OnRemoveScreenBackgroundImagePath(
		   ICommandParameter parameter,
		   ICompositionHost host,
		   DocumentEditSite site)
		{
			// Only the first active editor is considered; if it is not a screen document the
			// command does nothing.
			BaseScreenDocument document = site.ActiveEditors.FirstOrDefault()?.Document as BaseScreenDocument;
			if (document != null)
			{
				using (
					IActiveTransaction transaction =
						document.Screen.TransactionManager.BeginTransaction(
							"Setting Image Path",
							TransactionPurpose.UserNoHistory))
				{
					// An empty string, not null, marks "no image", which matches the IsNullOrEmpty
					// checks used to enable the remove commands.
					document.Screen.ScreenSurface.ImagePath = string.Empty;
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Can Execute handler for determining if the remove screen
		/// background image command is elligable.
		/// </summary>
		/// <param name="parameter">The command parameter.</param>
		/// <param name="host">The host.</param>
		/// <param name="site">The site.</param>
		/// <returns>Whether or not the command is elligable to execute</returns>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Command validates the value.")]
		private static bool CanRemoveScreenBackgroundImagePath(
			ICommandParameter parameter,
			ICompositionHost host,
			DocumentEditSite site)
		{
			bool returnVal = false;
			// Guards against ActiveEditors being null before calling FirstOrDefault on it, which
			// would otherwise throw.
			if (site.ActiveEditors != null)
			{
				BaseScreenDocument document = site.ActiveEditors.FirstOrDefault()?.Document as BaseScreenDocument;
				if (document != null)
				{
					returnVal = !string.IsNullOrEmpty(document.Screen.ScreenSurface.ImagePath);
				}
			}

			// Removal needs both an existing image path and an unlocked active screen.
			return returnVal && CanExecuteScreenPropertyCommands(parameter, host, site);
		}

		#endregion Commands

		#region Helper Methods
		/// <summary>
		/// Helpers for getting an image path
		/// </summary>
		/// <param name="fileName">The image file name</param>
		/// <returns>Whether or not the image path is found</returns>
		private static bool GetFilePath(
			out string fileName)
		{
			OpenFileDialog ofd = new OpenFileDialog
			{
				Filter = LocalizedStrings.CanvasCommands_GetFilePath_FilterString + "|*.png;*.bmp;*.jpg",
				Title = LocalizedStrings.CanvasCommands_GetFilePath_DialogTitle,
				CheckFileExists = true
			};
			// ShowDialog returns a nullable bool, so only an explicit true counts as a choice;
			// cancel or closing the dialog gives false or null.
			bool? dlgResult = ofd.ShowDialog();
			// The file name is assigned even on cancel, so callers must check the return value
			// before using it.
			fileName = ofd.FileName;
			return dlgResult == true;
		}

		/// <summary>
		/// Sets an image path for a given selection
		/// </summary>
		/// <param name="selection">The selection</param>
		/// <param name="site">The active site</param>
		/// <param name="fileName">The image file path to set</param>
		internal static void SetImagePath(IEnumerable<IViewModel> selection, DocumentEditSite site, string fileName)
		{
			// A null selection is kept as null rather than enumerated, because ToList on null
			// would throw; both null and empty fall through to the screen surface branch below.
			IEnumerable<IViewModel> selectionList = selection == null ? null : selection as IList<IViewModel> ?? selection.ToList();
			// Null or empty selection means the target is the screen itself, which is how
			// OnSetScreenBackgroundImagePath reaches the screen by passing null.
			if (selectionList == null || selectionList.IsEmpty())
			{
				BaseScreenDocument document = GetScreenDocumentFromSite(site);
				if (document == null)
				{
					// No active screen document, so there is nothing to update and no transaction
					// is opened.
					return;
				}

				using (
					IActiveTransaction transaction =
						document.Screen.TransactionManager.BeginTransaction(
							"Setting Image Path",
							TransactionPurpose.UserNoHistory))
				{
					document.Screen.ScreenSurface.ImagePath = fileName;
					transaction.Commit();
				}
			}
			else
			{
				// The transaction comes from the manager of the first selected element, so every
				// selected item must share that manager and every view model's Model must be an
				// Element, or the cast throws. The list is non-empty here, so First cannot fail.
				using (IActiveTransaction transaction = selectionList.Select(
					s => (Element)s.Model).First().TransactionManager.BeginTransaction("Setting Image Path", TransactionPurpose.UserNoHistory))
				{
					// Selected items that are not BackgroundCanvasViewModel are skipped silently;
					// a selection with none of them still opens and commits an empty transaction.
					foreach (BackgroundCanvasViewModel backingValue in selectionList.OfType<BackgroundCanvasViewModel>())
					{
						((IBackgroundCanvasModel)backingValue.Model).ImagePath = fileName;
					}

					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Get the current screen document from a site.
		/// </summary>
		/// <param name="site">The current site</param>
		/// <returns>Returns the screen document if one exists, otherwise null.</returns>
		private static BaseScreenDocument GetScreenDocumentFromSite(DocumentEditSite site)
		{
			return site.ActiveEditors?.FirstOrDefault()?.Document as BaseScreenDocument;
		}

		/// <summary>
		/// Gets a boolean indicating whether or not the commands that work
		/// on the screen are also able to execute on a selected screen.
		/// </summary>
		/// <param name="parameter">The parameter for the command</param>
		/// <param name="selection">The current selection</param>
		/// <param name="host">The project host</param>
		/// <param name="site">The active site</param>
		/// <returns>A boolean indicating whether or not the screen commands are allowed to execute</returns>
		// Conform to framework delegate.
		private static bool CanExecuteSelectedScreenPropertyCommands(
			ICommandParameter parameter,
			IEnumerable<IViewModel> selection,
			ICompositionHost host,
			DocumentEditSite site)
		{
			// Drops the selection argument so the same screen-level rule can serve as a
			// selection-based can-execute delegate.
			return CanExecuteScreenPropertyCommands(parameter, host, site);
		}

		/// <summary>
		/// Gets a boolean indicating whether or not the commands that work
		/// on the screen are also able to execute on a selected screen.
		/// </summary>
		/// <param name="parameter">The parameter for the command</param>
		/// <param name="host">The project host</param>
		/// <param name="site">The active site</param>
		/// <returns>A boolean indicating whether or not the screen commands are allowed to execute</returns>
		public static bool CanExecuteScreenPropertyCommands(
			ICommandParameter parameter,
			ICompositionHost host,
			DocumentEditSite site)
		{
			BaseScreenDocument document = GetScreenDocumentFromSite(site);
			// Screen commands are disabled when no screen document is active or when that document
			// is locked.
			return document != null && !document.IsLocked;
		}
		#endregion

		#region Initialize Commands
		#region Screen Background Brush Command

		private static void InitializeScreenBackgroundBrushCommand(
			out PropertySymbolCommand screenBackgroundBrushCommand)
		{
			// SupportsEmptySelection lets this command act on the screen when nothing is selected,
			// and its can-execute check is the unlocked-screen rule rather than anything about the
			// selection.
			screenBackgroundBrushCommand =
				new ScreenPropertySymbolCommand(
					ScreenSurfaceModel.BackgroundColorSymbol,
					UIModelPropertySymbolDataModel.GetCreator(),
					null,
					CanExecuteSelectedScreenPropertyCommands)
				{
					LabelTitle =
						LocalizedStrings.CanvasCommands_ScreenBackgroundBrushCommand_LabelTitle,
					SupportsEmptySelection = true,
					UniqueId = "NI.CanvasCommands:ScreenBackgroundBrushCommand",
					Converter = new BrushToSMBrushConverter { ConvertToSMBrush = false }
				};
		}

		#endregion Screen Background Brush Command

		#region Background Brush Command

		private static void InitializeBaseBackgroundBrushCommand(
			out PropertySymbolCommand baseBackgroundBrushCommand)
		{
			// No can-execute delegate is given here, unlike the screen commands, so locking is not
			// checked by this class for object backgrounds.
			baseBackgroundBrushCommand =
				new PropertySymbolCommand(
						BackgroundCanvasModel.BackgroundColorSymbol,
						UIModelPropertySymbolDataModel.GetCreator())
					{
						LabelTitle =
							LocalizedStrings.CanvasCommands_BackgroundBrushCommand_LabelTitle,
						UniqueId = "NI.ShapeCommands:FillBrushCommand",
						Weight = 1.2,
						Converter = new BrushToSMBrushConverter
							{ ConvertToSMBrush = false }
					}
			;
		}

		#endregion Background Brush Command

		#region Set Image Path Command

		private static void InitializeSetImagePathCommand(
			out ISelectionCommand setImagePathCommand)
		{
			setImagePathCommand = new ShellSelectionRelayCommand(OnSetImagePath)
			{
				LabelTitle =
					LocalizedStrings.CanvasCommands_SetImagePathCommand_LabelTitle,
				LargeImageSource = ResourceHelpers.LoadImage(
					typeof(ImageCommands),
					"SourceModel/Design/Resources/SetEmbeddedImageData_32x32.png"),
				SmallImageSource = ResourceHelpers.LoadImage(
					typeof(ImageCommands),
					"SourceModel/Design/Resources/SetEmbeddedImageData_16x16.png"),
				PopupMenuParent = MenuPathCommands.RootMenu,
				UIType = "button",
				UniqueId = "NI.ImageCommands:SetImagePathCommand",
				Weight = 1
			};
		}

		#endregion Set Image Path Command

		#region Remove Image Path Command

		private static void InitializeRemoveImagePathCommand(
			out ISelectionCommand removeImagePathCommand)
		{
			// Paired with CanRemoveImagePath so the command is enabled only when some selected
			// canvas already has an image.
			removeImagePathCommand = new ShellSelectionRelayCommand(OnRemoveImagePath, CanRemoveImagePath)
			{
				LabelTitle =
					LocalizedStrings.CanvasCommands_RemoveImagePathCommand_LabelTitle,
				LargeImageSource = ResourceHelpers.LoadImage(
					typeof(CanvasCommands),
					"/Resources/RemoveEmbeddedImageData_32x32.png"),
				SmallImageSource = ResourceHelpers.LoadImage(
					typeof(CanvasCommands),
					"/Resources/RemoveEmbeddedImageData_16x16.png"),
				PopupMenuParent = MenuPathCommands.RootMenu,
				UIType = "button",
				UniqueId = "NI.ImageCommands:RemoveImagePathCommand",
				Weight = 1.1
			};
		}

		#endregion Remove Image Path Command

		#region Screen Background Image Path Commands

		private static void InitializeSetBackgroundImagePathCommand(
			out ICommandEx setBackgroundImagePathCommand)
		{
			// Acts on the screen, not the selection, so it uses the plain relay command with the
			// unlocked-screen check.
			setBackgroundImagePathCommand = new ShellRelayCommand(
				OnSetScreenBackgroundImagePath,
				CanExecuteScreenPropertyCommands)
			{
				LabelTitle =
					LocalizedStrings.CanvasCommands_SetBackgroundImagePathCommand_LabelTitle,
				LargeImageSource = ResourceHelpers.LoadImage(
					typeof(ImageCommands),
					"SourceModel/Design/Resources/SetEmbeddedImageData_32x32.png"),
				SmallImageSource = ResourceHelpers.LoadImage(
						typeof(ImageCommands),
						"SourceModel/Design/Resources/SetEmbeddedImageData_16x16.png"),
				UIType = "button",
				UniqueId = "NI.ImageCommands:SetBackgroundImagePathCommand"
			};
		}

		private static void InitializeRemoveBackgroundImagePathCommand(
			out ICommandEx removeBackgroundImagePathCommand)
		{
			removeBackgroundImagePathCommand = new ShellRelayCommand(
				OnRemoveScreenBackgroundImagePath,
				CanRemoveScreenBackgroundImagePath)
			{
				LabelTitle =
						LocalizedStrings.CanvasCommands_RemoveBackgroundImagePathCommand_LabelTitle,
				LargeImageSource = ResourceHelpers.LoadImage(
					typeof(CanvasCommands),
					"/Resources/RemoveEmbeddedImageData_32x32.png"),
				SmallImageSource = ResourceHelpers.LoadImage(
					typeof(CanvasCommands),
					"/Resources/RemoveEmbeddedImageData_16x16.png"),
				UIType = "button",
				UniqueId = "NI.ImageCommands:RemoveBackgroundImagePathCommand"
			};
		}

		#endregion Screen Background Image Path Commands

		#region Width Command

		private static void InitializeScreenWidthCommand(
			out PropertySymbolCommand screenWidthCommand)
		{
			// FloatConverter shows the float width as a whole number and writes edits back as a
			// float.
			screenWidthCommand =
				new ScreenPropertySymbolCommand(
					VisualModel.WidthSymbol,
					UIModelPropertySymbolDataModel.GetCreator(),
					new FloatConverter(),
					CanExecuteSelectedScreenPropertyCommands)
				{
					LabelTitle =
						LocalizedStrings.CanvasCommands_ScreenWidthCommand_LabelTitle,
					SupportsEmptySelection = true,
					UniqueId = "NI.ScreenCommands:SetScreenWidthCommand"
				};
		}

		#endregion Width Command

		#region Height Command

		private static void InitializeScreenHeightCommand(
			out PropertySymbolCommand screenHeightCommand)
		{
			screenHeightCommand =
				new ScreenPropertySymbolCommand(
					VisualModel.HeightSymbol,
					UIModelPropertySymbolDataModel.GetCreator(),
					new FloatConverter(),
					CanExecuteSelectedScreenPropertyCommands)
				{
					LabelTitle =
						LocalizedStrings.CanvasCommands_ScreenHeightCommand_LabelTitle,
					SupportsEmptySelection = true,
					UniqueId = "NI.ScreenCommands:SetScreenHeightCommand"
				};
		}

		#endregion Height Command
		#endregion Initialize Commands

		#region Converters
		/// <summary>
		/// Converts a float to a uint
		/// </summary>
		[ValueConversion(typeof(uint), typeof(float))]
		private class FloatConverter : IValueConverter
		{
			/// <summary>
			/// Reads the stored screen dimension as a whole number for display: the value may
			/// arrive wrapped in a ValueExpression or as a bare boxed float, and either way the
			/// fraction is dropped, so 800.7 shows as 800. The unboxing casts require a boxed float
			/// exactly; a boxed double or int throws InvalidCastException, which is not caught
			/// here.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				try
				{
					ValueExpression valueExpression = value as ValueExpression;
					return (uint)(valueExpression != null ? (float)valueExpression.Value : (float)value);
				}
				catch (OverflowException)
				{
					// Only overflow is mapped to uint.MaxValue; in the default unchecked context a
					// float-to-uint cast does not throw, so this path is reached only when the
					// cast is checked.
					return uint.MaxValue;
				}
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// The parameter must be a boxed uint, or the unboxing throws; the result is
				// widened back to float, so a typed 1024 is written to the model as 1024.0.
				return (float)(uint)value;
			}
		}
		#endregion Converters
	}
}
