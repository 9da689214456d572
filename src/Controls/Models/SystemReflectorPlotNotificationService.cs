using System;
using System.Windows;
using NationalInstruments.Composition;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Simple property change notification service for reflected channels.
    /// Has no functionality and used for presentation only.
    /// </summary>
    public class SystemReflectorPlotNotificationService : IPlotNotificationService
    {
        /// <summary>
        /// Default used when the node gives no expected maximum.
        /// </summary>
        private const double DefaultExpectedMaximum = 0.01;

        /// <summary>Initializes a new instance of the <see cref="SystemReflectorPlotNotificationService"/> class.</summary>
        /// <param name="plotModel">The specified plot model.</param>
        public SystemReflectorPlotNotificationService(HmiGraphPlotModel plotModel)
        {
            PlotModel = plotModel;
            RefreshSystemNode();
        }

        /// <summary>Disconnects the current PlotNotificationService.</summary>
        public void Disconnect()
        {
            // The node handler and the system reflector handler are detached under the lock.
            lock (_systemNodeLock)
            {
                var reflector = _host?.ActiveSystemReflector();
                if (reflector != null)
                {
                    WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>.RemoveHandler(reflector, nameof(ISystemReflector.BatchedSystemConfigurationChanged), BatchedSystemConfigurationChanged);
                }
                if (_systemNode != null)
                {
                    WeakEventManager<ISystemNode, NodesChangedBatchedEventArgs>.RemoveHandler(_systemNode, nameof(_systemNode.NodeChanged), BatchedSystemNodePropertyChanged);
                }
                _systemNode = null;
            }
        }
        
        /// <summary>
        /// Queries the current system node for the plot model 
        /// </summary>
        private void RefreshSystemNode()
        {
            string channel;

            // Host and channel are read under the model lock, and the lookup runs after it is
            // released.
            using (PlotModel.AcquireModelReadLock())
            {
                _host = PlotModel.Host;

                channel = PlotModel.Channel;

                // Without a host, no node is looked up and no change event is raised.
                if (_host == null)
                {
                    return;
                }
            }
            var newNode = _host.ActiveSystemReflector()?.GetNode(channel);

            UpdateSystemNodeNotificationRegistrations(newNode);

            // After a refresh every plot property may differ, so one catch-all notice is raised.
            OnPlotPropertiesChanged(new DetailedPropertyChangeEventArgs("AllPropertiesChanged"));
        }

        /// <summary>
        /// Updates the registration for notifications not related to the configuration of the system.
        /// </summary>
        private void UpdateSystemNodeNotificationRegistrations(ISystemNode newSystemNode)
        {
            lock (_systemNodeLock)
            {
                var reflector = _host.ActiveSystemReflector();
                if (reflector != null)
                {
                    WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>.RemoveHandler(reflector, nameof(ISystemReflector.BatchedSystemConfigurationChanged), BatchedSystemConfigurationChanged);
                }
                if (_systemNode != null)
                {
                    // Save off the value of things that could possibly change
                    _systemNode.TryGetCapability(out IUnitsCapability units);
                    // The old units value is captured before the node is swapped, so listeners get
                    // it as the previous value.
                    var unitsValue = units?.Value;

                    OnPlotPropertiesChanged(new DetailedPropertyChangeEventArgs("Units") { OldPropertyValue = unitsValue });

                    WeakEventManager<ISystemNode, NodesChangedBatchedEventArgs>.RemoveHandler(_systemNode, nameof(_systemNode.NodeChanged), BatchedSystemNodePropertyChanged);
                }
                _systemNode = newSystemNode;
                if (_systemNode == null)
                {
                    // With no node for the channel, the service waits for the configuration to add
                    // one.
                    WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>.AddHandler(
                        _host.ActiveSystemReflector(),
                        nameof(ISystemReflector.BatchedSystemConfigurationChanged), BatchedSystemConfigurationChanged);
                    return;
                }
                WeakEventManager<ISystemNode, NodesChangedBatchedEventArgs>.AddHandler(_systemNode, nameof(_systemNode.NodeChanged), BatchedSystemNodePropertyChanged);
            }
        }

        /// <summary>
        /// Handles a batched notification that the system node has changed
        /// </summary>
        /// <param name="sender">The node that changed.</param>
        /// <param name="e">The <see cref="NodesChangedBatchedEventArgs"/> that contains the event data.</param>
        private void BatchedSystemNodePropertyChanged(object sender, NodesChangedBatchedEventArgs e)
        {
            switch (e.CapabilityName)
            {
                case nameof(ISampleRateCapability):
                    OnPlotPropertiesChanged(new DetailedPropertyChangeEventArgs("SampleRate"));      
                    break;
                case nameof(IUnitsCapability):
                    OnPlotPropertiesChanged(new DetailedPropertyChangeEventArgs("Units"));
                    break;
                case nameof(IExpectedMaximumCapability):
                    OnPlotPropertiesChanged(new DetailedPropertyChangeEventArgs("ExpectedMaximum"));
                    break;
                case nameof(IExpectedMinimumCapability):
                    OnPlotPropertiesChanged(new DetailedPropertyChangeEventArgs("ExpectedMinimum"));
                    break;
            }
        }

        /// <summary>
        /// Handles a batched notification that the system configuration has changed
        /// </summary>
        /// <param name="sender">The node that changed.</param>
        /// <param name="e">The <see cref="NodesChangedBatchedEventArgs"/> that contains the event data.</param>
        private void BatchedSystemConfigurationChanged(object sender, NodesChangedBatchedEventArgs e)
        {
            // Only an add that names this plot's channel triggers a new lookup.
            if (e.Action == NodeChangedAction.Add && e.NodeNames.Contains(PlotModel.Channel))
                RefreshSystemNode();
        }

        #region IPlotNotificationService

        /// <summary>Gets the units currently set for the plot.</summary>
        public string Units => this.GetCapabilityValueOrDefault<IUnitsCapability, string>(null);

        /// <summary>Gets the lowest expected value for the plot.</summary>
        public double ExpectedMinimum => this.GetCapabilityValueOrDefault<IExpectedMinimumCapability, double>(0.0);

        /// <summary>Gets the highest expected value for the plot.</summary>
        public double ExpectedMaximum => this.GetCapabilityValueOrDefault<IExpectedMaximumCapability, double>(DefaultExpectedMaximum);

        /// <summary>
        /// Gets the sample rate associated with this trace.  Defaults to 100.0.
        /// </summary>
        public double SampleRate => this.GetCapabilityValueOrDefault<ISampleRateCapability, double>(100.0);

        /// <summary> Gets the value of the owned node's capability (assuming registered).
        /// If the item does not implement the specified capability type, provide the default value.
        /// </summary>
        private TValue GetCapabilityValueOrDefault<TCapability, TValue>(TValue defaultValue) where TCapability : class, IValueCapability<TValue>
        {
            lock (_systemNodeLock)
            {
                // This runs under the same lock used to swap the node.
                return _systemNode != null && _systemNode.TryGetCapability(out TCapability capability) ? capability.Value : defaultValue;
            }
        }

        /// <summary>Gets the <see cref="HmiGraphPlotModel"/> on which this notification service resides.</summary>
        public HmiGraphPlotModel PlotModel { get; }

        /// <summary>Fired when units or some other property changes</summary>
        public event EventHandler<DetailedPropertyChangeEventArgs> PlotPropertiesChanged;

        /// <summary>Raises the <see cref="PlotPropertiesChanged"/> event.</summary>
        protected virtual void OnPlotPropertiesChanged(DetailedPropertyChangeEventArgs args) => PlotPropertiesChanged?.Invoke(this, args);
        #endregion

        /// <summary>
        /// Called when channel binding changes.  Refreshes plot properties
        /// </summary>
        public void PlotChannelChanged()
        {
            // A new channel binding needs a new node, with its own handlers and notifications.
            RefreshSystemNode();
        }

        private ISystemNode _systemNode;

        private ICompositionHost _host;
        private readonly object _systemNodeLock = new object();
    }
}
