/*
 * Collects live stream data for a chart and moves it onto the chart's display data sets. Incoming
 * packets are only queued, and each periodic Update drains the queue under the write lock into one
 * pair of x and y lists per plot, then appends those lists to the chart's collection of
 * ChartCollection data sets at the same index. _channelToIndexMap ties a channel name to that
 * shared index, and _streamInfo keeps each channel's specification, last sample time and sample
 * count. Stream registration goes through a shared collator. Connection changes, channel changes
 * and observed property changes re-register or restart streaming. A gap of more than 3000 ms
 * between updates discards all pending data.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using NationalInstruments.CommonModel;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.DataValues;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.SourceModel;
using NationalInstruments.Validation.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// The Chart Data Strategy object contains model-side logic for updates and the connection of chart plots to communication channels
    /// </summary>
    public class ChartDataStrategy : GraphDataStrategy, IModelObserver
    {
        /// <summary>
        /// Acquire a read lock for reading the data in the manager to the chart.
        /// This lock will be acquired with a lower priority than the data write lock.
        /// </summary>
        /// <returns>A destructible object for exiting the read lock.</returns>
        public IDisposable AcquireDataReadLock()
        {
            // The returned DisposeAction exits the lock when it is disposed, so callers hold the
            // lock for the span of a using block.
            _dataLock.EnterReadLock();
            return new DisposeAction(() => _dataLock.ExitReadLock());
        }

        /// <summary>
        /// Acquires a write lock for modifying the data in the manager.
        /// This lock will be acquired with a higher priority than the data read lock.
        /// </summary>
        /// <returns>A destructible object for exiting the write lock.</returns>
        public IDisposable AcquireDataWriteLock()
        {
            // Entries nest on one thread: Update holds this lock while it calls
            // AddDataToBackingDataBuffer and CheckForDataDropped, and both of them take it again.
            _dataLock.EnterWriteLock();
            return new DisposeAction(() => _dataLock.ExitWriteLock());
        }

        /// <summary>
        /// Initialize the object
        /// </summary>
        /// <param name="graph">IChartDataSink instance</param>
        public override void Initialize(IGraphDataSink graph)
        {
            // The cast throws InvalidCastException unless the sink is an IChartDataSink, so this
            // strategy serves charts only.
            _graph = (IChartDataSink)graph;
            base.Initialize(graph);
            // Observing the chart element lets chart-level changes, such as its HistoryLength,
            // reach ModelPropertyChanged, and lets added or removed plots reach ComponentAdded and
            // ComponentRemoved.
            _graph.GraphModelElement.AddObserver(this);
            // Only plots that exist now are observed here; plots added later are picked up in
            // ComponentAdded.
            foreach (var hmiPlot in _graph.GetHmiPlots())
            {
                hmiPlot.AddObserver(this);
            }

            // The axis and its MajorDivisions may be null, so the observer is attached only when
            // both exist; through it a LabelPresenter change restarts streaming.
            var horizontalAxis = _graph.HorizontalAxis;
            var majorDivisions = horizontalAxis?.MajorDivisions;
            majorDivisions?.AddObserver(this);
        }

        /// <summary>
        /// Callback for when stream data has been received
        /// </summary>
        /// <param name="data">The stream packet</param>
        protected void OnStreamDataChange(IStreamPacket data)
        {
            // Packets are only queued here and are buffered later in Update. The ConcurrentQueue
            // lets the delivering thread enqueue while Update dequeues, without taking the data
            // lock.
            _incomingStreamPackets.Enqueue(data);
        }

        /// <summary>
        /// Appends one packet's samples to the per-channel x/y buffers and returns the live buffer
        /// list, not a copy. It returns null when an item names a channel that is missing from
        /// either map.
        /// </summary>
        internal IList<Tuple<List<double>, List<double>>> AddDataToBackingDataBuffer(IStreamPacket data)
        {
            using (AcquireDataWriteLock())
            {
                // After a connect, a registration or a restart, the old buffers and index map are
                // dropped once. While the chart holds data, the flag stays set, so the clearing
                // waits until holding ends.
                if (_connectionRestarted && !_graph.HoldingData)
                {
                    _connectionRestarted = false;
                    ClearBackingDataBuffer();
                }
                // Rebuilds the buffers and data sets when they were cleared or when the plot count
                // has changed.
                AddMissingPlotsToBackingDataBuffer();

                // The explicit loop type casts each item, so an item that is not
                // ITimeDomainStreamItemData throws InvalidCastException.
                foreach (ITimeDomainStreamItemData streamItem in data.StreamData)
                {
                    var channel = streamItem.Name;
                    StreamInfo streamInfo;
                    int channelIndex;
                    // An unknown channel sets the restart flag so that the next call clears and
                    // rebuilds everything. The rest of this packet is dropped, but items already
                    // appended from it stay in the buffers.
                    if (!_streamInfo.TryGetValue(channel, out streamInfo) || !_channelToIndexMap.TryGetValue(channel, out channelIndex))
                    {
                        _connectionRestarted = true;
                        return null;
                    }
                    // Only records that start after the last recorded sample are taken, so a
                    // repeated or older record adds nothing.
                    if (streamItem.T0 > streamInfo.LastSampleTime)
                    {
                        //With some controllers, the timestamps for waveform plots are off by a small amount
                        //This causes us to receive two records for every one sample, but the first record
                        //has little data, so the chart renders the sample in the middle of the second record
                        //This code checks for that bad wave segment and adjusts the waveform properly
                        var waveformData = streamItem as IWaveformStreamData;
                        // Example: Dt 0.001, last sample at 10.000 and T0 at 10.005 give a gap of
                        // 0.005 ≥ 0.002, so a marker point is inserted. Requiring SamplesReceived
                        // > 0 means a channel's first record never gets one.
                        if (waveformData != null &&
                            streamInfo.SamplesReceived > 0 &&
                            waveformData.T0 - streamInfo.LastSampleTime >= new PrecisionTimeSpan(waveformData.Dt * 2))
                        {
                            // Example: a first x of 10.005 with Dt 0.001 gives 10.004. Paired with
                            // a NaN y, this point has an x position but no numeric value.
                            var correctXStart = waveformData.ToXYData().Item1.First() - waveformData.Dt;
                            // A null slot means Update has already flushed it, so a new pair of
                            // lists is started with the marker point.
                            if (_backingDataBuffer[channelIndex] != null)
                            {
                                _backingDataBuffer[channelIndex].Item1.Add(correctXStart);
                                _backingDataBuffer[channelIndex].Item2.Add(double.NaN);
                            }
                            else
                            {
                                _backingDataBuffer[channelIndex] = new Tuple<List<double>, List<double>>(new List<double> {correctXStart}, new List<double> {double.NaN});
                            }
                        }
                        // ToXYData returns parallel x and y arrays for the record's samples.
                        var convertedData = streamItem.ToXYData();
                        try
                        {
                            if (_backingDataBuffer[channelIndex] != null)
                            {
                                _backingDataBuffer[channelIndex].Item1.AddRange(convertedData.Item1);
                                _backingDataBuffer[channelIndex].Item2.AddRange(convertedData.Item2);
                            }
                            else
                            {
                                // The arrays are copied into new lists, so later AddRange calls
                                // grow the buffer without touching the converted arrays.
                                _backingDataBuffer[channelIndex] = new Tuple<List<double>, List<double>>(new List<double>(convertedData.Item1), new List<double>(convertedData.Item2));
                            }
                        }
                        catch (OutOfMemoryException ex)
                        {
                            // Both buffer counts and the incoming array lengths are logged, and
                            // then all buffers are dropped. With the index map cleared, any later
                            // item in this packet fails the lookup and ends the call with null.
                            var message = $"_backingDataBuffer[{channelIndex}].Item1.Count is {_backingDataBuffer[channelIndex].Item1.Count}, " +
                                          $"_backingDataBuffer[{channelIndex}].Item2.Count is {_backingDataBuffer[channelIndex].Item2.Count}, " +
                                          $"convertedData.Item1.Count is {convertedData.Item1.Length}, " +
                                          $"convertedData.Item2.Count is {convertedData.Item2.Length}";
                            Log.ReportErrorInternal(2535511901u, ex, message);
                            ClearBackingDataBuffer();
                        }
                        // The record end time is stored even after the catch, so the next record
                        // must start after Tf to be accepted.
                        streamInfo.LastSampleTime = streamItem.Tf;
                        // This running count feeds the SamplesReceived > 0 test of the gap check.
                        streamInfo.SamplesReceived += streamItem.Samples;
                        if (waveformData != null)
                        {
                            // DT is updated only for waveform items; other item kinds leave it as
                            // it was.
                            streamInfo.DT = waveformData.Dt;
                        }
                    }
                }
            }
            // Update ignores this return value; it reads _backingDataBuffer directly.
            return _backingDataBuffer;
        }

        /// <summary>
        /// Leaves _streamInfo in place; the rebuild in AddMissingPlotsToBackingDataBuffer then
        /// replaces it together with the buffers and the map.
        /// </summary>
        private void ClearBackingDataBuffer()
        {
            _backingDataBuffer = null;
            _channelToIndexMap.Clear();
        }

        /// <summary>
        /// Runs the rebuild without taking the write lock, unlike the path through
        /// AddDataToBackingDataBuffer.
        /// </summary>
        internal void AddMissingPlotsToBackingDataBufferForTesting()
        {
            AddMissingPlotsToBackingDataBuffer();
        }

        /// <summary>
        /// The rebuild is triggered only by a null buffer or a change in plot count, so replacing a
        /// plot without changing the count does not trigger it here.
        /// </summary>
        private void AddMissingPlotsToBackingDataBuffer()
        {
            var plots = _graph.GetHmiPlots();
            if (_backingDataBuffer == null || plots.Count != _backingDataBuffer.Count)
            {
                // Clearing stream info resets every channel's last sample time and sample count,
                // so the gap check starts fresh after a rebuild.
                _streamInfo.Clear();
                _backingDataBuffer = new List<Tuple<List<double>, List<double>>>();
                _channelToIndexMap.Clear();
                var collection = new ObservableCollection<ChartCollection<double, double>>();
                int channelIndex = 0;
                // Plot order fixes the index: buffer slot i, data set i and the mapped index i all
                // belong to the same plot.
                foreach (HmiChartPlotModel plot in _graph.GetHmiPlots())
                {
                    // A plot with HistoryLengthMatchesChart set takes the chart's HistoryLength;
                    // otherwise it uses its own.
                    var historyLength = plot.HistoryLengthMatchesChart ? _graph.HistoryLength : plot.HistoryLength;
                    // Example: a history length of 5,000,000,000 is clamped to 2,147,483,647.
                    var chartCollection = new ChartCollection<double, double>((int)(historyLength > int.MaxValue ? int.MaxValue : historyLength)); //C# ChartPlot only supports Int32.MaxValue
                    AddStreamInfo(plot);
                    _backingDataBuffer.Add(new Tuple<List<double>, List<double>>(new List<double>(), new List<double>()));
                    collection.Add(chartCollection);
                    // If two plots share a channel, the later plot's index overwrites the earlier
                    // one, and the earlier slot receives no data.
                    _channelToIndexMap[plot.Channel] = channelIndex++;
                }
                // Assigning fresh, empty data sets replaces everything the chart was showing.
                _graph.DataSource = collection;
            }
        }

        private void AddStreamInfo(HmiChartPlotModel chartPlot)
        {
            // Default plots get no stream info. For a repeated channel, the first plot's
            // StreamSpecification is kept.
            if (!chartPlot.IsDefaultPlot && !_streamInfo.ContainsKey(chartPlot.Channel))
            {
                _streamInfo.Add(chartPlot.Channel, new StreamInfo { Stream = chartPlot.Channel, StreamSpecification = chartPlot.StreamSpecification});
            }
        }

        /// <summary>
        /// The RegistrationCollator object for ChartDataStrategy to collate stream registration and unregistration operations.
        /// </summary>
        protected CondensingActionCollator RegistrationCollator => Host.GetSharedExportedValue<CondensingActionCollator>();

        /// <summary>
        /// Start data streaming on all the plots
        /// </summary>
        protected internal virtual void StartStreamingAllPlots()
        {
            // If we're connected, we want to start the communications associated with our data values.
            if (Host.ActiveRunTimeServiceProvider().Status == RunTimeProviderStatus.Connected)
            {
                // Stream info is rebuilt from the plots only when it is empty, for example after
                // StopStreamingAllPlots. Otherwise the existing entries are registered as they
                // are.
                using (AcquireDataWriteLock())
                {
                    if (_streamInfo.Count == 0)
                    {
                        foreach (var plot in _graph.GetHmiPlots().Cast<HmiChartPlotModel>())
                        {
                            AddStreamInfo(plot);
                        }
                    }
                    // The registration is queued under the write lock, so the stream set it
                    // snapshots cannot change while it is built.
                    RegisterStreams();
                }
            }
        }

        /// <summary>
        /// Stop data streaming on all the plots
        /// </summary>
        protected virtual void StopStreamingAllPlots()
        {
            // When not connected, nothing is unregistered and _streamInfo is left in place.
            if (Host.ActiveRunTimeServiceProvider().Status == RunTimeProviderStatus.Connected)
            {
                using (AcquireDataWriteLock())
                {
                    UnregisterStreams();
                    // Clearing is safe after UnregisterStreams because the action already holds
                    // its own ToList copy of the specifications.
                    _streamInfo.Clear();
                }
            }
        }

        /// <summary>
        /// Register the streams.
        /// </summary>
        protected virtual void RegisterStreams()
        {
            // Nothing happens without a collator or without streams. Resetting the stopwatch
            // zeroes it, so the next Update does not count the time before registration as a data
            // drop.
            if (RegistrationCollator != null && _streamInfo.Count > 0)
            {
                _chartStopWatch.Reset();
                var registrationAction = new StreamRegistrationAction(
                    Host,
                    StreamRegistrationType.RegisterStreams,
                    _streamInfo.Select(x => x.Value.StreamSpecification).ToList(),
                    OnStreamDataChange,
                    OnStreamRegisterSuccess,
                    OnFailure);
                // The action is handed to the shared collator with this strategy as owner instead
                // of running here; the success and failure callbacks come from that action.
                RegistrationCollator.AddAction(this, registrationAction);
            }
        }

        /// <summary>
        /// Unregister the streams.
        /// </summary>
        protected virtual void UnregisterStreams()
        {
            if (RegistrationCollator != null && _streamInfo.Count > 0)
            {
                // The data callback is still passed along, and the specification list is a
                // snapshot taken at this moment.
                var unregisterAction = new StreamRegistrationAction(
                    Host,
                    StreamRegistrationType.UnregisterStreams,
                    _streamInfo.Select(x => x.Value.StreamSpecification).ToList(),
                    OnStreamDataChange,
                    OnStreamUnregisterSuccess,
                    OnFailure);
                RegistrationCollator.AddAction(this, unregisterAction);
            }
        }

        /// <summary>
        /// Add stream info when the channel is added to the plot
        /// </summary>
        private void AddStreamInfoForPlot(HmiChartPlotModel plot)
        {
            // The write lock is taken because _streamInfo is also read while packets are being
            // buffered.
            using (AcquireDataWriteLock())
            {
                // Without a system configuration, an error is reported on the UI and no stream
                // info is added. ChannelAdded still re-registers the remaining streams.
                if (!Host.ActiveSystemReflector().SystemConfigurationExists)
                {
                    // The UI activity is started and not awaited, so the lock is released without
                    // waiting for the error report.
                    AsyncHelpers.IgnoreAwait(
                        Host.GetSharedExportedValue<ScheduledActivityManager>()
                        .RunUIActivityAsync("HmiGraphModel.RegisterStream", () => GraphElement.ReportError("ConnectionException", null, MessageDescriptor.Empty, LocalizedStrings.HmiChartModelRegisterChannelNoActiveSystemConfiguration)));

                    return;
                }
                // Does nothing for a default plot or a channel that is already present.
                AddStreamInfo(plot);
            }
        }

        /// <summary>
        /// Remove stream info when the channel is removed from the plot
        /// </summary>
        private void RemoveStreamInfoForPlot(string channel)
        {
            using (AcquireDataWriteLock())
            {
                // Unlike the add path, the error is only reported here, and the entry is still
                // removed.
                if (!Host.ActiveSystemReflector().SystemConfigurationExists)
                {
                    var operationScheduler = Host.GetSharedExportedValue<ScheduledActivityManager>();
                    if (operationScheduler != null)
                    {
                        AsyncHelpers.IgnoreAwait(
                        operationScheduler.RunUIActivityIfNecessaryAsync(
                            AsyncTaskPriorityToken.WorkerNormal,
                            "ChartDataManager.RemoveStreamInfoForPlot",
                            () => GraphElement.ReportError("ConnectionException", null, MessageDescriptor.Empty, LocalizedStrings.HmiChartModelUnregisterChannelNoActiveSystemConfiguration)));
                    }
                }
                // Removing a channel that is absent changes nothing.
                _streamInfo.Remove(channel);

                // Once the last stream is gone, channel configuration messages on the chart are
                // cleared on the UI thread.
                if (!_streamInfo.Any())
                {
                    var operationScheduler = Host.GetSharedExportedValue<ScheduledActivityManager>();
                    // Without a scheduler, the messages are left as they are.
                    if (operationScheduler == null)
                    {
                        return;
                    }

                    AsyncHelpers.IgnoreAwait(
                    operationScheduler.RunUIActivityIfNecessaryAsync(
                        AsyncTaskPriorityToken.WorkerNormal,
                        "ChartDataManager.RemoveStreamInfoForPlot",
                       () =>
                        {
                            // The null-conditional operators skip the clearing when the element
                            // has no message scope.
                            GraphElement.MessageScope?.AllMessages?.ClearMessageByCategoryAndReportingElement(LocalizedStrings.ChannelConfigurationMessage_ErrorOnChannel, GraphElement);
                            _graph.ClearChannelConfigurationMessages();
                        }));
                }
            }
        }

        /// <summary>
        /// Convenience method for getting the GraphModelElement from the graph
        /// </summary>
        private Element GraphElement => _graph.GraphModelElement;

        /// <summary>
        /// This method will unregister and register streams causing a new data set for the incoming data
        /// </summary>
        protected void RestartStreaming()
        {
            // The flag is set even while disconnected, so the first data after a later connection
            // starts from clean buffers.
            _connectionRestarted = true;
            if (Host.ActiveRunTimeServiceProvider().Status == RunTimeProviderStatus.Connected)
            {
                // Stopping first empties _streamInfo, so starting rebuilds it from the current
                // plots and picks up changed channels or specifications.
                StopStreamingAllPlots();
                StartStreamingAllPlots();
            }
        }

        private void OnStreamRegisterSuccess(object parameter)
        {
            // The sink rechecks the streams now that the runtime has accepted a registration.
            _graph.CheckForInvalidStreams();
            // The first packet after a successful registration clears the old buffers.
            _connectionRestarted = true;
            _chartStopWatch.Reset();
        }

        private void OnStreamUnregisterSuccess(object parameter)
        {
            _graph.CheckForInvalidStreams();
            // A new queue discards any packets still pending from the unregistered streams.
            _incomingStreamPackets = new ConcurrentQueue<IStreamPacket>();
        }

        /// <summary>
        /// A null exception is ignored. A real one is reported on the chart element through a UI
        /// activity.
        /// </summary>
        private void OnFailure(Exception e, object parameter)
        {
            if (e != null)
            {
                var operationScheduler = Host.GetSharedExportedValue<ScheduledActivityManager>();
                if (operationScheduler == null)
                {
                    return;
                }

                AsyncHelpers.IgnoreAwait(
                operationScheduler.RunUIActivityIfNecessaryAsync(
                    AsyncTaskPriorityToken.WorkerNormal,
                    "ChartDataManager.RemoveStreamInfoForPlot",
                    () => GraphElement.ReportError(
                        "ConnectionException", 
                        null, 
                        MessageDescriptor.Empty, 
                        e)));
            }
        }

        /// <inheritdoc/>
        protected override void OnConnected()
        {
            base.OnConnected();
            // Data from before the connection is dropped by the next buffered packet.
            _connectionRestarted = true;
            // Starting here registers every plot's stream once the runtime is connected.
            StartStreamingAllPlots();
        }

        /// <inheritdoc/>
        protected override void OnDisconnected()
        {
            base.OnDisconnected();
            // The restart flag clears leftover buffers once data arrives again.
            _connectionRestarted = true;
            StopStreamingAllPlots();
        }

        /// <inheritdoc/>
        protected override void ChannelAdded(string channel)
        {
            // When disconnected, nothing is done here; OnConnected later registers every plot.
            if (Host.ActiveRunTimeServiceProvider().Status == RunTimeProviderStatus.Connected)
            {
                // The current set is unregistered, the new channel is added, and the full set is
                // registered again.
                UnregisterStreams();
                //GetFirstHmiPlot will find the plot with the same channel as the event
                AddStreamInfoForPlot((HmiChartPlotModel)_graph.GetFirstHmiPlot(p => p.Channel == channel));
                RegisterStreams();
            }
        }

        /// <summary>
        /// Removes one plot's data set and buffer slot and renumbers the remaining channels.
        /// </summary>
        internal void ClearData(HmiGraphPlotModel plot)
        {
            // The cast requires the data source to be the collection built by
            // AddMissingPlotsToBackingDataBuffer.
            var oldDataSource = (ObservableCollection<ChartCollection<double, double>>)_graph.DataSource;
            if (oldDataSource == null)
            {
                return;
            }
            var plots = _graph.GetHmiPlots();
            using (AcquireDataWriteLock())
            {
                int channelIndex;
                // The index is checked against the data-set count so that RemoveAt stays in range.
                if (_channelToIndexMap.TryGetValue(plot.Channel, out channelIndex) && channelIndex < oldDataSource.Count)
                {
                    // The buffer may be null after a clear, so only the data set is removed then.
                    _backingDataBuffer?.RemoveAt(channelIndex);
                    oldDataSource.RemoveAt(channelIndex);
                    // Example: with plots A, B and C and B removed, the map becomes A→0 and C→1.
                    // Every plot sharing B's channel is skipped.
                    _channelToIndexMap.Clear();
                    int ctr = 0;
                    foreach (var p in plots)
                    {
                        if (p.Channel != plot.Channel)
                        {
                            _channelToIndexMap[p.Channel] = ctr++;
                        }
                    }
                }
            }
            // Reassigning the data source happens even when nothing was removed.
            _graph.DataSource = oldDataSource;
        }

        /// <inheritdoc/>
        protected override void ChannelRemoved(string channel)
        {
            // When disconnected, nothing is done, and _streamInfo keeps the removed channel until
            // the next Stop clears it.
            if (Host.ActiveRunTimeServiceProvider().Status == RunTimeProviderStatus.Connected)
            {
                UnregisterStreams();
                // Removal comes between unregistering and registering, so the new registration
                // leaves the channel out.
                RemoveStreamInfoForPlot(channel);
                RegisterStreams();
            }
        }

        /// <inheritdoc/>
        public override void Update(PeriodicUpdateCondition condition)
        {
            // Stopping first makes ElapsedMilliseconds the time since the previous Update or since
            // the last reset.
            _chartStopWatch.Stop();
            // Example: 3500 ms since the last update, while not holding data, discards everything
            // and skips this update.
            bool dataDropped = CheckForDataDropped(_chartStopWatch.ElapsedMilliseconds);
            _chartStopWatch.Restart();
            if (dataDropped) { return; }
            using (AcquireDataWriteLock())
            {
                IStreamPacket packet;
                // The elapsed time is checked again on each packet, so a drain that itself runs
                // past 3000 ms stops and drops the rest.
                while (_incomingStreamPackets.TryDequeue(out packet) && !CheckForDataDropped(_chartStopWatch.ElapsedMilliseconds))
                {
                    // Each call takes the write lock again while this method already holds it.
                    AddDataToBackingDataBuffer(packet);
                }

                // Data is flushed only when the chart is connected and not holding, the data-set
                // count equals the buffer count, and no flush is in progress.
                if (_graph.Connected && !_graph.HoldingData && _graph.DataSource != null && _backingDataBuffer != null && ((ObservableCollection<ChartCollection<double, double>>)_graph.DataSource).Count == _backingDataBuffer.Count && _chartReadyForMoreData)
                {
                    // The flag stays false while appending, so an Update that reaches the else
                    // branch in the meantime reports dropped data.
                    _chartReadyForMoreData = false;

                    try
                    {
                        var dataSource = (ObservableCollection<ChartCollection<double, double>>) _graph.DataSource;
                        for (int dataSetIndex = 0; dataSetIndex < _backingDataBuffer.Count; dataSetIndex++)
                        {
                            if (_backingDataBuffer[dataSetIndex] != null)
                            {
                                // Null slots are skipped; every slot is then set to null so that
                                // AddDataToBackingDataBuffer starts new lists.
                                dataSource[dataSetIndex].Append(_backingDataBuffer[dataSetIndex].Item1,
                                    _backingDataBuffer[dataSetIndex].Item2);
                            }
                            _backingDataBuffer[dataSetIndex] = null;
                        }
                        // Assigning the same collection back hands the appended data to the sink.
                        _graph.DataSource = dataSource;
                    }
                    catch (ArgumentException exception)
                    {
                        // An ArgumentException from the append is logged, and the buffers are
                        // dropped and rebuilt by the next packet.
                        Log.ReportErrorInternal(3159791420u, exception);
                        ClearBackingDataBuffer();
                    }

                    // The flag is restored after both success and the caught exception.
                    _chartReadyForMoreData = true;
                }
                else
                {
                    // Data is reported as dropped only when a flush is still in progress, not when
                    // the other flush conditions fail.
                    if (!_chartReadyForMoreData)
                    {
                        _graph.OnDataDropped();
                    }
                }
            }
        }

        /// <summary>
        /// Drops data only when more than 3000 ms have passed and the chart is not holding;
        /// returning true tells Update to stop.
        /// </summary>
        private bool CheckForDataDropped(long elapsedMilliseconds)
        {
            if (elapsedMilliseconds > 3000 && !_graph.HoldingData)
            {
                using (AcquireDataWriteLock())
                {
                    // The queue is replaced rather than drained, so all packets in it are
                    // discarded at once.
                    _incomingStreamPackets = new ConcurrentQueue<IStreamPacket>();
                    ClearBackingDataBuffer();
                }
                // The sink is notified after the lock is released.
                _graph.OnDataDropped();
                return true;
            }
            return false;
        }

#pragma warning restore SA1202
        #region IModelObserver Handlers

        /// <summary>
        /// Model property changed. Called from IModelObserver
        /// </summary>
        public virtual void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            //if these properties are changed during runtime, we need to restart streaming to take into account the changes
            if (propertyName == nameof(HmiChartPlotModel.HistoryLength) ||
                propertyName == nameof(HmiChartModel.HistoryLength) ||
                propertyName == nameof(HmiChartPlotModel.Channel) ||
                propertyName == nameof(HmiChartPlotModel.HistoryLengthMatchesChart) ||
                propertyName == nameof(HmiChartPlotModel.LabelPresenter))
            {
                // Each of these properties changes the plot layout, history length or channel, so
                // streaming restarts and the buffers are rebuilt.
                RestartStreaming();
            }
        }

        /// <summary>
        /// Component added. Called from IModelObserver
        /// </summary>
        public virtual void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
            //Attach the observer to the plots in the plot Collection.
            if (newComponent is HmiGraphPlotModel graphChartPlot)
            {
                // Plots added at run time get this observer, so their property changes restart
                // streaming.
                graphChartPlot.AddObserver(this);
            }
        }

        /// <summary>
        /// Component removed. Called from IModelObserver
        /// </summary>
        public virtual void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
            //Remove the observer from the plots in the plot Collection.
            if (oldComponent is HmiGraphPlotModel graphChartPlot)
            {
                // Removed plots stop reporting changes to this strategy.
                graphChartPlot.RemoveObserver(this);
            }
        }

        /// <summary>
        /// Model detached. Called from IModelObserver
        /// </summary>
        public virtual bool ModelDetached(Element modelElement)
        {
            //When the Chart Component model is Deleted. Need to stop all data monitoring
            if (modelElement == _graph.GraphModelElement)
            {
                // Only detaching the chart element itself stops streaming; the method returns true
                // in every case.
                StopStreamingAllPlots();
            }
            return true;
        }

        #endregion
#pragma warning disable SA1202
        /// <summary>
        /// Maps a channel to the shared index of its buffer slot and data set. It is rebuilt in
        /// AddMissingPlotsToBackingDataBuffer and renumbered in ClearData.
        /// </summary>
        private readonly Dictionary<string, int> _channelToIndexMap = new Dictionary<string, int>();
        /// <summary>
        /// Measures the time between Update calls for the 3000 ms drop check.
        /// </summary>
        private readonly Stopwatch _chartStopWatch = new Stopwatch();
        /// <summary>
        /// False only while Update is appending buffered data to the chart.
        /// </summary>
        private bool _chartReadyForMoreData = true;
        /// <summary>
        /// Guards the buffers, the index map and the stream info.
        /// </summary>
        private readonly PrioritizedReaderWriterLock _dataLock = new PrioritizedReaderWriterLock();
        /// <summary>
        /// Keyed by channel name. The StreamSpecification values are what gets registered, and the
        /// times and counts drive the record filtering.
        /// </summary>
        private readonly Dictionary<string, StreamInfo> _streamInfo = new Dictionary<string, StreamInfo>();
        private IChartDataSink _graph; //Reference to chart view model
        /// <summary>
        /// Set on connect, disconnect, restart, registration success or an unknown channel;
        /// AddDataToBackingDataBuffer uses it to clear the buffers.
        /// </summary>
        private bool _connectionRestarted;
        /// <summary>
        /// Replaced with a new queue, not cleared, whenever pending packets must be discarded.
        /// </summary>
        private ConcurrentQueue<IStreamPacket> _incomingStreamPackets = new ConcurrentQueue<IStreamPacket>();
        /// <summary>
        /// One x/y list pair per plot in plot order. A null slot has been flushed, and a null list
        /// means a rebuild is needed.
        /// </summary>
        private IList<Tuple<List<double>, List<double>>> _backingDataBuffer;
    }
}
