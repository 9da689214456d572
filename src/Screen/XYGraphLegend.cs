using System;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.Common;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// XYGraphLegend modifies the OotB Legend to ignore certain Plots.
	/// </summary>
	public class XYGraphLegend : Legend
	{
		/// <summary>
		/// Constructor sets style to match the Legend control.
		/// </summary>
		public XYGraphLegend()
		{
			// Use the Legend style rather than looking one up for this type
			SetResourceReference(StyleProperty, typeof(Legend));
		}

		/// <inheritdoc/>
		protected override bool ItemsFilter(object item)
		{
			// want to use base functionality as well as our own
			return base.ItemsFilter(item) && NotPlaceholderPlot(item as IPlot);
		}

		/// <summary>
		/// Filter out placeholder plots.
		/// </summary>
		/// <param name="plot">The plot to check.</param>
		/// <remarks>This method only filters out the placeholder plot based on its index.</remarks>
		private static bool NotPlaceholderPlot(IPlot plot)
		{
			// A plot at index 0 is treated as the placeholder. Items that are not plots are kept,
			// leaving them to the base filter.
			return plot == null || plot.Index != 0;
		}
	}
}
