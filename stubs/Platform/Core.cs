// Stand-in for the host platform's core library: scheduling, dispatching, logs and dialogs that the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace NationalInstruments.Core
{
    public enum AsyncTaskPriority
    {
        ProtocolStatus = 10,
        Screen = 20,
        Panel_DataUpdate = 30,
        Panel = 40,
        High = 50,
        DispatcherHighPriority = 60
    }

    public enum AsyncTaskPriorityToken
    {
        WorkerNormal
    }

    public enum ActivityResourceAffinities
    {
        None
    }

    public enum PlatformDispatcherPriority
    {
        SystemIdle,
        Background,
        Normal,
        Input,
        Render,
        Send
    }

    /// <summary>Runs work for a thread; posted work runs at once, in the order it is posted.</summary>
    public class PlatformDispatcher
    {
        public static readonly object AsyncOperationAlwaysValid = new object();

        [ThreadStatic]
        private static PlatformDispatcher _current;

        public static PlatformDispatcher Current => _current ?? (_current = new PlatformDispatcher());

        public static PlatformDispatcher UIDispatcher { get; } = new PlatformDispatcher();

        /// <summary>
        /// In this stub, posted work runs at once on the calling thread, and the validity argument
        /// is ignored.
        /// </summary>
        public void BeginInvoke(object validity, Action action) => action();
    }

    /// <summary>Raises its handler every interval, through its dispatcher, while started.</summary>
    public sealed class PlatformDispatcherTimer : IDisposable
    {
        private readonly EventHandler _handler;
        private Timer _timer;
        private TimeSpan _interval;

        public PlatformDispatcherTimer(TimeSpan interval, PlatformDispatcher dispatcher, PlatformDispatcherPriority priority, EventHandler handler)
        {
            _interval = interval;
            Dispatcher = dispatcher;
            _handler = handler;
        }

        public PlatformDispatcherTimer(TimeSpan interval, EventHandler handler)
            : this(interval, PlatformDispatcher.UIDispatcher, PlatformDispatcherPriority.Normal, handler)
        {
        }

        public PlatformDispatcher Dispatcher { get; }

        public bool IsEnabled => _timer != null;

        public TimeSpan Interval
        {
            get => _interval;
            set
            {
                _interval = value;
                _timer?.Change(value, value);
            }
        }

        /// <summary>
        /// Each tick comes from a System.Threading.Timer, so in this stub the handler runs on a
        /// thread-pool thread, because BeginInvoke runs it at once instead of on the dispatcher's
        /// thread. The priority passed to the constructor is never kept.
        /// </summary>
        public void Start() => _timer = _timer ?? new Timer(_ => Dispatcher.BeginInvoke(PlatformDispatcher.AsyncOperationAlwaysValid, () => _handler(this, EventArgs.Empty)), null, _interval, _interval);

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        public void Dispose() => Stop();
    }

    /// <summary>Collects actions and runs them in batches.</summary>
    public interface IActionCollator
    {
        void ProcessPendingDataChanges(bool forRender);

        void AddAction(object owner, Action action);
    }

    /// <summary>A named event log; child logs hang below it.</summary>
    [Export]
    public class CoreEventLog
    {
        public CoreEventLog() : this("Core", true)
        {
        }

        private CoreEventLog(string name, bool enabled)
        {
            Name = name;
            Enabled = enabled;
        }

        public string Name { get; }

        public bool Enabled { get; }

        public CoreEventLog AddChildLog(string name, bool enabled) => new CoreEventLog(Name + "." + name, enabled);
    }

    /// <summary>A collection that holds its items weakly.</summary>
    public class WeakCollection<T> : IEnumerable<T> where T : class
    {
        private readonly List<WeakReference<T>> _items = new List<WeakReference<T>>();

        public void Add(T item) => _items.Add(new WeakReference<T>(item));

        public void Remove(T item) => _items.RemoveAll(w => !w.TryGetTarget(out var target) || ReferenceEquals(target, item));

        public IEnumerator<T> GetEnumerator()
        {
            foreach (var reference in _items.ToList())
            {
                if (reference.TryGetTarget(out var target))
                {
                    yield return target;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Work that the activity manager runs.</summary>
    public class BasicAsyncActivity<T>
    {
        private readonly Func<Task<T>> _work;

        /// <summary>
        /// This stub keeps only the name and the work; the affinities and the priority are dropped.
        /// </summary>
        public BasicAsyncActivity(ActivityResourceAffinities affinities, AsyncTaskPriorityToken priority, string name, Func<Task<T>> work)
        {
            Name = name;
            _work = work;
        }

        public string Name { get; }

        public Task<T> RunAsync() => _work();
    }

    /// <summary>Runs activities, one after another.</summary>
    public interface IScheduledActivityManager
    {
        Task RunUIActivityAsync(AsyncTaskPriorityToken priority, string name, Action work);

        Task RunUIActivityAsync(AsyncTaskPriority priority, string name, Action work);

        Task RunUIActivityAsync(string name, Action work);
    }

    /// <summary>Runs activities one at a time, in the order they come.</summary>
    [Export]
    [Export(typeof(IScheduledActivityManager))]
    public class ScheduledActivityManager : IScheduledActivityManager
    {
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);
        private readonly AsyncLocal<bool> _inActivity = new AsyncLocal<bool>();

        /// <summary>Runs activities one after another; an activity started from within one runs as part of it.</summary>
        public async Task<T> RunActivityAsync<T>(BasicAsyncActivity<T> activity)
        {
            if (_inActivity.Value)
            {
                return await activity.RunAsync().ConfigureAwait(false);
            }

            await _gate.WaitAsync().ConfigureAwait(false);
            _inActivity.Value = true;
            try
            {
                return await activity.RunAsync().ConfigureAwait(false);
            }
            finally
            {
                _inActivity.Value = false;
                _gate.Release();
            }
        }

        public Task RunUIActivityAsync(AsyncTaskPriorityToken priority, string name, Action work) => RunUIActivityAsync(name, () =>
        {
            work();
            return Task.CompletedTask;
        });

        public Task RunUIActivityAsync(AsyncTaskPriorityToken priority, string name, Func<Task> work) => RunUIActivityAsync(name, work);

        public Task RunUIActivityAsync(string name, Action work) => RunUIActivityAsync(AsyncTaskPriorityToken.WorkerNormal, name, work);

        /// <summary>
        /// This stub drops the AsyncTaskPriority, so every activity waits its turn in arrival
        /// order, whatever priority it is given.
        /// </summary>
        public Task RunUIActivityAsync(AsyncTaskPriority priority, string name, Action work) => RunUIActivityAsync(AsyncTaskPriorityToken.WorkerNormal, name, work);

        public Task RunUIActivityIfNecessaryAsync(string name, Action work) => RunUIActivityAsync(AsyncTaskPriorityToken.WorkerNormal, name, work);

        public Task RunUIActivityIfNecessaryAsync(AsyncTaskPriorityToken priority, string name, Action work) => RunUIActivityAsync(priority, name, work);

        public Task RunUIActivityIfNecessaryAsync(AsyncTaskPriorityToken priority, string name, Func<Task> work) => RunUIActivityAsync(name, work);

        public Task RunUIActivityAsync(string name, Func<Task> work) => RunActivityAsync(new BasicAsyncActivity<bool>(ActivityResourceAffinities.None, AsyncTaskPriorityToken.WorkerNormal, name, async () =>
        {
            await work().ConfigureAwait(false);
            return true;
        }));
    }

    /// <summary>A lock on private members.</summary>
    public sealed class PrivateMemberLock
    {
        private readonly object _lock = new object();

        /// <summary>
        /// The name is not used in this stub.
        /// </summary>
        public PrivateMemberLock(string name)
        {
        }

        public IDisposable Acquire()
        {
            Monitor.Enter(_lock);
            return new Releaser(_lock);
        }

        private sealed class Releaser : IDisposable
        {
            private object _lock;

            public Releaser(object lockObject)
            {
                _lock = lockObject;
            }

            public void Dispose()
            {
                if (_lock != null)
                {
                    Monitor.Exit(_lock);
                    _lock = null;
                }
            }
        }
    }

    public interface IExceptionMessageProvider
    {
        string GetMessage(Exception exception);
    }

    /// <summary>The features of the application, which serve services.</summary>
    public interface IApplicationFeatureSet
    {
        IEnumerable<T> QueryService<T>() where T : class;
    }

    public static class Log
    {
        public static void AssertAreEqual(object expected, object actual, string message)
        {
            if (!Equals(expected, actual))
            {
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>Writes an internal error to the error output.</summary>
        public static void ReportErrorInternal(uint tag, string message) => Console.Error.WriteLine($"Internal error {tag}: {message}");

        public static void ReportErrorInternal(uint tag, Exception exception, string message = null) => ReportErrorInternal(tag, $"{message} {exception.Message}");

        public static void Assert(bool condition, string message) => Assert(0, condition, message);

        public static void Assert(uint tag, bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException($"Assert {tag}: {message}");
            }
        }
    }

    public enum NIMessageBoxButton
    {
        None
    }

    public enum NIMessageBoxImage
    {
        Exclamation
    }

    public enum NIMessageBoxResult
    {
        None
    }

    /// <summary>The editor's message box window; the stand-in shows nothing.</summary>
    public class NIMessageBoxWindow
    {
        public NIMessageBoxWindow(object owner, string messageBoxText, string caption, NIMessageBoxButton button, string button1Text, string button2Text, string button3Text, string helpText, NIMessageBoxImage image, object details, NIMessageBoxResult defaultResult, bool showDoNotShowAgain)
        {
        }

        public bool CloseButtonVisible { get; set; } = true;

        public bool ShowCloseButton { get; set; } = true;
    }

    /// <summary>What the editor shows for a page or pane: a WPF element.</summary>
    public sealed class PlatformVisual
    {
        private readonly object _element;

        private PlatformVisual(System.Windows.UIElement element)
        {
            _element = element;
        }

        public static implicit operator PlatformVisual(System.Windows.UIElement element) => element == null ? null : new PlatformVisual(element);

        private static PlatformVisual _nullVisual;

        private PlatformVisual(object element)
        {
            _element = element;
        }

        /// <summary>The visual that stands for no visual.</summary>
        public static PlatformVisual NullVisual => _nullVisual ?? (_nullVisual = new PlatformVisual((object)null));

        /// <summary>The wrapped element.</summary>
        public object Visual => _element;

        public System.Windows.UIElement AsUIElement => _element as System.Windows.UIElement;

        public System.Windows.FrameworkElement AsFrameworkElement => _element as System.Windows.FrameworkElement;

        /// <summary>The logical parent of the element, or the null visual.</summary>
        public PlatformVisual Parent => (_element as System.Windows.FrameworkElement)?.Parent is System.Windows.DependencyObject parent ? new PlatformVisual((object)parent) : NullVisual;

        public T AsType<T>() where T : class => _element as T;

        /// <summary>Wraps an object that is a visual; anything else gives the null visual.</summary>
        public static PlatformVisual CastToVisual(object source) => source is System.Windows.DependencyObject ? new PlatformVisual(source) : NullVisual;

        public static implicit operator PlatformVisual(System.Windows.DependencyObject element) => element == null ? null : new PlatformVisual((object)element);

        public static explicit operator System.Windows.UIElement(PlatformVisual visual) => visual?.AsUIElement;

        /// <summary>The WPF element itself.</summary>
        public object AsPlatformSpecificView => _element;

        public void SetBinding(PlatformDependencyProperty property, PlatformBinding binding) => System.Windows.Data.BindingOperations.SetBinding((System.Windows.DependencyObject)_element, property.Property, binding.Binding);

        public void ClearValue(PlatformDependencyProperty property) => ((System.Windows.DependencyObject)_element).ClearValue(property.Property);
    }

    public static class AsyncHelpers
    {
        public static Task CompletedTask => Task.CompletedTask;

        /// <summary>Lets a task run on; its failure is written to the error output.</summary>
        public static void IgnoreAwait(this Task task, string name = null) =>
            task?.ContinueWith(t => Console.Error.WriteLine($"Background work{(name == null ? string.Empty : " " + name)} failed: {t.Exception?.GetBaseException().Message}"), TaskContinuationOptions.OnlyOnFaulted);
    }

    public static class ExceptionHelper
    {
        /// <summary>Tells whether a handler may catch the exception: all but those the process cannot go on after.</summary>
        public static bool ShouldExceptionBeCaught(this Exception exception) =>
            !(exception is OutOfMemoryException || exception is StackOverflowException || exception is ThreadAbortException || exception is AccessViolationException);
    }

    public static class CompositionHostExtensions
    {
        public static void BeginInvoke(this Composition.ICompositionHost host, AsyncTaskPriority priority, Action action, string name) => host.BeginInvoke(priority, action);

        /// <summary>Runs the action on the UI thread: at once, as the stand-in host has one thread.</summary>
        public static void InvokeIfNecessary(this Composition.ICompositionHost host, Action action) => action();
    }

    public static class EnumerableExtensions
    {
        public static IEnumerable<T> Append<T>(this IEnumerable<T> items, T item) => Enumerable.Concat(items, new[] { item });

        public static void AddNew<T>(this IList<T> list) => list.Add(default(T));

        public static int FindIndex<T>(this IList<T> list, Func<T, bool> predicate) => DataValues.ListHelper.FindIndex(list, predicate);

        public static double MinOrDefault(this IEnumerable<double> values, double defaultValue) => values.DefaultIfEmpty(defaultValue).Min();

        public static double MaxOrDefault(this IEnumerable<double> values, double defaultValue) => values.DefaultIfEmpty(defaultValue).Max();

        public static bool HasExactly<T>(this IEnumerable<T> items, int count) => items.Take(count + 1).Count() == count;

        public static bool HasMoreThan<T>(this IEnumerable<T> items, int count) => items.Skip(count).Any();

        /// <summary>The items, or none when there are no items at all.</summary>
        public static IEnumerable<T> ToSafeEnumerable<T>(this IEnumerable<T> items) => items ?? Enumerable.Empty<T>();

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Add(item);
            }
        }

        /// <summary>Removes the items that match the predicate.</summary>
        public static void RemoveWhere<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            foreach (var item in collection.Where(predicate).ToList())
            {
                collection.Remove(item);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

    }

    /// <summary>Keeps preferences in memory, by the type and name that own them.</summary>
    public static class PreferencesHelper
    {
        private static readonly Dictionary<string, object> _preferences = new Dictionary<string, object>();

        public static T GetPreference<T>(Type owner, string name, T defaultValue)
        {
            lock (_preferences)
            {
                return _preferences.TryGetValue(owner.FullName + "." + name, out var value) ? (T)value : defaultValue;
            }
        }

        public static void SetPreference<T>(Type owner, string name, T value)
        {
            lock (_preferences)
            {
                _preferences[owner.FullName + "." + name] = value;
            }
        }
    }

    /// <summary>A task completion source with a name.</summary>
    public class NITaskCompletionSource<T> : TaskCompletionSource<T>
    {
        /// <summary>
        /// The name is dropped in this stub; only the options reach the base class.
        /// </summary>
        public NITaskCompletionSource(string name, TaskCreationOptions options) : base(options)
        {
        }
    }

    public static class PlatformSupport
    {
        public static bool IsNaN(double value) => double.IsNaN(value);
    }

    /// <summary>Hands the host the string tables of an assembly.</summary>
    public interface IAssemblyResources
    {
        System.Resources.ResourceManager GetResources();
    }
}

namespace NationalInstruments.RuntimeSerialization
{
    /// <summary>Writes an enum value as its name and reads it back.</summary>
    public class EnumSerializer<T> where T : struct
    {
        public string Serialize(T value) => value.ToString();
    }

    /// <summary>Exports a serializer for the values of a type.</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportTypeConverterAttribute : ExportAttribute
    {
        public ExportTypeConverterAttribute(Type type, string name) : base("TypeConverter")
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }

        public string Name { get; }
    }
}

namespace NationalInstruments
{
    public static class EnumerableHelper
    {
        public static void AddRange<T>(ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }
    }
}

namespace NationalInstruments.Restricted
{
    public static class DisposableExtensions
    {
        public static void DisposeAll<T>(this IEnumerable<T> items) where T : IDisposable
        {
            foreach (var item in items)
            {
                item.Dispose();
            }
        }
    }

    public static class StringExtensions
    {
        public static bool OrdinalEqual(this string left, string right) => string.Equals(left, right, StringComparison.Ordinal);
    }
}

namespace NationalInstruments.Core
{
    /// <summary>A read-only view of a list whose items are of a derived type.</summary>
    public class DerivedList<TBase, TDerived> : IReadOnlyList<TDerived> where TDerived : TBase
    {
        private readonly IList<TBase> _items;

        public DerivedList(IList<TBase> items)
        {
            _items = items;
        }

        public TDerived this[int index] => (TDerived)_items[index];

        public int Count => _items.Count;

        public IEnumerator<TDerived> GetEnumerator() => _items.OfType<TDerived>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
