using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Extension methods for ChannelViewModels.
    /// </summary>
    public static class ChannelViewModelExtensions
    {
        /// <summary>
        /// Gets the first associated <see cref="IChannelBoundModel"/> instance, if any
        /// </summary>
        /// <param name="viewModel">The view model to get the associated model from.</param>
        /// <returns>The associated <see cref="IChannelBoundModel"/> instance, if any</returns>
        public static IChannelBoundModel GetChannelBoundModel(this IViewModel viewModel)
        {
            // Returns null when the view model offers no IChannelBoundModel service.
            return viewModel.QueryService<IChannelBoundModel>().FirstOrDefault();
        }
        
        /// <summary>
        /// Gets the first associated <see cref="IChannelBoundModel"/> instance, if any
        /// </summary>
        /// <param name="viewModels">View models to check for <see cref="IChannelBoundModel"/> instances</param>
        /// <returns>The first associated <see cref="IChannelBoundModel"/> instance, if any</returns>
        public static IChannelBoundModel GetFirstChannelBoundModel(this IEnumerable<IViewModel> viewModels)
        {
            // The first non-null result is used. Later view models are searched when earlier ones
            // have none, and an empty sequence gives null.
            return viewModels.Select(viewModel => viewModel.GetChannelBoundModel()).FirstOrDefault(model => model != null);
        }
    }
}
