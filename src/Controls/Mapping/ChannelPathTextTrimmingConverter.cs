using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Channel Path TextTrimming converter class.
    /// Trims a channel path so that it fits into the width of the given TextBlock.
    /// </summary>
    public class ChannelPathTextTrimmingConverter : IMultiValueConverter
    {
        #region Implementation specific to Converter

        /// <summary>
        /// Convert method
        /// </summary>
        /// <param name="values">Input values for conversion</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Resulting converted value</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects exactly a string and a TextBlock in this order; other types throw an
            // InvalidCastException and a shorter array throws an IndexOutOfRangeException.
            var channelPath = (string)values[0];
            var textblock = (TextBlock)values[1];

            // Trim the channel path only when it overflows the text block
            if (IsOverflowing(channelPath, textblock))
            {
                // The same overflow test used for the first check decides each trimming step, so
                // the result fits by the same measure. The render size is taken as it is when the
                // binding is evaluated.
                channelPath = SMTextTrimming.PathEllipsis.TrimText(textblock.RenderSize, channelPath, (t, _) => IsOverflowing(t, textblock), null);
            }

            return channelPath;
        }

        /// <summary>
        /// Convert Back method
        /// </summary>
        /// <param name="value">Value to convert back</param>
        /// <param name="targetTypes">Target types</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Resulting converted value</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; the binding must not write back.
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Determines whether given channel path text is overflowing
        /// </summary>
        /// <param name="text">Text to test</param>
        /// <param name="textBlock">TextBlock as input to figure overflown condition</param>
        /// <returns>Whether the text is overflowing</returns>
        public static bool IsOverflowing(string text, TextBlock textBlock)
        {
            // A null text is measured as an empty string, so a null path is tested without
            // throwing.
            var formattedText = new FormattedText(text ?? string.Empty, 
                                                  CultureInfo.CurrentUICulture, 
                                                  FlowDirection.LeftToRight, 
                                                  new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch), 
                                                  textBlock.FontSize, 
                                                  PlatformBrush.NullBrush, 
                                                  null,
                                                  TextFormattingMode.Display, 
                                                  VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

            // Compares against ActualWidth, which is zero before layout, so text measured before
            // the first layout pass can count as overflowing.
            return TextRenderer.IsOverflowing(formattedText, textBlock.ActualWidth, textBlock.LineHeight);
        }

        #endregion
    }
}
