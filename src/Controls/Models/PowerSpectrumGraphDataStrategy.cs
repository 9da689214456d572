/*
 * Streams power spectrum data to a graph by registering a session with a runtime power spectrum
 * service when connected and unregistering it when disconnected. Register, unregister and settings
 * updates all run as fire-and-forget async calls, so a single semaphore serializes them around the
 * shared session fields. The strategy observes the graph model, and when an FFT setting changes it
 * pushes the new window, averaging, weighting, dB and frequency resolution values to the service.
 * That push is skipped while the graph holds data. It keeps a per-channel list of the frequency
 * where power peaks, in step with the base class maximum values, and relays session messages onto
 * the graph model on the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.CommonModel;
using NationalInstruments.DataValues;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.SourceModel;
using PowerSpectrumStreamConfiguration = NationalInstruments.Hmi.Core.Services.PowerSpectrumStreamConfiguration;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// GraphDataStrategy responsible for streaming power spectrum data to the graph.
    /// </summary>
    public class PowerSpectrumGraphDataStrategy : DecimatedStreamingGraphDataStrategy, IModelObserver, IDecimatedPowerSpectrumDataSource
    {
        /// <summary>
        /// Gets the current frequency of the maximum power for each channel in the graph.
        /// </summary>
        public IReadOnlyList<double> FrequencyOfMaximum => (IReadOnlyList<double>)_frequencyValues;

        /// <summary>
        /// A count of one makes this an async mutex, which guards the session fields across awaits
        /// where a lock statement cannot be used.
        /// </summary>
        private SemaphoreSlim StrategyLock { get; } = new SemaphoreSlim(1);
        private IPowerSpectrumStreamRegistrationSession _powerSpectrumSession;
        private IPowerSpectrumService _powerSpectrumService;
        /// <summary>
        /// One entry per channel, in the same order as the session's stream items and
        /// MaximumValues, so one index addresses all three.
        /// </summary>
        private IList<double> _frequencyValues;
        private ISourceModelDataSink _graph;

        /// <inheritdoc/>
        public override void Initialize(IGraphDataSink graph)
        {
            _graph = (ISourceModelDataSink)graph;
            // The list is created before base initialization and before observing the model, so
            // the channel add and remove overrides always have a list to work on.
            _frequencyValues = new List<double>();
            base.Initialize(graph);
            ((ISourceModelDataSink)graph).GraphModelElement.AddObserver(this);
        }

        /// <inheritdoc/>
        public override void Update(PeriodicUpdateCondition condition)
        {
            // Only when no streams are specified and the graph is not holding is the data source
            // cleared. While holding, neither branch runs, so the shown data stays frozen even
            // with zero channels.
            if (!GetCurrentSpecification().Any() && !Graph.HoldingData)
            {
                //If we have no data dump the graph.
                Graph.DataSource = null;
                return;
            }
            if (!Graph.HoldingData)
            {
                base.Update(condition);
            }
        }

        /// <summary>
        /// Sets the current frequency of the maximum power for the specified channel.
        /// </summary>
        /// <param name="channel">The channel to set the frequency for.</param>
        /// <param name="value">The frequency of the current power maximum.</param>
        public void SetChannelFrequencyOfMaximum(string channel, double value)
        {
            // The index is -1 when Session or its StreamItems is null or the channel is not found,
            // and such values are dropped. For example, a channel that is second in StreamItems
            // writes to index 1.
            var index = Session?.StreamItems?.FindIndex(si => si.StreamItem == channel) ?? -1;
            if (index >= 0)
            {
                _frequencyValues[index] = value;
            }
        }

        /// <inheritdoc />
        protected override void AddChannelStatisticsInfo()
        {
            // Each AddNew appends one default entry to a list, so both lists grow together and
            // stay the same length as the channel count.
            MaximumValues.AddNew();
            _frequencyValues.AddNew();
        }

        /// <inheritdoc />
        protected override void RemoveChannelStatisticsInfo(int channelIndex)
        {
            MaximumValues.RemoveAt(channelIndex);
            _frequencyValues.RemoveAt(channelIndex);
        }

        /// <inheritdoc />
        protected override void OnConnected()
        {
            RegisterUpdateIfNecessary();
            // This call returns before the session exists, so Session can be null for a while
            // after connecting.
            RegisterPowerSpectrumSessionAsync().IgnoreAwait();
        }

        private async Task RegisterPowerSpectrumSessionAsync()
        {
            await StrategyLock.WaitAsync();
            try
            {
                // A second connect while a session already exists does not register another one.
                if(_powerSpectrumSession == null)
                {
                    var powerSpectrumConfiguration = new PowerSpectrumStreamConfiguration(
                        GetCurrentSpecification(),
                        null,
                        MessageCallback,
                        DecimationResolution,
                        this);
                    // The current FFT settings are copied into the configuration before
                    // registering, so the first stream already uses them.
                    UpdateParameters(powerSpectrumConfiguration);
                    _powerSpectrumService = Host.GetRunTimeService<IPowerSpectrumService>();
                    _powerSpectrumSession = await _powerSpectrumService.RegisterStreamItemsAsync(powerSpectrumConfiguration);
                    // The base class gets its decimated session from the power spectrum session,
                    // which is where SetChannelFrequencyOfMaximum looks up stream items.
                    Session = _powerSpectrumSession.DecimatedStreamRegistrationSession;
                }
            }
            finally
            {
                StrategyLock.Release();
            }
        }

        /// <inheritdoc />
        protected override void OnDisconnected()
        {
            UnregisterUpdateIfNecessary();
            UnregisterPowerSpectrumSessionAsync().IgnoreAwait();
        }

        private async Task UnregisterPowerSpectrumSessionAsync()
        {
            await StrategyLock.WaitAsync();
            try
            {
                await _powerSpectrumService.UnregisterStreamItemsAsync(_powerSpectrumSession);
                // Clearing the field lets the next connect register a fresh session.
                _powerSpectrumSession = null;
            }
            finally
            {
                StrategyLock.Release();
            }
        }


        /// <inheritdoc />
        protected override async Task UpdateStreamRegistrationAsync()
        {
            // Settings changed while holding are not sent by this call, and nothing here resends
            // them when the hold ends.
            if (_graph.HoldingData)
            {
                return;
            }

            await StrategyLock.WaitAsync();
            try
            {
                // Covers the time before registration finishes and after unregistering. In both
                // cases there is nothing to update.
                if(_powerSpectrumSession == null)
                {
                    return;
                }
                var currentSpecification = GetCurrentSpecification();
                // The new settings are written into the existing session's configuration, and then
                // the service gets the current specification.
                UpdateParameters(_powerSpectrumSession.Configuration);
                await _powerSpectrumService.UpdateStreamRegistrationAsync(_powerSpectrumSession, currentSpecification);
            }
            finally
            {
                StrategyLock.Release();
            }
        }

        /// <inheritdoc />
        public void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            if (modelElement is FFTGraphModel)
            {
                // Properties are matched by name string, and any other property change is ignored.
                if (propertyName == "WindowType" ||
                    propertyName == "AverageNumber" ||
                    propertyName == "AveragingMode" ||
                    propertyName == "Weighting" ||
                    propertyName == "dBOn" ||
                    propertyName == "FrequencyResolution")
                {
                    UpdateStreamRegistrationAsync().IgnoreAwait();
                }
            }
        }

        /// <inheritdoc />
        public void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
        }

        /// <inheritdoc />
        public void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
        }

        /// <inheritdoc />
        public bool ModelDetached(Element modelElement)
        {
            return true;
        }

        /// <summary>
        /// Callback used by the Decimation Session to handle messages that are created when a stream is contributed.
        /// </summary>
        /// <param name="message">The message being sent.</param>
        /// <param name="isRemoveMessage"><c>True</c> if this is a remove callback; otherwise, <c>false</c>.</param>
        protected virtual void MessageCallback(ISystemNodeMessage message, bool isRemoveMessage)
        {
            // The decimation session calls this with a flag, and the flag picks adding or removing
            // the matching message on the graph.
            if (isRemoveMessage)
            {
                RemoveMessage(message);
            }
            else
            {
                AddMessage(message);
            }
        }

        private void AddMessage(ISystemNodeMessage message)
        {
            // Once the host is gone or disposed, messages are dropped, not queued.
            if (Host != null && !Host.IsDisposed)
            {
                Host.GetSharedExportedValue<ScheduledActivityManager>().RunUIActivityIfNecessaryAsync("GraphModel.ReportMessage", () =>
                {
                    // The rooted check runs inside the UI activity because the element can be
                    // detached between scheduling and running.
                    if (_graph.GraphModelElement.Rooted)
                    {
                        _graph.GraphModelElement.ReportMessage(message.Severity, message.Category, null,
                            MessageDescriptor.Empty, message.FormattedText);
                    }
                }).IgnoreAwait();
            }
        }

        private void RemoveMessage(ISystemNodeMessage message)
        {
            if (Host != null && !Host.IsDisposed)
            {
                Host.GetSharedExportedValue<ScheduledActivityManager>().RunUIActivityIfNecessaryAsync("GraphModel.RemoveMessage",
                    () =>
                    {
                        if (_graph.GraphModelElement.Rooted)
                        {
                            // Only removing the appropriate messages probably wouldn't matter all that
                            // much since most graphs will only have one signal, but that will only be true until we do waveform graphs
                            // Since we don't want to unexpectedly hide messages, only remove what we need to.
                            var removedMessages = new List<IMessage>();
                            // The messages are copied with ToList, so the removals below do not
                            // change the collection that is being enumerated.
                            var allMessages = _graph.GraphModelElement.MessageScope?.AllMessages?.ToList();

                            if(allMessages == null)
                            {
                                return;
                            }

                            foreach (var messageInformation in allMessages)
                            {
                                // A match needs both category and formatted text to be equal, so
                                // every duplicate of the same message is removed, while messages
                                // from other sources are kept.
                                if (message.Category == messageInformation.Message.Category &&
                                    message.FormattedText == messageInformation.Message.FormattedText)
                                {
                                    removedMessages.Add(messageInformation.Message);
                                }
                            }
                            // Removal happens in a second pass over the collected matches.
                            foreach (var msg in removedMessages)
                            {
                                _graph.GraphModelElement.MessageScope?.AllMessages?.Remove(_graph.GraphModelElement, msg);
                            }
                        }
                    }).IgnoreAwait();
            }
        }

        private void UpdateParameters(PowerSpectrumStreamConfiguration configuration)
        {
            // A model that is not an FFTGraphModel leaves the configuration unchanged.
            if (!(_graph.GraphModelElement is FFTGraphModel graphModel))
            {
                return;
            }

            configuration.WindowTypeParameter = graphModel.WindowType;
            configuration.AveragingModeParameter = graphModel.AveragingMode;
            configuration.AveragingNumberParameter = graphModel.AverageNumber;
            configuration.AveragingWeightParameter = graphModel.Weighting;
            configuration.DbOnParameter = graphModel.DbOn;
            // The data resolution comes from this strategy's DecimationResolution, not from the
            // graph model.
            configuration.DataResolution = DecimationResolution;
            configuration.FrequencyResolutionParameter = graphModel.FrequencyResolution;
        }
    }
}
