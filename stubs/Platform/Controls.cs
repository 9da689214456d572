// Stand-in for the host platform's control library: ranges, visual-tree helpers and the error marker.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Controls
{
    /// <summary>A closed range of values.</summary>
    public struct Range<T> : Primitives.IRange where T : IComparable<T>
    {
        object Primitives.IRange.GetMinimum() => Minimum;

        object Primitives.IRange.GetMaximum() => Maximum;

        public Range(T start, T end)
        {
            Minimum = start;
            Maximum = end;
        }

        public T Minimum { get; }

        public T Maximum { get; }

        /// <summary>Gets the value held within the range.</summary>
        public T Clip(T value) => value.CompareTo(Minimum) < 0 ? Minimum : value.CompareTo(Maximum) > 0 ? Maximum : value;
    }

    public static class Range
    {
        public static Range<T> Create<T>(T start, T end) where T : IComparable<T> => new Range<T>(start, end);
    }

    /// <summary>The host's check box control; named by type in generated XAML.</summary>
    public class LVCheckBox : System.Windows.Controls.Primitives.ToggleButton
    {
        /// <summary>The value the check box shows.</summary>
        public bool Value
        {
            get => IsChecked == true;
            set => IsChecked = value;
        }
    }

    /// <summary>The host's button with content; named by type in generated XAML.</summary>
    public class BooleanContentButton
    {
    }

    /// <summary>The host's panel that shows a document's controls.</summary>
    public class GuidelinePanel : System.Windows.Controls.Canvas
    {
    }

    public static class FocusExtensions
    {
        public static void SetFocusable(this System.Windows.UIElement element, bool focusable) => element.Focusable = focusable;
    }

    public static class KeyboardHelpers
    {
        public static System.Windows.DependencyObject FocusedElement => System.Windows.Input.Keyboard.FocusedElement as System.Windows.DependencyObject;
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

        /// <summary>The first descendant of the type that matches the predicate, or null.</summary>
        public static T FindVisualChild<T>(this DependencyObject parent, Func<T, bool> predicate) where T : DependencyObject => parent.FindVisualChildren<T>().FirstOrDefault(predicate);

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
