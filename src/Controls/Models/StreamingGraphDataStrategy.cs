using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using NationalInstruments.CommonModel;
using NationalInstruments.Core;
using NationalInstruments.Core.Diagnostics;
using NationalInstruments.DataValues;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>Defines behaviors and properties for interactions between graphs on screens and their underlying data stream source.</summary>
    public class StreamingGraphDataStrategy : GraphDataStrategy, IDecimatedXtDataSource
    {
        #region Instance Variables

        /// <summary>
        /// Cast from the IGraphDataSink passed to Initialize, so only a streaming sink can host
        /// this strategy; any other sink throws InvalidCastException there.
        /// </summary>
        private IStreamingGraphDataSink _graph;
        /// <summary>
        /// Set when a registration update arrives before the session exists, so the update is
        /// replayed once registration completes.
        /// </summary>
        private bool _missedUpdate;
        /// <summary>
        /// Guards against registering stream items twice when OnConnected runs more than once
        /// without an intervening disconnect.
        /// </summary>
        private bool _connected;
        private const string DriftMessageCategory = "GraphDriftMessageCategory";
        #endregion

        #region Constants

        /// <summary>
        /// Provide a resolution sentinel indicating for the datastore to stream all data.
        /// </summary>
        public const double StreamAllDataResolution = -1.0;

        /// <summary>
        /// Specifies that time is relative to the latest time of the dataset.
        /// </summary>
        public const double RelativeToLatestTime = 0.0;

        #endregion

        #region Properties

        /// <summary>Gets the list of minima values for each trace in the plot. One per channel.</summary>
        protected List<double> MinimumValues { get; set; }

        /// <summary>Gets the list of maxima values for each trace in the plot. One per channel.</summary>
        protected List<double> MaximumValues { get; set; }

        /// <summary>Indicates whether or not we're subscribed through IDataStoreService.</summary>
        public bool IsLongTerm { get; set; }

        /// <summary>Gets a flag indicating whether the strategy might request range from the data source while still paused.</summary>
        protected virtual bool UpdateRegistrationWhenPaused => true;


        /// <summary>Gets the list of data points representing the contents of the graph.</summary>
        public IReadOnlyList<LockingScatterData> DataSource { get; set; }

        /// <summary>
        /// Gets whether the graph is paused.
        /// </summary>
        public bool Paused => Graph.HoldingData;
                
        /// <summary>Indicates that the plot has a data drift, for example 
        /// because it isn't fast enough to keep up with the data source.</summary>
        public void ReportDrift()
        {
            Message drift = new Message((Element)null, MessageSeverity.Warning, DriftMessageCategory, MessageDescriptor.Empty, LocalizedStrings.DriftWarning);
            Graph.ReportMessage(drift);
        }
        
        /// <summary>Clears the indicator that the plot has a data drift,
        /// for example because it isn't fast enough to keep up with the data source.</summary>
        public void ClearDrift() => Graph.ClearMessageCategory(DriftMessageCategory);

        /// <summary>Reports a message of the stream service on the graph.</summary>
        public void ReportMessage(Message messageToReport) => Graph.ReportMessage(messageToReport);

        /// <summary>Clears the stream service's messages of a category from the graph.</summary>
        public void ClearMessageCategory(string category) => Graph.ClearMessageCategory(category);


        /// <summary>Gets the list of maxima values for each trace in the plot. One per channel.</summary>
        public IReadOnlyList<double> DisplayedMaximum => MaximumValues;

        /// <summary>Gets the list of minima values for each trace in the plot. One per channel.</summary>
        public IReadOnlyList<double> DisplayedMinimum => MinimumValues;
        
        /// <summary>
        /// Sets the value of the maximum for a specific channel.
        /// </summary>
        public void SetChannelMaximum(string channel, double value)
        {
            // The session's stream items are assumed to line up index for index with the
            // statistics lists; an unknown channel or a missing session is ignored.
            var streamItems = Session?.StreamItems;
            int index = streamItems != null
                ? ListHelper.FindIndex(streamItems, si => si.StreamItem == channel)
                : -1;
            if (index >= 0)
                MaximumValues[index] = value;
        }

        /// <summary>
        /// Sets the value of the minimum for a specific channel.
        /// </summary>
        public void SetChannelMinimum(string channel, double value)
        {
            // Same lookup as the maximum setter; an unmatched channel leaves the minima untouched.
            var streamItems = Session?.StreamItems;
            int index = streamItems != null
                ? ListHelper.FindIndex(streamItems, si => si.StreamItem == channel)
                : -1;
            if (index >= 0)
                MinimumValues[index] = value;
        }

        #endregion

        #region Methods
        /// <summary>Performs intialization when the strategy is attached to the graph.</summary>
        public override void Initialize(IGraphDataSink graph)
        {
            // The lists start empty and grow through UpdateStatisticsInfo as channels are added.
            _graph = (IStreamingGraphDataSink)graph;
            MaximumValues = new List<double>();
            MinimumValues = new List<double>();

            // Weak handlers keep the graph from holding this strategy alive after it is dropped.
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(_graph, "PropertyChanged", ViewPropertyChanged);
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(_graph.TimeAxis, "PropertyChanged", TimeAxisPropertyChanged);

            // Base initialization runs last, so the handlers and statistics lists exist before it
            // runs.
            base.Initialize(_graph);
        }

        private void TimeAxisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the visible time range alters the history length, so other axis
            // properties are ignored.
            if (e.PropertyName == nameof(_graph.TimeAxis.Range))
            {
                AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync());
            }
        }

        /// <summary>Handles changes in the view, triggering a stream item registration update if TimeAxisStart changes and the view is holding.</summary>
        protected virtual void ViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IStreamingGraphDataSink.TimeAxisStart))
            {
                // While live, the start is always relative to the latest time, so a start change
                // matters only when paused.
                if (Paused)
                {
                    AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync());
                }
            }
            else if (e.PropertyName == nameof(IStreamingGraphDataSink.HoldingData))
            {
                AsyncHelpers.IgnoreAwait(HoldingStateChangedAsync());
            }
        }

        /// <summary>Called when the view loop processes a heartbeat tick.</summary>
        public override void Update(PeriodicUpdateCondition condition)
        {
            // Work happens on every fifth tick, and only after the previous data request has been
            // answered through PerformBatchUpdate.
            if (_updateCount % ThrottleCount == 0 && ReadyForUpdate)
            {
                if (Session != null && Graph.DisplayData)
                {
                    if (Paused)
                    {
                        // Only one held update is shown per pending flag, so a paused graph is not
                        // redrawn on every throttled tick.
                        if (_pendingHeldUpdate)
                        {
                            // If we're paused, don't ask the datastore for data, but display any data we have on hand.
                            UpdateGraphDataSource(this.GetBackingBufferCopy());
                            _pendingHeldUpdate = false; 
                        }
                    }
                    else
                    {
                        // ReadyForUpdate stays false until PerformBatchUpdate sets it again, so
                        // requests never overlap.
                        AsyncHelpers.IgnoreAwait(Host.GetRunTimeService<IDecimatedStreamService>().RequestNewDataAsync(Session));
                        ReadyForUpdate = false;
                    }
                }
                // A graph that is neither displaying nor holding data is cleared so it shows
                // nothing stale.
                if (!Graph.DisplayData && !Graph.HoldingData)
                {
                    UpdateGraphDataSource(null);
                }
            }

            // Counts every tick, not only throttled ones, so the modulo spaces work five ticks
            // apart.
            _updateCount++;
        }

        /// <summary>Update's graphs data source with a copy of the provided list.</summary>
        protected virtual void UpdateGraphDataSource(List<LockingScatterData> dataSource)
        {
            // Shallow copies keep the graph from sharing entry objects with the backing buffer.
            Graph.DataSource = dataSource?.ConvertAll(d => d.CreateShallowCopy());
        }

        /// <summary>Performs a batch update on the graph by interrupting the UI thread to lock the Graph's data source
        /// and perform the provided batch update procedure.</summary>
        public void PerformBatchUpdate(Action updateLockingDataSource)
        {
            AsyncHelpers.IgnoreAwait(
                Host.GetSharedExportedValue<ScheduledActivityManager>()
                .RunUIActivityAsync(
                    AsyncTaskPriorityToken.WorkerNormal,
                    "update graph",
                    () =>
                    {
                        // The buffer update runs on the UI activity, before the graph source is
                        // refreshed from it.
                        updateLockingDataSource();

                        //
                        // get the latest graph data source
                        // 
                        this.UpdateGraphDataSource(
                            //
                            // if we aren't displaying the grid, set the data source to null
                            // 
                            Graph.DisplayData ? this.GetBackingBufferCopy() : null);
                        // Reopens the gate that Update closed after requesting data.
                        this.ReadyForUpdate = true;
                    }));
        }
        #endregion

        #region Private Section
        protected virtual DecimatedStreamRegistrationSession Session { get; set; }

        /// <summary>Called when a channel is added.</summary>
        protected override void ChannelAdded(string channel)
        {
            // The registration update is started without waiting; statistics and the data source
            // are resized right away to match the new channel count.
            AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync());
            UpdateStatisticsInfo();
            DataSource = GetBackingBufferCopy();
        }

        /// <summary>Called when a channel is removed.</summary>
        protected override void ChannelRemoved(string channel)
        {
            AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync());
            UpdateStatisticsInfo();
            DataSource = GetBackingBufferCopy();
        }

        private void UpdateStatisticsInfo()
        {
            // Grows or shrinks both statistics lists to the channel count; the new entries come
            // from AddNew.
            int channelCount = _graph.Channels.Count;
            // check whether the number of channels changed
            if (DisplayedMaximum.Count < channelCount)
            {
                int countToAdd = channelCount - DisplayedMaximum.Count;
                for (int i = 0; i < countToAdd; i++)
                {
                    AddChannelStatisticsInfo();
                }
            }
            else
            {
                // Delete collection items from the back down to the number of channels
                for (int i = DisplayedMaximum.Count - 1; i >= channelCount; i--)
                {
                    RemoveChannelStatisticsInfo(i);
                }
            }
        }

        /// <summary>Add info for a new channel.</summary>
        protected virtual void AddChannelStatisticsInfo()
        {
            MaximumValues.AddNew();
            MinimumValues.AddNew();
        }

        /// <summary>Removes info for a deleted channel.</summary>
        protected virtual void RemoveChannelStatisticsInfo(int channelIndex)
        {
            MaximumValues.RemoveAt(channelIndex);
            MinimumValues.RemoveAt(channelIndex);
        }

        /// <summary>Called after the strategy is disconnected from the graph.</summary>
        protected override void OnDisconnected()
        {
            base.OnDisconnected();
            _connected = false;

            //
            // this is a component that was just removed
            // 
            if (Session != null)
            {
                // The unregister call is not awaited; Session is cleared at once so later updates
                // see no session.
                AsyncHelpers.IgnoreAwait(Host.GetRunTimeService<IDecimatedStreamService>().UnregisterStreamItemsAsync(Session));
                Session = null;
            }
        }

        /// <summary>Called after the strategy is connected to the graph.</summary>
        protected override void OnConnected()
        {
            base.OnConnected();

            // A repeated connect is ignored so the stream is registered only once.
            if (_connected)
                return;

            _connected = true;

            AsyncHelpers.IgnoreAwait(Host.GetSharedExportedValue<ScheduledActivityManager>().RunUIActivityAsync(AsyncTaskPriorityToken.WorkerNormal, "register stream items", RegisterStreamItemsAsync));
        }

        private async Task RegisterStreamItemsAsync()
        {
            var dataStore = Host.GetRunTimeService<IDecimatedStreamService>();
            if (dataStore == null)
                return;

            // The first registration is always live: the start is relative to the latest time, and
            // the history spans the visible axis range.
            var config = GetStreamConfiguration(GetCurrentSpecification(), RelativeToLatestTime, GraphRange, DecimationResolution);

            Session = await dataStore.RegisterStreamItemsAsync(config);

            // Replays an update that was requested while Session was still null.
            if (_missedUpdate)
            {
                _missedUpdate = false;
                await UpdateStreamRegistrationAsync();
            }
        }

        /// <summary>Perform the inverse operations of ChannelAdded</summary>
        internal void ClearData(HmiGraphPlotModel plot)
        {
            // The channel index is taken as the backing buffer index, so both lists must stay in
            // channel order.
            var index = ListHelper.FindIndex(_graph.Channels.ToList(), plot.Channel.Equals);
            if (index < 0)
                return;

            // An empty buffer has nothing at that index to remove.
            if (!GetBackingBufferCopy().Any())
                return;

            lock (_backingBufferLock)
            {
                _backingBuffer.RemoveAt(index);
            }

            this.UpdateGraphDataSource(GetBackingBufferCopy());
        }

        /// <summary>Thread-safe write access to the backing buffer.</summary>
        /// <param name="newBuffer">The new buffer.</param>
        /// <remarks>Typically for tests only.</remarks>
        protected void UpdateBackingBuffer(List<LockingScatterData> newBuffer)
        {
            lock (_backingBufferLock)
            {
                _backingBuffer = newBuffer;
            }
        }

        internal void ClearBackingBuffer()
        {
            lock (_backingBufferLock)
            {
                _backingBuffer = new List<LockingScatterData>();
            }
        }
        #region StreamSpecification

        /// <summary>Generate a StreamConfiguration from a list of specifications and a timeframe.</summary>
        protected virtual DecimatedStreamConfiguration GetStreamConfiguration(IList<IStreamItemSpecification> streamItems, double startTime, double historyLength, double resolution)
        {
            return new DecimatedStreamConfiguration
            {
                StreamItems = streamItems,
                StartTime = startTime,
                HistoryLength = historyLength,
                Callback = null,
                DataStore = this,
                IsLongTerm = IsLongTerm,
                Polled = true,
                Raw = true,
                ResampleType = ResampleType.MinMax,
                MinMaxInterval = resolution,
            };
        }

        /// <summary>Given the channels of <see cref="_graph"/>, generate a IList of corresponding
        /// <see cref="BaseStreamSpecification"/> objects.</summary>
        protected virtual IList<IStreamItemSpecification> GetCurrentSpecification()
        {
            // The read lock keeps the channel list stable while it is enumerated; unset channels
            // are skipped, so the specifications can be fewer than the channels.
            using (_graph.AcquireReadLock())
            {
                return _graph.Channels
                    .Where(ChannelUtilities.IsSet)
                    .Select(channel => (IStreamItemSpecification)new BaseStreamSpecification(channel)).ToList();
            }
        }
        #endregion

        /// <summary>A copy of the current backing buffer. We ensure that channel changes are not reflected in the returned buffer.</summary>
        protected List<LockingScatterData> GetBackingBufferCopy()
        {
            int channelCount;
            using (_graph.AcquireReadLock())
            {
                // The count is read under the graph lock and applied under the buffer lock; the
                // two locks are never held together.
                channelCount = _graph.Channels.Count ;
            }

            lock (_backingBufferLock)
            {
                if (_backingBuffer == null)
                    return new List<LockingScatterData>(0);

                // Pads or trims the buffer to the channel count, e.g. 3 entries with 5 channels
                // gets 2 empty entries added.
                int diffFromChannels = _backingBuffer.Count - channelCount;
                if (diffFromChannels > 0)
                    _backingBuffer.RemoveRange(channelCount, diffFromChannels);
                else if (diffFromChannels < 0)
                {
                    while (_backingBuffer.Count < channelCount)
                        _backingBuffer.Add(CreateEmptyData());
                }
                // Returns a new list so later buffer changes do not show through, though the
                // entries themselves are shared.
                return new List<LockingScatterData>(_backingBuffer);
            }
        }

        /// <summary>Helper to check whether we are ready for incoming data.</summary>
        public bool ReadyForUpdate { get; set; } = true;

        private readonly object _backingBufferLock = new object();

        /// <summary>The backingBuffer is a list of full panel-sized data blocks that can be scrolled through.
        /// It does not contain the datasource that binds to the panel.
        /// </summary>
        private List<LockingScatterData> _backingBuffer = new List<LockingScatterData>();

        /// <summary>Lower bound (i.e., minimum timestamp) of last fetched data.</summary>
        public double LowerBound { get; private set; } = double.NegativeInfinity;

        /// <summary>Upper bound (i.e., maximum timestamp) of last fetched data.</summary>
        public double UpperBound { get; private set; } = double.PositiveInfinity;
        private static LockingScatterData CreateEmptyData()
        {
            // One empty array serves as both X and Y for a channel that has no data yet.
            var data = new double[0];
            return new LockingScatterData(data, data);
        }
        private bool _pendingHeldUpdate = false;
        private int _updateCount;
        /// <summary>
        /// Update does its work on one tick in every five.
        /// </summary>
        private const int ThrottleCount = 5;

        #endregion

        #region HoldingData

        /// <summary>updates the model based on whether data should be held</summary>
        protected virtual async Task HoldingStateChangedAsync()
        {
            // With no session, there is no registration to pause or resume.
            if (Session == null)
                return;
            
            if (Paused)
            {
                // The pause window ends at the current axis maximum and reaches back one buffer
                // length, e.g. max 100 and buffer 30 give 70 to 100.
                UpperBound = (double)_graph.TimeAxis.Range.GetMaximum();
                LowerBound = UpperBound - _graph.BufferLength;
                // The pause is awaited first, so Session.Paused is true when the update reads it.
                await Host.GetRunTimeService<IDecimatedStreamService>().PauseRegistrationAsync(Session);
                AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync());
            }
            else
            {
                // Set before resuming so the next tick can request data again.
                ReadyForUpdate = true;
                await Host.GetRunTimeService<IDecimatedStreamService>().UnpauseRegistrationAsync(Session);
                AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync());
            }
        }

        #endregion

        #region GraphRange

        /// <summary>Updates the stream registration with the appropriate attributes.</summary>
        protected virtual Task UpdateStreamRegistrationAsync()
        {                       
            // Subclasses can suppress registration changes while paused.
            if (Paused && !UpdateRegistrationWhenPaused)
            {
                return Task.CompletedTask;
            }
            return
                Host.GetSharedExportedValue<ScheduledActivityManager>()
                    .RunUIActivityIfNecessaryAsync(
                        AsyncTaskPriorityToken.WorkerNormal,
                        "update stream items",
                        async () =>
                        {
                            if (Session == null)
                            {
                                _missedUpdate = true;
                                return;
                            }

                            // get the start Time
                            double startTime = Session.Paused ? this._graph.TimeAxisStart : RelativeToLatestTime;

                            // clamp the start time so that we don't go backwards in time
                            if (startTime < 0)
                            {
                                startTime = 0.0;
                            }

                            // get the history length based on the graph length
                            double historyLength = this.GraphRange;

                            // halve the resolution interval while paused
                            double resolution = Session.Paused ? DecimationResolution / 2.0 : DecimationResolution;

                            double miss = 0;
                            
                            // if we are paused change values based on last data request
                            if (Session.Paused)
                            {
                                // Clamps the start into the paused window, e.g. window 70 to 100,
                                // start 60, history 30: miss is 10, start becomes 70, history
                                // min(20, 30) = 20.
                                if (startTime > UpperBound)
                                {
                                    startTime = UpperBound;
                                }
                                if (startTime < LowerBound)
                                {
                                    miss = LowerBound - startTime;
                                    startTime = LowerBound;
                                }
                                historyLength = Math.Min((historyLength - miss), (UpperBound - startTime));
                                // Keeps the history strictly positive when the start sits at the
                                // upper bound.
                                historyLength = Math.Max(double.Epsilon, historyLength);
                            } 

                            var newContext = GetStreamConfiguration(GetCurrentSpecification(), startTime, historyLength, resolution);
                            await Host.GetRunTimeService<IDecimatedStreamService>().UpdateStreamRegistrationAsync(Session, newContext);
                        });
        }
        
        /// <summary>Calculates the range of the graph.</summary>
        private double GraphRange => (double)_graph.TimeAxis.Range.GetMaximum() - (double)_graph.TimeAxis.Range.GetMinimum();

        /// <summary>Gets the decimation resolution to use. Resolution -1 means no deadbanding, every point will be sent.</summary>
        protected virtual double DecimationResolution => StreamAllDataResolution;

        #endregion
    }
}
