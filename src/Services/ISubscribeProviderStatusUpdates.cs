using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The interface used to subscribe to provider status updates.
    /// </summary>
    public interface ISubscribeProviderStatusUpdates
    {
        /// <summary>
        /// A callback from CBS Core delivering notice that the provider is entering a connecting state.
        /// </summary>
        Task OnConnectingAsync();


        /// <summary>
        /// A callback from CBS Core delivering notice that the provider has entered a connected state.
        /// </summary>
        Task OnConnectedAsync();


        /// <summary>
        /// A callback from CBS Core delivering notice that the provider is entering a disconnecting state.
        /// </summary>
        Task OnDisconnectingAsync();

        /// <summary>
        /// A callback from CBS Core delivering notice that the provider has entered a disconnected state.
        /// </summary>
        Task OnDisconnectedAsync();
    }
}
