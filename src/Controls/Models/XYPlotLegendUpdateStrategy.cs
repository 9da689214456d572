using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	//This is the code that is responsible for updating the plot legend visibility: it is shown once there are two plots
	//and hidden again when fewer than two remain.
	public class XYPlotLegendUpdateStrategy : IGraphPlotNotificationStrategy
	{
		public XYPlotLegendUpdateStrategy(XYGraphModel graph)
		{
			_xyGraphModel = graph;
		}

		public void InitializePlotList()
		{
			// This must run before PlotAdded or PlotRemoved, because those use this list.
			_plots = new List<HmiGraphPlotModel>(_xyGraphModel.HmiPlots);
		}

		public void PlotAdded(HmiGraphPlotModel plot)
		{
			_plots.Add(plot);

			// The check is for exactly two, so the legend is shown only on the change from one
			// plot to two, not on each later add.
			if (_plots.Count == 2)
			{
				UpdatePlotLegendVisibilityInTopLevelTransaction(true);
			}
		}

		public void PlotRemoved(HmiGraphPlotModel plot)
		{
			_plots.Remove(plot);

			// Hide the plot legend when < 2 dynamic plots
			if (_plots.Count < 2)
			{
				UpdatePlotLegendVisibilityInTopLevelTransaction(false);
			}
		}

		private void UpdatePlotLegendVisibilityInTopLevelTransaction(bool visible)
		{
			// This is a separate top-level transaction, tagged so the change can be told apart
			// from edits made by the user.
			_xyGraphModel.TransactionManager.TransactTopLevel("update plot legend visibility", TransactionPurpose.DataChange,
				() =>
				{
					if (_xyGraphModel.TransactionManager != null)
					{
						_xyGraphModel.TransactionManager.ActiveCompositeTransaction.AddTag(new BasicTag("AutoUpdateGraphTag"));
						UpdatePlotLegendVisibility(visible);
					}
				});
		}

		private void UpdatePlotLegendVisibility(bool visible)
		{
			// If the graph has no legend follower, nothing happens.
			var plotLegend = _xyGraphModel.FollowerControls.OfType<HmiGraphPlotLegendModel>().FirstOrDefault();
			if (plotLegend != null)
			{
				plotLegend.Visible = visible;
			}
		}

		private readonly XYGraphModel _xyGraphModel;
		private List<HmiGraphPlotModel> _plots;
	}
}
