using System;
using System.Linq;
using System.Windows.Media;
using NationalInstruments.Core;
using NationalInstruments.DataValues;
using NationalInstruments.Controls.Rendering;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DataInfrastructure;
using NationalInstruments.DataInfrastructure.Descriptors;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	/// <summary>
	/// 
	/// This helper class handles the graph plot colors - in particular it is responsible for getting most commonly used colors, and for getting
	/// colors that most strongly contrast with one another
	/// 
	/// </summary>
	public static class PlotColorHelper
	{
		private static LinePlotRenderer[] CustomRenderers { get; } =
		{
			LineRendererFromColor(Color.FromArgb(255, 234, 66, 37)),
			LineRendererFromColor(Color.FromArgb(255, 230, 205, 0)),
			LineRendererFromColor(Color.FromArgb(255, 90, 197, 157)),
			LineRendererFromColor(Color.FromArgb(255, 31, 49, 69)),
			LineRendererFromColor(Color.FromArgb(255, 146, 151, 175)),
			LineRendererFromColor(Color.FromArgb(255, 187, 6, 255)),
			LineRendererFromColor(Color.FromArgb(255, 208, 0, 104)),
			LineRendererFromColor(Color.FromArgb(255, 99, 234, 212)),
			LineRendererFromColor(Color.FromArgb(255, 62, 178, 212)),
			LineRendererFromColor(Color.FromArgb(255, 67, 134, 87)),
			LineRendererFromColor(Color.FromArgb(255, 211, 78, 71)),
			LineRendererFromColor(Color.FromArgb(255, 84, 195, 0)),
			LineRendererFromColor(Color.FromArgb(255, 97, 97, 99)),
			LineRendererFromColor(Color.FromArgb(255, 25, 76, 98)),
			LineRendererFromColor(Color.FromArgb(255, 247, 158, 0)),
			LineRendererFromColor(Color.FromArgb(255, 183, 30, 23))
		};

		/// <summary>
		/// Returns the brush that would be needed to make this plot a custom color in the pallete.
		/// </summary>
		/// <param name="graphModel"></param>
		/// <param name="plot"></param>
		/// <returns></returns>
		public static SMBrush GetHmiGraphPlotColor(this HmiGraphModel graphModel, HmiGraphPlotModel plot)
		{
			var color = plot.Renderer.GetRendererBrush();
			if (color == null && !plot.IsDefaultPlot)
			{
				// With more plots than colours, each plot uses its own index, wrapped. Otherwise
				// it takes the first colour no plot uses yet.
				var index = graphModel.Plots.Count > CustomRenderers.Length ? graphModel.Plots.IndexOf(plot) : GetFirstUnusedRenderer(graphModel);
				// The modulo handles both an index past the palette and an unused index equal to
				// the palette length. For example, index 17 picks colour 1.
				color = SMBrush.FromBrush(CustomRenderers[index%CustomRenderers.Length].Stroke);
			}
			return color;
		}

		/// <summary>
		/// Gets the index of the first color not being used in the graph.
		/// </summary>
		/// <param name="graphModel"></param>
		/// <returns></returns>
		private static int GetFirstUnusedRenderer(HmiGraphModel graphModel)
		{
			var colorIndex = 0;
			// This always ends, because it passes every index held by a plot. With all 16 colours
			// in use it returns 16, which wraps to 0.
			while (graphModel.HmiPlots.Any(p => GetPlotRendererColorIndex(p) == colorIndex))
			{
				++colorIndex;
			}
			return colorIndex;
		}


		public static LinePlotRenderer LineRendererFromColor(Color color)
		{
			var newRenderer = new LinePlotRenderer { Stroke = new SolidColorBrush(color) };
			// The renderer is frozen, so the shared static brushes are read-only and can be used
			// across threads.
			newRenderer.Freeze();
			return newRenderer;
		}

		private static int GetPlotRendererColorIndex(HmiGraphPlotModel plot)
		{
			var usedBrush = plot.Renderer.GetRendererBrush();
			// This returns -1 when the plot's brush is not a palette colour.
			return CustomRenderers.FindIndex(r => Equals(SMBrush.FromBrush(r.Stroke), usedBrush));
		}

		/// <summary>
		/// Returns the renderer at the given position. 
		/// Modulates the index to prevent index out of range.
		/// </summary>
		/// <param name="position"></param>
		/// <returns></returns>
		internal static LinePlotRenderer GetRendererAt(int position)
		{
			// For example, position 20 gives colour 4. A negative position would throw.
			return CustomRenderers[position % CustomRenderers.Length];
		}
	}
}
