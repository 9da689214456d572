// Stand-in for the host platform's composition host: the members the plug-in calls, over real MEF.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using NationalInstruments.Core;

namespace NationalInstruments.Composition
{
    /// <summary>The editor's composition host: shared exports from MEF, and work posted to the UI.</summary>
    public interface ICompositionHost
    {
        T GetSharedExportedValue<T>();

        IEnumerable<T> GetSharedExportedValues<T>();

        void BeginInvoke(AsyncTaskPriority priority, Action action);

        bool IsDisposed { get; }

        bool CheckAccess();

        T CreateInstance<T>();
    }


    /// <summary>An <see cref="ICompositionHost"/> over a MEF container; posted work runs in order on the calling thread.</summary>
    public class CompositionHost : ICompositionHost, IDisposable
    {
        private readonly CompositionContainer _container;

        public CompositionHost(ComposablePartCatalog catalog)
        {
            _container = new CompositionContainer(catalog);
            _container.ComposeExportedValue<ICompositionHost>(this);
        }

        public T GetSharedExportedValue<T>() => _container.GetExportedValueOrDefault<T>();

        public IEnumerable<T> GetSharedExportedValues<T>() => _container.GetExportedValues<T>().ToList();

        public void BeginInvoke(AsyncTaskPriority priority, Action action) => action();

        public bool IsDisposed { get; private set; }

        public bool CheckAccess() => true;

        /// <summary>Creates a part with its imports satisfied from the container.</summary>
        public T CreateInstance<T>()
        {
            var instance = Activator.CreateInstance<T>();
            _container.SatisfyImportsOnce(System.ComponentModel.Composition.AttributedModelServices.CreatePart(instance));
            return instance;
        }

        public void Dispose()
        {
            IsDisposed = true;
            _container.Dispose();
        }
    }
}
