namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Controls;
    using Design;
    using DynamicProperties;
    using Models;
    using NationalInstruments;
    using NationalInstruments.Controls;
    using NationalInstruments.Controls.Primitives;
    using NationalInstruments.Core;
    using NationalInstruments.DataTypes;
    using NationalInstruments.PanelCommon.SourceModel;
    using Services;

    /// <summary>
    /// Represents the ChannelArrayViewerViewModel that is specific to update the UI from underlying model
    /// </summary>
    /// <typeparam name="TOwner">The view model type that is using this implementation</typeparam>
    public class ArrayViewerChannelControlViewModelImplementation<TOwner> : ChannelControlViewModelImplementation<TOwner>
        where TOwner : ChannelArrayViewerViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// Gets the set of <see cref="NIType"/>s that we are able to map.
        /// </summary>
        /// <value>
        /// The set of NITypes that we support mapping.
        /// </value>
        internal override IReadOnlyList<NIType> AllowedMappingDataTypes => new[]
        {
            NITypes.DoubleArray1D,
            NITypes.DoubleArray2D
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayViewerChannelControlViewModelImplementation{TOwner}"/> class.
        /// </summary>
        /// <param name="viewModel">the view model</param>
        public ArrayViewerChannelControlViewModelImplementation(TOwner viewModel)
            : base(viewModel)
        {
        }

        /// <inheritdoc />
        public override void OnCreateView(object view, object channelValue)
        {
            // The base view setup must run before the Loaded handler is attached.
            base.OnCreateView(view, channelValue);
            // Update the units of the array element from the channel once the view is loaded
            ((FrameworkElement)view).Loaded += OnViewLoaded;
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // The cast throws unless the model is a ChannelArrayViewerModel.
            ChannelArrayViewerModel model = (ChannelArrayViewerModel)Model;

            // must be in a top level to pull from host service because it tames the xaml parser
            if (model.Host != null)
            {
                // Units are copied only into numeric array elements; UpdateUnitsFromChannelIfUnset
                // leaves units that are already set.
                if (model.ArrayElement is INumericModel numericModel)
                {
                    numericModel.UpdateUnitsFromChannelIfUnset(
                        model.GetChannelControlModel().Channel,
                        model.TransactionManager,
                        model.Host);
                }
            }
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            using (context.AddConfigurationPaneContent())
            {
                context.Remove(ConfigurationPaneCommands.DimensionsAndSizeGroupCommand);
                context.Remove(ConfigurationPaneCommands.AdaptToSourceGroupCommand);
            }
        }

        /// <inheritdoc />
        public override bool SetProperty(PropertySymbol identifier, object value)
        {
            ChannelArrayViewerModel model = (ChannelArrayViewerModel)Model;
            string propertyName = identifier.Name;
            // While a runtime is connected the view keeps the live value. Otherwise the preview is
            // refreshed for the new array type before the property is stored.
            if (propertyName == "ArrayType"
                && model.Host.ActiveRunTimeServiceProvider().Status != RunTimeProviderStatus.Connected)
            {
                UpdateViewValue(View, GetArrayViewValueForArrayType(model, (NIType)value));
            }
            return base.SetProperty(identifier, value);
        }

        private static object GetArrayViewValueForArrayType(ChannelArrayViewerModel arrayModel, NIType arrayType)
        {
            if (arrayModel.GetChannelControlModel().ChannelValue is Array array)
            {
                // The current value is reused only if its shape fits the fixed-size type exactly;
                // any other value falls back to the default.
                return MatchingSizeAndDimensionality(array, arrayType) ? array : arrayModel.DefaultChannelValue;
            }

            return arrayModel.DefaultChannelValue;
        }

        private static bool MatchingSizeAndDimensionality(Array array, NIType arrayType)
        {
            // Variable-size array types never match, so they always get the default value.
            if (!arrayType.IsFixedSizeArray())
            {
                return false;
            }

            if (array.Rank != arrayType.GetRank())
            {
                return false;
            }

            // Every dimension must agree. A 2×3 array matches a fixed 2D type sized [2, 3], but
            // not one sized [3, 2].
            return Enumerable.Range(0, array.Rank).All(dimension => array.GetLength(dimension) == arrayType.GetRankSizes().ElementAt(dimension));
        }

#pragma warning disable 0419, 1574

        /// <summary>
        /// Delegate called by UpdateViewValue method that provides a way for individual channel control viewmodels to update their
        /// inner views with the provided value. 
        /// </summary>
        /// <param name="view">the inner view of the <see cref="IChannelControlViewModel" /></param>
        /// <param name="newValue">the new value to be updated</param>
        public override void UpdateViewValue(object view, object newValue)
        {
            // A view of a different type throws here; the null check only covers a null view.
            ArrayViewer arrayViewer = (ArrayViewer)view;
            if (arrayViewer != null)
            {
                arrayViewer.Value = newValue;
            }
        }

#pragma warning restore 0419, 1574
        /// <summary>
        /// Handles the value changed in the ArrayViewer.
        /// </summary>
        /// <param name="newValue"> The new value for the channel control </param>
        /// <param name="source"> The Source of the changed value.</param>
        public void OnValueChanged(object newValue, PropertyChangeSource source)
        {
            // Arrays are compared by content, so an echoed value with equal elements does not
            // write the channel again.
            if (!ValuesAreEqual(newValue, ChannelControlModel.ChannelValue))
            {
                ChannelControlModel.SetChannelValue(newValue);
            }
        }

        private static bool ValuesAreEqual(object firstValue, object secondValue)
        {
            // Reference-equal values, including both null, count as equal.
            if (firstValue == secondValue)
            {
                return true;
            }
            if (!(firstValue is Array firstArray && secondValue is Array secondArray))
            {
                return Equals(firstValue, secondValue);
            }
            // Rank and each length are compared first, since element order alone cannot tell a 2×3
            // array from a 3×2 array.
            return firstArray.Rank == secondArray.Rank &&
                Enumerable.Range(0, firstArray.Rank).All(dimension => firstArray.GetLength(dimension) == secondArray.GetLength(dimension)) &&
                firstArray.Cast<object>().SequenceEqual(secondArray.Cast<object>());
        }

        internal SMRect CalculateSoftSelectionRectangle(SMRect originalSoftSelection)
        {
            var adorners = GetSoftSelectAdorners(Enumerable.Empty<System.Windows.Documents.Adorner>());
            return Mapping.MappingButtonAdorner.ExpandSoftSelectionRectangle(originalSoftSelection, adorners);
        }
    }
}
