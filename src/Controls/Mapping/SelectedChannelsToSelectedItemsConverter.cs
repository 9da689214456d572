using NationalInstruments.Controls.Shell;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// A converter that selects the appropriate items in a <see cref="NationalInstruments.Controls.ResourceSelection"/> that represent the currently targeted paths.
    /// </summary>
    internal class SelectedChannelsToSelectedItemsConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Selects currently targeted channel paths in the source converter. Filters out any source paths that do not actually represent channels.
        /// </summary>
        /// <param name="values">Values to convert.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>A collection of selected items that represent the selection of original targeted paths.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<string> originalSelectedChannels = values[0] as IEnumerable<string>;
            Dictionary<string, IFilteredTreeViewDataItem> itemsDictionary = values[1] as Dictionary<string, IFilteredTreeViewDataItem>;
            return SelectChannels(originalSelectedChannels, itemsDictionary);
        }

        /// <summary>
        /// Selects the items in the appropriate full path dictionary corresponding to the full paths of the currently selected paths.
        /// </summary>
        /// <param name="selectedChannels">The paths that were already selected.</param>
        /// <param name="itemsDictionary">The dictionary consisting of full paths of all data items.</param>
        /// <returns>The collection of all selected items.</returns>
        public static ObservableCollection<IFilteredTreeViewDataItem> SelectChannels(IEnumerable<string> selectedChannels, Dictionary<string, IFilteredTreeViewDataItem> itemsDictionary)
        {
            var selectedItems = new ObservableCollection<IFilteredTreeViewDataItem>();
            // A null path list or a null dictionary yields an empty collection rather than an
            // exception.
            if (selectedChannels != null && itemsDictionary != null)
            {
                foreach (var channel in selectedChannels)
                {
                    IFilteredTreeViewDataItem item;
                    // Paths with no matching item are skipped, which is how paths that are not
                    // channels drop out; a repeated path adds the same item twice.
                    if (itemsDictionary.TryGetValue(channel, out item))
                    {
                        selectedItems.Add(item);
                    }
                }
            }
            return selectedItems;
        }

        /// <summary>
        /// Converts back and gets the full path strings for all the selected values.
        /// </summary>
        /// <param name="value">The selected value.</param>
        /// <param name="targetTypes">Target type.</param>
        /// <param name="parameter">The parameters.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The full paths for the selected value.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            IList selectedItems = value as IList;
            List<string> selectedPaths = new List<string>();
            // Items that are not tree data items are ignored rather than failing the whole
            // conversion.
            foreach (var item in selectedItems)
            {
                var selectedItem = item as IFilteredTreeViewDataItem;
                if (selectedItem != null)
                {
                    // The display content stands in for the full path, so this round trip holds
                    // only while the dictionary keys equal the items' display content.
                    selectedPaths.Add(selectedItem.DisplayContent);
                }
            }
            // The empty dictionary fills the second binding slot so the returned array matches the
            // two inputs of Convert.
            return new object[] { selectedPaths, new Dictionary<string, IFilteredTreeViewDataItem>() };
        }

        #endregion
    }
}
