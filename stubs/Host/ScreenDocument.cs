// Stand-in for the editor program: its screen document (the concrete document it supplies for the plug-in's), opened on a screen file, and the part of the WPF render loop for it.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.Composition;
using NationalInstruments.ContextualHelp.View;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;

namespace Host
{
    /// <summary>An open screen: the document on the envoy of a screen file, which serves the file's envoy services.</summary>
    public sealed class ScreenDocument : BaseScreenDocument
    {
        private bool _shownInEditor;

        /// <summary>Whether the screens are in operate mode, as the document was last told; its editors are then read-only.</summary>
        public bool IsOperating { get; private set; }

        /// <summary>
        /// Opens a screen file as the editor opens a document: loads the screen, attaches the envoy services, adds the
        /// envoy to the project and initializes the document on it, which initializes the screen.
        /// <see cref="RenderAsync"/> then runs the screen's collators as WPF's render loop and timers would.
        /// </summary>
        public static async Task<ScreenDocument> OpenAsync(string path, ICompositionHost host)
        {
            var screen = (ScreenModel)ScreenLoader.Load(path, host, typeof(ScreenModel).Assembly, typeof(BaseScreenModel).Assembly, typeof(Element).Assembly);
            var envoy = new Envoy(host);
            envoy.AttachServices();
            envoy.Load(screen);
            host.GetSharedExportedValue<IDocumentManager>().ActiveProject.ActiveTargetEnvoy.Envoys.Add(envoy);
            var document = new ScreenDocument();
            document.InitializeToEnvoy(envoy);
            await screen.Pending;
            return document;
        }

        /// <summary>Shows the document in a screen editor, as the editor does when it shows a document (WPF: not under Mono).</summary>
        public void ShowInEditor()
        {
            AddEditor(new ScreenEditControl { IsReadOnly = IsOperating });
            _shownInEditor = true;
        }

        /// <inheritdoc />
        public override void OnOperateMode(DocumentEditSite site) => SetOperating(true);

        /// <inheritdoc />
        public override void OnEditMode(DocumentEditSite site) => SetOperating(false);

        /// <inheritdoc />
        public override IEnumerable<DocumentOverlayHelpContent> GetOverlayHelpContent() => Enumerable.Empty<DocumentOverlayHelpContent>();

        /// <summary>Lets time pass in steps of 300 ms; at each step the screen's collators run their pending changes.</summary>
        public async Task RenderAsync(int cycles)
        {
            for (int i = 0; i < cycles; i++)
            {
                await Task.Delay(300);
                Screen.ToGatewayActionCollator.ProcessPendingDataChanges(false);
                Screen.FromGatewayActionCollator.ProcessPendingDataChanges(true);
                Screen.FromGatewayBackgroundPriorityActionCollator.ProcessPendingDataChanges(true);
            }
        }

        /// <summary>Closes the document as the editor does, which closes the screen, and then its envoy.</summary>
        public async Task CloseAsync()
        {
            FinalizeClose(false);
            await ((ScreenModel)Screen).Pending;
            Host.GetSharedExportedValue<IDocumentManager>().ActiveProject.ActiveTargetEnvoy.Envoys.Remove(Envoy);
            Envoy.Close();
        }

        private void SetOperating(bool operating)
        {
            IsOperating = operating;
            if (_shownInEditor)
            {
                SetEditorsReadOnly(operating);
            }
        }

        private void SetEditorsReadOnly(bool readOnly)
        {
            foreach (var editor in Editors)
            {
                editor.IsReadOnly = readOnly;
            }
        }
    }
}
