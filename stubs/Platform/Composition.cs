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
    }

    /// <summary>An <see cref="ICompositionHost"/> over a MEF container; posted work runs in order on the calling thread.</summary>
    public class CompositionHost : ICompositionHost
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
    }
}
