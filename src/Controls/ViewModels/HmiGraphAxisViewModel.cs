using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Data;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
	/// <summary>
	/// HMI Axis View Model
	/// </summary>
	public class HmiGraphAxisViewModel : CartesianAxisViewModel, IControlContextMenuHelper, IWaveformGraphAxisViewModel
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="model"></param>
		public HmiGraphAxisViewModel(HmiGraphAxisModel model)
			: base(model)
		{
			// The helper reads and writes this axis through IWaveformGraphAxisViewModel, so it is
			// created once per view model and kept for its lifetime.
			ResetRangeHelper = new ResetRangeWaveformHelper(this);
		}

		private HmiGraphModel GraphModel => (HmiGraphModel)Model.Owner;

		/// <summary>
		/// Flag to update the horizontal axis commands to be able to span a date
		/// </summary>
		protected virtual bool UpdateHorizontalAxisCommands => true;

		/// <summary>
		/// Create the command content for the axis.
		/// </summary>
		/// <param name="context"></param>
		public override void CreateCommandContent(ICommandPresentationContext context)
		{
			base.CreateCommandContent(context);
			using (context.AddConfigurationPaneContent())
			{
				if (UpdateHorizontalAxisCommands && AxisModel.Orientation == SMOrientation.Horizontal)
				{
					// Horizontal axes swap the standard format and limit groups for the
					// date-capable scale group built below.
					context.Remove(ConfigurationPaneCommands.FormatGroupCommand);

					ScaleCommandContentBuilder(context);

					context.Remove(GraphScaleCommands.ScaleLimitsGroupCommand);
				}

				RemoveAutoScaleCommandIfNecessary(context);
			}
		}

		/// <summary>
		/// Build out the scale commands
		/// </summary>
		/// <param name="context">The context.</param>
		protected virtual void ScaleCommandContentBuilder(ICommandPresentationContext context)
		{
			using (context.AddGroup(ConfigurationPaneCommands.ScaleGroupCommand))
			{
				context.Remove(GraphScaleCommands.CartesianAxisRangeMaximumCommand);
				context.Remove(GraphScaleCommands.CartesianAxisRangeMinimumCommand);

				context.Add(HmiAxisCommands.ShowDateFormatCommand, new CheckBoxFactory());
			}
		}

		private void RemoveAutoScaleCommandIfNecessary(ICommandPresentationContext context)
		{
			// Horizontal axes, and any axis while data is held, cannot be auto-scaled, since
			// auto-scaling would move the range away from the held data.
			if ((UpdateHorizontalAxisCommands && AxisModel.Orientation == SMOrientation.Horizontal) || OwningGraphModel.HoldingData)
			{
				context.Remove(GraphScaleCommands.SetAxisAutoScaleCommand);
			}
		}

		/// <summary>
		/// Set a property identified by the supplied dynamic property identifier object
		/// to the given value.
		/// </summary>
		/// <param name="identifier">An object that was once returned by a call to
		/// IDynamicPropertyService.RegisterSymbol that identifies the property.</param>
		/// <param name="value">An object that is the property's value.</param>
		protected override void SetProperty(PropertySymbol identifier, object value)
		{
			switch (identifier.Name)
			{
				case "Adjuster":
					// The command host is told about the adjuster as well as the element, so the
					// legend stays in step with the axis.
					ScaleLegendCommandHost.SetActualAdjuster(ProxiedElement, (RangeAdjuster)value);
					AxisModel.AxisBaseType.GetProperty("Adjuster").SetValue(ProxiedElement, value, null);
					break;
				default:
					base.SetProperty(identifier, value);
					break;
			}
		}

		/// <summary>
		/// Creates the control view for the provided axis type.
		/// </summary>
		/// <param name="axisType">Type of the axis.</param>
		/// <returns></returns>
		protected override ICartesianAxis CreateViewForType(Type axisType)
		{
			// Only double axes get the customized view; every other value type keeps the base
			// view.
			if (Type.GetTypeCode(axisType) != TypeCode.Double) { return base.CreateViewForType(axisType); }

			var axisDouble =
				new AxisDouble
				{
					InteractionMode = ScaleInteractionModes.HardwareEdit,
					MajorDivisions = new RangeLabeledDivisions(),
					MinorDivisions = new RangeDivisions(),
					MinorGridLines = new GridLines()
					{
						Stroke = new System.Windows.Media.SolidColorBrush(AxisModel.MinorGridLinesColor)
					}
				};

			SetAxisScaleInteractionMode(axisDouble);
			RegisterForDataMapperEventChanged(axisDouble);

			return axisDouble;
		}

		private void RegisterForDataMapperEventChanged(AxisDouble axis)
		{
			// A weak handler keeps the data mapper from holding this view model alive.
			WeakEventManager<IDataMapper, DataMapperChangedEventArgs>.AddHandler(axis.GetDataMapper(), nameof(IDataMapper.DataMapperChanged), DataMapperPropertyChanged);
		}

		private void DataMapperPropertyChanged(object sender, NationalInstruments.Controls.Data.DataMapperChangedEventArgs e)
		{
			// Only transform changes, such as pans and zooms, mark the graph as resettable; other
			// mapper changes are ignored.
			if (e.Source != NationalInstruments.Controls.Data.DataMapperChangedEventArgs.TransformSource) { return; }

			var graphModel = OwningGraphModel;
			// This returns early once the flag is set, so a preview transaction is not opened on
			// every transform.
			if(graphModel.CanReset)
			{
				return;
			}
			// A preview that is committed and discarded sets the flag without adding an undo step.
			using (var t = graphModel.TransactionManager.BeginTransaction("set can reset", TransactionPurpose.Preview))
			{
				graphModel.CanReset = true;
				t.CommitAndDiscardUnsafely();
			}
		}

		/// <summary>
		/// Graph Specific
		/// </summary>
		protected HmiGraphModel OwningGraphModel => (HmiGraphModel)Model.Owner;

		/// <summary>
		/// Set the scale interaction mode depending on if the axis is horizontal or not
		/// </summary>
		/// <param name="axisDouble">The axis double.</param>
		protected virtual void SetAxisScaleInteractionMode(AxisDouble axisDouble)
		{
			if (AxisModel.Orientation == SMOrientation.Horizontal)
			{
				axisDouble.InteractionMode = ScaleInteractionModes.Disabled;
			}
		}

		/// <summary>
		/// Should propagate range change.
		/// </summary>
		/// <param name="eventArgs">The event args.</param>
		/// <returns></returns>
		protected virtual bool ShouldPropagateRangeChange(EventArgs eventArgs)
		{
			return AxisModel.Orientation == SMOrientation.Vertical
				&& (((NationalInstruments.Controls.ValueChangedEventArgs<Range<double>>)eventArgs).Source == PropertyChangeSource.User || OwningGraphModel.HoldingData);
		}

		#region IContextMenuHelper Implementation

		/// <summary>
		/// Creates the context menu commands.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ShellCommandInstance> CreateContextMenuCommands()
		{
			return Enumerable.Empty<ShellCommandInstance>();
		}
		/// <summary>
		/// Filter context menu commands.
		/// </summary>
		/// <returns></returns>
		public virtual IEnumerable<string> FilterContextMenuCommands()
		{
			var filteredChartCommands = new List<string>
			{
				ScaleLegendCommandHost.ScaleLegendAddAxisCommandId,
				ScaleLegendCommandHost.ScaleLegendAddXAxisCommandId,
				ScaleLegendCommandHost.ScaleLegendMappingCommandId,
				ScaleLegendCommandHost.ScaleLegendLinearCommandId,
				ScaleLegendCommandHost.ScaleLegendLog10CommandId,
				GraphContextMenuManager.GraphToolsVisibilityCommandId
			};

			if (AxisModel.Orientation == SMOrientation.Horizontal)
			{
				filteredChartCommands.Add(ScaleLegendCommandHost.AutoScaleAxisCommandId);
			}

			return filteredChartCommands;

		}

		#endregion

		private ResetRangeWaveformHelper ResetRangeHelper { get; }

		/// <inheritdoc/>
		public SMOrientation Orientation => AxisModel.Orientation;

		/// <inheritdoc/>
		bool IWaveformGraphAxisViewModel.CanResetRange => GraphModel?.HoldingData ?? false;

		/// <inheritdoc/>
		double IWaveformGraphAxisViewModel.LowerBound => GraphViewModel.LowerBound;

		/// <inheritdoc/>
		double IWaveformGraphAxisViewModel.UpperBound => GraphViewModel.UpperBound;

		/// <inheritdoc/>
		Range<double> IWaveformGraphAxisViewModel.RangeWhenHeld => (Range<double>?)RangeWhenHeld ?? GetBackupAxisRangeWhenHeld();

		/// <inheritdoc/>
		Range<double> IWaveformGraphAxisViewModel.CurrentRange
		{
			get { return (Range<double>)Helper.Range; }
			set { Helper.Range = value; }
		}

		private HmiGraphViewModel GraphViewModel => (HmiGraphViewModel)EditControl.FindOrCreateViewModelForModel(null, GraphModel);

		private Range<double> GetBackupAxisRangeWhenHeld()
		{
			if (Orientation == SMOrientation.Vertical)
			{
				// This assumes the graph has at least one plot.
				var expected = GraphViewModel.GetHmiPlotAt(0).NotificationService;
				return new Range<double>(expected.ExpectedMinimum, expected.ExpectedMaximum);
			}

			return (Range<double>)Helper.Range;
		}

		/// <inheritdoc/>
		public virtual void ResetRange() => ResetRangeHelper.ResetRange();

		/// <summary>
		/// The previous range of this axis.
		/// </summary>
		protected IRange PreviousRange
		{
			set => ResetRangeHelper.PreviousRange = (Range<double>?)value;
			get => ResetRangeHelper.PreviousRange;
		}

		/// <inheritdoc/>
		public void OnHoldingDataChanged(bool graphHeld)
		{
			if (AxisElement is null) { return; }
			// While holding, the adjuster is turned off so incoming data cannot rescale the axis;
			// on release, the model's adjuster is restored.
			var newAdjuster = graphHeld ? RangeAdjuster.None : AxisModel.Adjuster;
			AxisElement.Adjuster = newAdjuster;
		}

		internal void OnHeld(bool isHolding)
		{
			if (isHolding)
			{
				// The range captured here is written back when the hold ends.
				RangeWhenHeld = Helper.Range;
			}
			else
			{
				Helper.Range = RangeWhenHeld;
			}
		}

		/// <summary>
		/// The range at the time of &quot;holding&quot;.
		/// </summary>
		protected IRange RangeWhenHeld { get; private set; }

		/// <inheritdoc />
		protected override void OnRangeChanged(object sender, EventArgs eventArgs)
		{
			var newRange = Helper.Range;
			if (ShouldPropagateRangeChange(eventArgs))
			{
				// A range equal to the model's is skipped so that echoes of model-driven updates
				// do not open a new transaction.
				if (AxisModel?.TransactionManager != null && !Equals(newRange, AxisModel.Range) && AxisModel.TransactionManager.ShouldBeginTransaction() == BeginTransactionState.Transact)
				{
					// Outside a hold the change is a user edit that goes on the undo stack; while
					// holding, it is a preview that is committed and discarded, so panning held
					// data leaves no undo entry.
					if (!OwningGraphModel.HoldingData)
					{
						using (var t = AxisModel.TransactionManager.BeginTransaction("editing axis range", TransactionPurpose.User))
						{
							AxisModel.Range = newRange;
							t.Commit();
						}

					}
					else
					{
						using (var t = AxisModel.TransactionManager.BeginTransaction("editing axis range", TransactionPurpose.Preview))
						{
							AxisModel.Range = newRange;
							t.CommitAndDiscardUnsafely();
						}
					}
				}
			}

			RestrictAxisMovementIfNecessary(eventArgs);
		}

		/// <summary>
		/// Limits axis ranges if necessary.
		/// </summary>
		/// <param name="eventArgs"></param>
		protected void RestrictAxisMovementIfNecessary(EventArgs eventArgs)
		{
			if (GraphModel?.HoldingData != true)
			{
				return;
			}

			if (AxisModel.Orientation != SMOrientation.Horizontal || GraphViewModel is null)
			{
				return;
			}

			// When the range already equals the last accepted one, this change is most likely the
			// restore issued below, and re-checking it would only repeat the same work.
			if (Equals(Helper.Range, PreviousRange))
			{
				return;
			}
			// The cast assumes range events carry ValueChangedEventArgs of Range<double>; any
			// other argument type throws here.
			var previousRange = ((NationalInstruments.Controls.ValueChangedEventArgs<Range<double>>)eventArgs).OldValue;
			RestrictAxisMovement(GraphViewModel, previousRange);
		}

		/// <summary>
		/// Limits axis ranges from moving outside of the held data, if necessary.
		/// </summary>
		protected virtual void RestrictAxisMovement(HmiGraphViewModel graphViewModel, Range<double> previousRange)
		{
			// Any edge outside the held data rejects the whole change. For example, with held
			// bounds 0..100, a pan to -5..95 is reverted to the old range, while 10..90 is
			// accepted and becomes the new PreviousRange.
			if (graphViewModel.LowerBound > (double)Helper.Range.GetMinimum() || graphViewModel.UpperBound < (double)Helper.Range.GetMaximum())
			{
				PreviousRange = previousRange;
				// Writing the range raises OnRangeChanged again; the equality check against
				// PreviousRange above is what ends that second pass.
				Helper.Range = PreviousRange;
			}
			else
			{
				PreviousRange = Helper.Range;
			}
		}
	}
}
