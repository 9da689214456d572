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
        private object _editControl;

        public static DocumentEditSite GuessEditSite(ICompositionHost host) => null;

        /// <summary>The document being edited.</summary>
        public Document ActiveDocument { get; set; }

        /// <summary>The editor of the active document.</summary>
        public DocumentEditControl EditControl
        {
            get => (DocumentEditControl)_editControl;
            set => _editControl = value;
        }

        /// <summary>The editors of the active document: one for the active document, if there is one.</summary>
        public IEnumerable<DocumentEditorInfo> ActiveEditors => ActiveDocument == null ? new DocumentEditorInfo[0] : new[] { new DocumentEditorInfo(ActiveDocument) };

        /// <summary>Rebuilds the command content (ribbon, configuration pane); the stand-in shows none.</summary>
        public void RefreshCommandContent(RefreshCommandOption option)
        {
        }

        /// <summary>Rebuilds all command content; the stand-in shows none.</summary>
        public void RefreshCommandContent()
        {
        }

        /// <summary>The edit site of the editor that shows the visual, or null.</summary>
        public static DocumentEditSite GetEditSite(PlatformVisual visual) => DocumentEditControl.FindEditControl(visual?.Visual as System.Windows.DependencyObject)?.EditSite;

        /// <summary>Puts the find-and-replace bar of the active document in the panel (the stand-in's documents have none).</summary>
        public void AddFindReplaceControlToContainer(System.Windows.Controls.Panel container)
        {
        }

        private readonly Dictionary<string, object> _toolWindows = new Dictionary<string, object>();

        /// <summary>Shows the tool window with the id and gives its visual.</summary>
        public System.Windows.FrameworkElement ShowToolWindow(string toolWindowId, bool activate)
        {
            if (!_toolWindows.TryGetValue(toolWindowId, out var toolWindow))
            {
                toolWindow = new System.Windows.Controls.ContentControl();
                _toolWindows[toolWindowId] = toolWindow;
            }
            return (System.Windows.FrameworkElement)toolWindow;
        }

        public Task ShowBusyDialogAsync(NIMessageBoxWindow dialog, BasicAsyncActivity<bool> activity) => activity.RunAsync();
    }

    /// <summary>A page of the editor's preferences dialog.</summary>
    public abstract class UserPreferencesPage
    {
        public abstract PlatformVisual Visual { get; }
    }
}
