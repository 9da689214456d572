using System;
using System.Collections.Generic;
using System.Windows;
using NationalInstruments.ContextualHelp;
using NationalInstruments.Controls.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Info tip provider for Alias Browser Channels
    /// </summary>
    public class AliasBrowserChannelInfoTipProvider : InfoTipProvider
    {
        /// <summary>
        /// Maximum number of channels to be displayed in infotip.
        /// </summary>
        public const int NumberOfChannelsToBeDisplayed = 8;

        private readonly AliasBrowserChannelViewModel _channelViewModel;
        /// <summary>
        /// Reused list that the Channels getter refills on every read.
        /// </summary>
        private readonly List<AliasBrowserChannelInfoTipProvider> _channels;
        private readonly string _description;
        private Style _style;
        private string _typeOfSensor;
        private string _locationInRealWorld;

        /// <summary>
        /// Creates a new instance of AliasBrowserChannelInfoTipProvider
        /// </summary>
        /// <param name="channelViewModel">The view model for Alias Browser channels.</param>
        /// <param name="description">Infotip description to be shown for view model</param>
        public AliasBrowserChannelInfoTipProvider(AliasBrowserChannelViewModel channelViewModel, string description)
            : base(channelViewModel.DisplayContent, null, InfoTipBehavior.DisplayOnHover)
        {
            this._channelViewModel = channelViewModel;
            _channels = new List<AliasBrowserChannelInfoTipProvider>();
            _description = description;

            // The folder-or-channel decision is made once here from the current child count;
            // children added later do not rerun it.
            if (channelViewModel.ChildItems.Count > 0)
            {
                ConfigureInfoTipForNonLeaf();
            }
            else
            {
                ConfigureInfoTipForLeaf();
            }
        }

        // SourceModel reflection no longer supports obtaining input range or units information. As a result, the following members will not be populated.
        // Keeping the members, since these are used to construct infotip in the View.
        private void ConfigureInfoTipForLeaf()
        {
            // Set to empty rather than left null so the view gets empty text and a change
            // notification.
            TypeOfSensor = string.Empty;
            LocationInRealWorld = string.Empty;
        }

        private void ConfigureInfoTipForNonLeaf()
        {
            LocationInRealWorld = string.Empty;
        }

        /// <summary>
        /// Title of the infotip.
        /// </summary>
        public override string Title => string.Empty;

        /// <summary>
        /// Description of the infotip.
        /// </summary>
        public override string Description => _description ?? string.Empty;

        /// <summary>
        /// Name of the selected channel.
        /// </summary>
        public string NameOfSensor => _channelViewModel?.DisplayContent;

        /// <summary>
        /// Type of sensor.
        /// </summary>
        public string TypeOfSensor
        {
            get => _typeOfSensor;
            private set
            {
                // Notifies only on a real change, so setting the same value twice raises no event.
                if (!Equals(_typeOfSensor, value))
                {
                    _typeOfSensor = value;
                    OnPropertyChanged(nameof(TypeOfSensor));
                }
            }
        }

        /// <summary>
        /// Location of the sensor in the real world.
        /// </summary>
        public string LocationInRealWorld
        {
            get => _locationInRealWorld;
            private set
            {
                if (!Equals(_locationInRealWorld, value))
                {
                    _locationInRealWorld = value;
                    OnPropertyChanged(nameof(LocationInRealWorld));
                }
            }
        }

        /// <summary>
        /// Name of selected folder in Alias Browser.
        /// </summary>
        public string NameOfFolder => _channelViewModel?.DisplayContent;

        /// <summary>
        /// Number of channels in the selected folder.
        /// </summary>
        public int ChannelsInFolder
        {
            get
            {
                var childrenCount = 0;
                if (_channelViewModel != null && _channelViewModel.ChildItems != null)
                {
                    childrenCount = _channelViewModel.ChildItems.Count;
                }

                return childrenCount;
            }
        }

        /// <summary>
        /// List of channels, when the selected channel is a folder
        /// </summary>
        public List<AliasBrowserChannelInfoTipProvider> Channels
        {
            get
            {
                if (_channelViewModel != null && _channelViewModel.ChildItems != null)
                {
                    // Rebuilt on every read, so each access creates new child providers, and with
                    // them new child view models' providers.
                    _channels.Clear();
                    foreach (var childItem in _channelViewModel.ChildItems)
                    {
                        // Stops adding after 8 entries, but the loop still walks every child.
                        if (_channels.Count < NumberOfChannelsToBeDisplayed)
                        {
                            // A child that is not an AliasBrowserChannelViewModel is passed as
                            // null to the constructor.
                            _channels.Add(new AliasBrowserChannelInfoTipProvider(childItem as AliasBrowserChannelViewModel, string.Empty));
                        }
                    }
                }

                return _channels;
            }
        }

        /// <summary>
        /// Infotip Style.
        /// </summary>
        public Style Style
        {
            get
            {
                // Loaded once and cached, so the leaf or folder style is fixed by the child count
                // at first access.
                if (_style == null)
                {
                    // Each provider loads its own copy of the resource dictionary on first access
                    // to Style.
                    var dict = new ResourceDictionary
                    {
                        Source = new Uri("pack://application:,,,/NationalInstruments.Hmi.Core;component/Controls/Mapping/AliasBrowserChannelResourceDictionary.xaml", UriKind.RelativeOrAbsolute)
                    };
                    if (_channelViewModel.ChildItems.Count > 0)
                    {
                        _style = dict["AliasBrowserChannelInfoTipNonLeafStyle"] as Style;
                    }
                    else
                    {
                        _style = dict["AliasBrowserChannelInfoTipLeafStyle"] as Style;
                    }
                }

                return _style;
            }
        }
    }
}
