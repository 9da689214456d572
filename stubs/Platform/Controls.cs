// Stand-in for the host platform's control library: ranges, visual-tree helpers and the error marker.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Controls
{
    /// <summary>A closed range of values.</summary>
    public struct Range<T> where T : IComparable<T>
    {
        public Range(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public T Minimum { get; }

        public T Maximum { get; }
    }
}

namespace NationalInstruments.Controls.Shell
{
    public static class VisualTreeExtensions
    {
        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            foreach (var child in parent.FindVisualChildren<T>())
            {
                return child;
            }

            return null;
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match)
                {
                    yield return match;
                }

                foreach (var descendant in child.FindVisualChildren<T>())
                {
                    yield return descendant;
                }
            }
        }
    }
}

namespace NationalInstruments.CBSCommon.Controls.Factories
{
    /// <summary>The marker that shows an error on a control.</summary>
    public class ErrorVisual : Control
    {
        public Message Message { get; set; }

        public static ErrorVisual FindParentErrorVisual(DependencyObject child)
        {
            for (var parent = VisualTreeHelper.GetParent(child); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is ErrorVisual errorVisual)
                {
                    return errorVisual;
                }
            }

            return null;
        }
    }

    /// <summary>A numeric text box of the editor's dialogs.</summary>
    public class DialogNumericTextBoxDouble : Control
    {
    }
}
