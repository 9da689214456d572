using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Services;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	/// <summary>
	/// Abstract base class for graph data strategies.
	/// </summary>
	public abstract class GraphDataStrategy : IPeriodicUpdateListener, IGraphDataStrategy
	{
		/// <summary>
		///Indicates whether this strategy is currently registered for periodic update callbacks.
		/// </summary>
		private bool _registered;

		/// <summary>
		/// Performs specialized update behavior when a periodic update occurs.
		/// </summary>
		/// <param name="condition">The periodic update condition.</param>
		public abstract void Update(PeriodicUpdateCondition condition);

		/// <summary>
		/// Subclasses must implement this method to handle when a channel is added.
		/// </summary>
		/// <param name="channel">The channel that was added</param>
		protected abstract void ChannelAdded(string channel);

		/// <summary>
		/// Subclasses must implement this method to handle when a channel is removed.
		/// </summary>
		/// <param name="channel">The channel that was removed</param>		
		protected abstract void ChannelRemoved(string channel);

        /// <summary>
        /// Gets the graph data sink.
        /// </summary>
        protected IGraphDataSink Graph { get; private set; }

        /// <summary>
        /// Gets the host composition object.
        /// </summary>
        protected ICompositionHost Host { get; private set; }

		/// <summary>
		/// Initializes this strategy for the passed-in <paramref name="graph"/>.
		/// </summary>
		/// <param name="graph">The graph that this strategy should manage.</param>
		public virtual void Initialize(IGraphDataSink graph)
		{
            Graph = graph;
            Host = graph.Host;
            // Weak handlers let the graph be collected even while this strategy is still
            // subscribed.
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(Graph, "PropertyChanged", GraphPropertyChanged);
			WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(Graph.Channels, "CollectionChanged", ChannelsCollectionChanged);

			// The read lock keeps Channels from changing while the existing channels are replayed,
			// so none are missed or reported twice.
			using (graph.AcquireReadLock())
			{
				foreach (var channel in graph.Channels)
				{
					ChannelAdded(channel);
				}
			}

            // A strategy created while a connection is already live would never see a Connected
            // change, so registration starts here.
            if ((Host.ActiveRunTimeServiceProvider().Status == RunTimeProviderStatus.Connected))
            {
                OnConnected();
            }
		}

		/// <summary>
		/// Event handler for CollectionChanged on the graph.Channels collection.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void ChannelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				// On a Replace action a channel appears in both NewItems and OldItems, so it is
				// added before the old one is removed.
				foreach (string channel in e.NewItems)
				{
					ChannelAdded(channel);
				}
			}
			if (e.OldItems != null)
			{
				foreach (string channel in e.OldItems)
				{
					ChannelRemoved(channel);
				}
			}
		}
		private void GraphPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Connected")
			{
				ConnectedPropertyChanged();
			}
		}

		private void ConnectedPropertyChanged()
		{
			// The same handlers run for each Connected change, and the registered flag keeps
			// repeated changes from registering twice.
			if (Graph.Connected)
			{
				OnConnected();
			}
			else
			{
				OnDisconnected();
			}
		}

		/// <summary>
		/// Handler for the Connected event.  Register for update if there is a valid connection.
		/// </summary>
		protected virtual void OnConnected()
		{
			RegisterUpdateIfNecessary();
		}

		/// <summary>
		/// Registers to receive periodic updates if this strategy is not already registered.
		/// </summary>
		protected void RegisterUpdateIfNecessary()
		{
			if (!_registered)
			{
				// The flag guards against registering twice with the update manager, which could
				// otherwise deliver duplicate updates.
				DispatcherPeriodicUpdateManager.Register(this);
				_registered = true;
			}
		}

		/// <summary>
		/// Handler for the Disconnected event.  Unregister for update if there is an invalid connection.
		/// </summary>
		protected virtual void OnDisconnected()
		{
			UnregisterUpdateIfNecessary();
		}

		/// <summary>
		/// Unregisters from periodic updates if this strategy is currently registered.
		/// </summary>
		protected void UnregisterUpdateIfNecessary()
		{
			if (_registered)
			{
				// Unregistering only when registered makes repeated disconnects harmless.
				DispatcherPeriodicUpdateManager.Unregister(this);
				_registered = false;
			}
		} 
		
		
	}
}
