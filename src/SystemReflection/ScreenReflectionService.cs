using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.Controls;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Controls.SourceModel.Forms;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Service implementation for <see cref="IScreenReflectionService" />.
    /// Sits next to a <see cref="BaseScreenModel"/> and provides hierarchical aliases.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(EnvoyService))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ScreenReflectionService : EnvoyService, IRenameSubscriber, IChannelPropertiesReflector, IDisposable, IModelObserver
    {
        /// <summary>
        /// Cached list of aliases. This is a local watch cache, this is generally more efficient
        /// than asking the Global IChannelWatch for every Alias it cares about as it really only needs the one
        /// per screen.
        /// </summary>
        private IList<string> _aliasCache;
        readonly SemaphoreSlim _cacheLock = new SemaphoreSlim(1);
        private bool _envoyLoaded;
        private IModelNotificationManager _modelNotificationManager;

        private readonly HashSet<ISystemNode> _systemNodes = new HashSet<ISystemNode>();
        private readonly object _systemNodeLock = new object();

        private static readonly NationalInstruments.Controls.Range<double> _defaultRange
            = new NationalInstruments.Controls.Range<double>(Double.NegativeInfinity, Double.PositiveInfinity);

        private BaseScreenModel Screen
        {
            get { return AssociatedEnvoy.ReferenceDefinition as BaseScreenModel; }
        }

        #region IRenameSubscriber

        /// <summary>
        /// IRenameSubscriber.AliasRenamed()
        /// </summary>
        public async Task AliasRenamedAsync(string oldUserAlias, string newUserAlias)
        {
            // The envoy is captured once so the load, the save and the loaded check all act on the
            // same envoy even if AssociatedEnvoy changes during the awaits.
            var originalEnvoy = AssociatedEnvoy;

            // If the file currently isn't loaded we know we are going to have to
            // save when we are done with it.
            var isFileNotLoaded = !originalEnvoy.IsReferencedFileLoaded();
            using (var lockedSourceFile = await originalEnvoy.LoadAsync())
            {
                // Continuations run asynchronously so code after the await does not resume inline
                // inside the transaction callback.
                var completion = new NITaskCompletionSource<bool>(FormattableString.Invariant($"{nameof(ScreenReflectionService)}.{nameof(AliasRenamedAsync)}"), TaskCreationOptions.RunContinuationsAsynchronously);

                // The rename is applied as one top-level transaction that does not mark the screen
                // dirty; saving is decided separately below.
                this.Screen.TransactionManager
                    .TransactTopLevelAndDiscardMarkingDirty("Rename channels", () =>
                {
                    IEnumerable<IChannelBoundModel> channels = Screen.GetDescendantsBreadthFirst().Select(e => e.GetChannelBoundModel());

                    // The null-conditional skips elements that are not channel bound, and only
                    // exact, case-sensitive alias matches are rewritten.
                    foreach (var chn in channels.Where(c => c?.Channel == oldUserAlias))
                    {
                        chn.Channel = newUserAlias;
                    }
                    completion.SetResult(true);
                });
                // Waiting on the completion keeps the save from starting before the transaction
                // body has run.
                await completion.Task.ConfigureAwait(false);
                
                // A file that was loaded only for this rename is saved here, otherwise the new
                // alias would be lost when it unloads; an already open file is left for the user
                // to save.
                if (isFileNotLoaded)
                {
                    await originalEnvoy.SaveAsync().ConfigureAwait(false);
                }
            }
        }

        #endregion

        #region IReflector

        /// <summary>
        /// IReflector.WatchedAliases
        /// </summary>
        public async Task<IList<string>> GetWatchedAliasesAsync()
        {
            // The semaphore serialises rebuilds so two callers never fill the same cache list at
            // once.
            await _cacheLock.WaitAsync().ConfigureAwait(false);
            try
            {
                // The cache is reused only while the screen is not open; once loaded, edits can
                // change bindings, so the list is rebuilt on every call.
                if (_aliasCache != null && !_envoyLoaded)
                {
                    // return a copy in case the client tries to modify the list.
                    return new List<string>(_aliasCache);
                }

                // The cache is replaced before loading, so if loading throws, the next call finds
                // a partial, empty list and serves it as valid while the screen stays unloaded.
                _aliasCache = new List<string>();
                // We need the screen model if we are loaded already we can just get the loaded version.
                // We are also not allowed to use any functions in the current model that we wish to override.
                var originalEnvoy = AssociatedEnvoy;

                var envoyCopy = originalEnvoy;

                using (var lockedSourceFile = await envoyCopy.LoadAsync().ConfigureAwait(false))
                {
                    var screen = (BaseScreenModel)envoyCopy.ReferenceDefinition;

                    IList<IChannelBoundModel> channels;
                    // Bindings are collected under the model read lock and copied to a list so the
                    // alias loop runs after the lock is released.
                    using (screen.AcquireModelReadLock())
                    {
                        channels = screen.GetDescendantsBreadthFirst()
                        .Select(e => e.GetChannelBoundModel()).Where(c => c != null).ToList();
                    }

                    foreach (var channel in channels)
                    {
                        // Duplicate aliases are kept, one entry per bound control.
                        _aliasCache.Add(channel.Channel);
                    }
                }
                // Unlike the cached path, this returns the cache instance itself, so a caller that
                // modifies it alters the cache.
                return _aliasCache;
            }
            finally
            {
                _cacheLock.Release();
            }
        }

        #endregion

        #region IChannelPropertyReflector

        /// <inheritdoc />
        public Range<double> GetChannelRange(string name)
        {
            // The node set is also changed from model notifications and node refreshes, so reads
            // share the same lock.
            lock (_systemNodeLock)
            {
                // Only the first node with a matching name is used; an unknown or unset channel
                // falls back to the unbounded range.
                var node = _systemNodes.FirstOrDefault(node => node.Name == name);
                if (node == null)
                {
                    return _defaultRange;
                }

                double min = GetNodeMinimum(node);
                double max = GetNodeMaximum(node);

                // An empty or inverted range, for example min 10 and max 10, is treated as no
                // usable metadata and yields the unbounded range.
                if (min < max)
                {
                    return new Range<double>(min, max);
                }
                else
                {
                    return _defaultRange;
                }
            }
        }

        private static double GetNodeMinimum(ISystemNode node)
        {
            // A node without an expected minimum is open below, so the range stays unbounded on
            // that side.
            if (!node.TryGetCapability(out IExpectedMinimumCapability minCap))
            {
                return Double.NegativeInfinity;
            }

            return minCap.Value;
        }

        private static double GetNodeMaximum(ISystemNode node)
        {
            if (!node.TryGetCapability(out IExpectedMaximumCapability maxCap))
            {
                return Double.PositiveInfinity;
            }

            return maxCap.Value;
        }

        #endregion

        #region TIEnvoy

        /// <summary>
        /// TIEnvoy.AssociatedEnvoyLoaded
        /// </summary>
        protected override void OnModelLoaded(Envoy associatedEnvoy)
        {
            // The flag is set first so a concurrent alias query stops trusting the cache built
            // from the unloaded file.
            _envoyLoaded = true;
            base.OnModelLoaded(associatedEnvoy);
            _modelNotificationManager = AssociatedEnvoy.ReferenceDefinition.GetModelNotificationManager();
            // Watching all changes lets new controls and rebinds register their channel nodes as
            // they happen.
            _modelNotificationManager.AddWatchAllObserver(this);
            // Nodes must be collected before ranges are applied, because range lookup reads only
            // from this set.
            RefreshSystemNodes();
            RefreshChannelControlRanges();
        }

        /// <summary>
        /// TIEnvoy.AssociatedEnvoyClosed
        /// </summary>
        protected override void OnModelClosing(Envoy associatedEnvoy)
        {
            _modelNotificationManager.RemoveWatchAllObserver(this);
            base.OnModelClosing(associatedEnvoy);
        }

        #endregion

        #region IModelObserver

        /// <summary>
        /// IModelObserver.ModelPropertyChanged
        /// </summary>
        public void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            // Only need to do anything for watched elements
            if (modelElement.GetChannelBoundModel() is IChannelBoundModel channelModel)
            {
                // Only a change of the bound channel matters; other property changes do not affect
                // nodes or ranges.
                if (propertyName == nameof(IChannelBoundModel.Channel))
                {
                    // The new channel's node is registered first so the range lookup below can
                    // find it.
                    AddSystemNodeForChannelIfNecessary(channelModel, Screen.Host.ActiveSystemReflector());

                    // Only numeric controls carry a range; other channel-bound elements just get
                    // their node registered.
                    if (modelElement is NumericControlModel numericControl)
                    {
                        Screen.TransactionManager
                            .TransactTopLevelAndDiscard("update channel control ranges", () =>
                        {
                            UpdateRangeForControl(numericControl);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// IModelObserver.ComponentRemoved
        /// </summary>
        public void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {}

        /// <summary>
        /// IModelObserver.ComponentAdded
        /// </summary>
        public void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
            if (newComponent.GetChannelBoundModel() is IChannelBoundModel channelModel)
            {
                AddSystemNodeForChannelIfNecessary(channelModel, Screen.Host.ActiveSystemReflector());
            }
        }

        /// <summary>
        /// IModelObserver.ModelDetached
        /// </summary>
        public bool ModelDetached(Element modelElement)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Refreshes the list of system nodes used to query for channel ranges.
        /// </summary>
        private void RefreshSystemNodes()
        {
            var reflector = Screen.Host.ActiveSystemReflector();

            IList<IChannelBoundModel> channels;
            using (Screen.AcquireModelReadLock())
            {
                channels = Screen.GetDescendantsBreadthFirst()
                .Select(e => e.GetChannelBoundModel()).Where(c => c != null).ToList();
            }

            lock (_systemNodeLock)
            {
                _systemNodes.Clear();
                foreach (var channel in channels)
                {
                    AddSystemNodeForChannelIfNecessary(channel, reflector);
                }
            }
        }

        #region Manage System Nodes

        /// <summary>
        /// Add the specified channel to our list of system nodes if we need it.
        /// </summary>
        private void AddSystemNodeForChannelIfNecessary(IChannelBoundModel channelModel, ISystemReflector reflector)
        {
            // Controls without a channel set have no node to look up.
            if (!channelModel.Channel.IsSet())
            {
                return;
            }

            lock (_systemNodeLock)
            {
                // Nodes are keyed by name, so each channel is looked up and subscribed only once.
                if (_systemNodes.All(node => node.Name != channelModel.Channel))
                {
                    var node = reflector.GetNode(channelModel.Channel);
                    // Channels the active reflector does not know are skipped; their controls then
                    // keep the unbounded range.
                    if (node == null)
                    {
                        return;
                    }
                    // A weak subscription lets the node outlive this service without keeping it
                    // alive through the handler.
                    System.Windows.WeakEventManager<ISystemNode, NodesChangedBatchedEventArgs>.AddHandler(node, "NodeChanged", SystemNodeChanged);
                    _systemNodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Handles when any system node changes, and if it was capability we watch update accordingly
        /// </summary>
        private void SystemNodeChanged(object sender, NodesChangedBatchedEventArgs e)
        {
            // Any minimum or maximum change reapplies ranges to every numeric control on the
            // screen, not only those bound to the changed node.
            if (e.CapabilityName == typeof(IExpectedMaximumCapability).Name || e.CapabilityName == typeof(IExpectedMinimumCapability).Name)
            {
                RefreshChannelControlRanges();
            }

            if (e.CapabilityName == typeof(IUnitsCapability).Name)
            {
                RefreshChannelControlUnits();
            }
        }
        #endregion Manage System Nodes

        #region Range/Units Handling

        /// <summary>
        /// Applies the ranges to all associated controls on a screen
        /// </summary>
        private void RefreshChannelControlRanges()
        {
            Screen.TransactionManager
                .TransactTopLevelAndDiscard("update channel control ranges", () =>
            {
                // The descendant list is re-read inside the transaction so controls added since
                // loading are included. Controls that are not bound to a channel are skipped.
                var controls = Screen.GetDescendantsBreadthFirst()
                .Where(element => element is NumericControlModel && element.GetChannelBoundModel() != null)
                .Cast<NumericControlModel>();

                foreach (var numericControl in controls)
                {
                    UpdateRangeForControl(numericControl);
                }
            });
        }

        /// <summary>
        /// Applies the Units to any Channel Numeric control on a screen using the channel information we have.
        /// </summary>
        private void RefreshChannelControlUnits()
        {
            Screen.TransactionManager
                .TransactTopLevelAndDiscard("update control units", () =>
            {
                var controls = Screen.GetDescendantsBreadthFirst()
                    .Where(element => element is INumericModel)
                    .Cast<INumericModel>();

                foreach (var numericControl in controls)
                {
                    // Elements that expose no channel-bound service are skipped.
                    IChannelBoundModel channelModel = numericControl.QueryService<IChannelBoundModel>().FirstOrDefault();
                    if (channelModel == null)
                    {
                        continue;
                    }

                    if (numericControl.CanShowUnitAnnotation)
                    {
                        // Units are read through the host's active reflector at the time of the
                        // change, not from the cached nodes.
                        numericControl.UnitAnnotation = Host.ActiveSystemReflector().GetUnits(channelModel.Channel);
                    }
                }
            });
        }

        /// <summary>
        /// Updates a single control with the new range from the underlying channel.
        /// </summary>
        private void UpdateRangeForControl(NumericControlModel numericModel)
        {
            // The channel range is converted to control units first, so clipping compares values
            // on the same scale.
            Range<double> channelRange = ApplyScaleAndOffsetToRange(numericModel.GetNumericChannelControlModel(), GetChannelRange(numericModel.GetChannelBoundModel().Channel));

            double modelMinAsDouble;
            double modelMaxAsDouble;
            GetModelRangeAsDouble(numericModel, out modelMinAsDouble, out modelMaxAsDouble);

            // The smaller of the current span and the channel span is kept so clipping does not
            // collapse the control's range.
            var minDiffInControl = Math.Min(modelMaxAsDouble - modelMinAsDouble, channelRange.Maximum - channelRange.Minimum);

            // Perform the clipping if necessary
            modelMinAsDouble = channelRange.Clip(modelMinAsDouble);
            modelMaxAsDouble = channelRange.Clip(modelMaxAsDouble);

            // Example: model 0..100, channel 50..200, span 100 kept; clipping gives 50..100, so
            // the maximum becomes 150.
            if ((modelMaxAsDouble - modelMinAsDouble) < minDiffInControl)
            {
                // When the minimum was clipped to the channel minimum, the span is restored
                // upward; otherwise it is restored downward from the maximum.
                if (channelRange.Minimum.CompareTo(modelMinAsDouble) == 0)
                {
                    modelMaxAsDouble = modelMinAsDouble + minDiffInControl;
                }
                else
                {
                    modelMinAsDouble = modelMaxAsDouble - minDiffInControl;
                }
            }

            SetModelRangeFromDouble(numericModel, modelMinAsDouble, modelMaxAsDouble);
        }

        /// <summary>
        /// Converts the Model's min/max values to doubles.
        /// </summary>
        /// <param name="numericModel">storage for min/max.</param>
        /// <param name="minimumAsDouble">Min value as double.</param>
        /// <param name="maximumAsDouble">Max value as double.</param>
        public static void GetModelRangeAsDouble(NumericControlModel numericModel, out double minimumAsDouble, out double maximumAsDouble)
        {
            // It is possible that the types do not match in case of some custom/LV types so handle that. 
            minimumAsDouble = (double)Convert.ChangeType(numericModel.Minimum!, typeof(double), CultureInfo.InvariantCulture);
            // ChangeType lets models whose limits are not stored as double still be compared as
            // doubles.
            maximumAsDouble = (double)Convert.ChangeType(numericModel.Maximum!, typeof(double), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts an arbitrary double to the Model's min/max numeric types and sets the new range.
        /// </summary>
        /// <param name="numericModel">numeric element to set</param>
        /// <param name="updatedMinimum">the new min as a double.</param>
        /// <param name="updatedMaximum">the new max as a double.</param>
        public static void SetModelRangeFromDouble(NumericControlModel numericModel, double updatedMinimum, double updatedMaximum)
        {
            // It is possible that the types do not match in case of some custom/LV types so handle that. 
            numericModel.SetRange(updatedMinimum, updatedMaximum);
        }

        /// <summary>
        /// Applies the Scale/Offset from the ControlModel to the range specified.
        /// </summary>
        /// <param name="model">The model that understand scale and offset</param>
        /// <param name="range">The range to manipulate</param>
        /// <returns>the new range, after Scale and Offset are applied</returns>
        public static Range<double> ApplyScaleAndOffsetToRange(INumericChannelControlModel model, Range<double> range)
        {
            // Each end point is converted on its own; a NaN result falls back to infinity on that
            // side.
            double endPointMax = ApplyScaleAndOffsetToEndPoint(model, range.Maximum, Double.PositiveInfinity);
            double endPointMin = ApplyScaleAndOffsetToEndPoint(model, range.Minimum, Double.NegativeInfinity);

            // A negative scale factor swaps the ends, for example 0..10 with scale -2 gives -20..0
            // after reordering.
            if (endPointMax < endPointMin)
            {
                return new Range<double>(endPointMax, endPointMin);
            }
            else
            {
                return new Range<double>(endPointMin, endPointMax);
            }
        }

        private static double ApplyScaleAndOffsetToEndPoint(INumericChannelControlModel model, double endPoint, double defaultEndPointValue)
        {
            // Example: end point 10 with scale 2 and offset 5 gives 25.
            double result = (endPoint * model.ChannelScaleFactor) + model.ChannelOffset;
            if (PlatformSupport.IsNaN(result))
            {
                result = defaultEndPointValue;
            }
            return result;
        }

        #endregion

        #region TIEnvoy

        /// <summary>
        /// TIEnvoy.AssociatedEnvoyClosed
        /// </summary>
        protected override void OnModelClosed(Envoy associatedEnvoy)
        {
            // Clearing the flag lets the alias cache be served again while the file is not open.
            _envoyLoaded = false;
            base.OnModelClosed(associatedEnvoy);
        }
        #endregion

        #region Disposal

        /// <summary>
        /// IDispose.Dispose()
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method to free up the event registration in unmanaged code
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the semaphore is released; the notification observer is removed when the
                // model closes.
                _cacheLock.Dispose();
            }
        }

        #endregion
    }
}
