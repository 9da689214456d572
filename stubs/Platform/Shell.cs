// Stand-in for the editor shell: the active project, edit sites and preference pages.
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;

namespace NationalInstruments.Shell
{
    /// <summary>Knows the project the user has open.</summary>
    public interface IDocumentManager
    {
        Project ActiveProject { get; }
    }

    /// <summary>The editor's document manager; the project is whatever was set as active.</summary>
    [Export(typeof(IDocumentManager))]
    [Export(typeof(IActiveProjectProvider))]
    public class DocumentManager : IDocumentManager, IActiveProjectProvider
    {
        public Project ActiveProject { get; set; } = new Project { IsRooted = true, TransactionManager = new TransactionManager() };
    }

    /// <summary>A project: where it is stored and the envoys of its active target.</summary>
    public class Project : Element
    {
        public string StoragePath { get; set; }

        public bool IsRooted { get; set; }

        public ITransactionManager TransactionManager { get; set; }

        public TargetEnvoy ActiveTargetEnvoy { get; } = new TargetEnvoy();
    }

    /// <summary>The envoy of a target, which holds the envoys of the target's documents.</summary>
    public class TargetEnvoy
    {
        public IList<Envoy> Envoys { get; } = new List<Envoy>();
    }

    /// <summary>Where a document is edited; the stand-in has none open.</summary>
    public class DocumentEditSite
    {
        public static DocumentEditSite GuessEditSite(ICompositionHost host) => null;

        public Task ShowBusyDialogAsync(NIMessageBoxWindow dialog, BasicAsyncActivity<bool> activity) => activity.RunAsync();
    }

    /// <summary>A page of the editor's preferences dialog.</summary>
    public abstract class UserPreferencesPage
    {
        public abstract PlatformVisual Visual { get; }
    }
}
