/*
 * Opens a screen as a document through ScreenDocument.OpenAsync, connecting the runtime first when
 * asked. The tests check the document's link to runtime status and tag values, edit and operate
 * mode, locking, file watchers and project renames. EditOperateHelper is used both as the host's
 * shared export and as a standalone object, for the rule that withdrawing edit permission forces
 * operate mode.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Host;
using NationalInstruments.Composition;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.ProjectExplorer.Design;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    /// <summary>Screens opened by the host as documents, switched between edit and operate mode, and closed.</summary>
    public class DocumentTests
    {
        private static async Task<(ScreenDocument Document, CompositionHost Host)> OpenAsync(bool connected = false)
        {
            var host = HostCatalog.Compose();
            // The runtime is connected only on request; the mode, layout and file tests run
            // without it.
            if (connected)
            {
                await host.ActiveRunTimeServiceProvider().ConnectAsync();
            }

            var path = Path.GetTempFileName();
            File.WriteAllText(path, $"<Screen xmlns='{CoreConstants.ConfigurationBasedSoftwareNamespace}'><ScreenSurface Width='640' Height='480' BackgroundColor='#FF102030' BackgroundImagePath='back.png'><ChannelSlider Channel='Throttle' /></ScreenSurface></Screen>");
            return (await ScreenDocument.OpenAsync(path, host), host);
        }

        /// <summary>
        /// Reads the channel value held by the single channel model of the single slider.
        /// </summary>
        private static object Slider(ScreenDocument document) =>
            document.Screen.ScreenSurface.Components.OfType<ChannelSliderModel>().Single().QueryService<IChannelControlModel>().Single().ChannelValue;

        private static Task WriteThrottleAsync(CompositionHost host, double value) =>
            host.GetRunTimeService<ITagService>().SetTagValueAsync("Throttle", TagFactory.CreateTag(value));

        [Fact]
        public async Task OpeningAScreenDocumentInitializesItsScreenAndConnectsIt()
        {
            var (document, host) = await OpenAsync(connected: true);
            await WriteThrottleAsync(host, 12.5);
            // The render step comes between the write and the read so the new tag value can reach
            // the slider.
            await document.RenderAsync(1);

            // The envoy's reference definition is the screen itself, and the open screen is
            // registered as a status listener.
            Assert.Same(document.Envoy.ReferenceDefinition, document.Screen);
            Assert.Contains(document.Screen, host.ActiveRunTimeServiceProvider().ActiveStatusListeners);
            Assert.Equal(12.5, Slider(document));
        }

        [Fact]
        public async Task ClosingTheDocumentDisconnectsItsScreen()
        {
            var (document, host) = await OpenAsync(connected: true);
            // After closing, the screen is no longer a listener and the value 33 written
            // afterwards does not reach the slider.
            await document.CloseAsync();
            await WriteThrottleAsync(host, 33.0);
            await document.RenderAsync(1);

            Assert.DoesNotContain(document.Screen, host.ActiveRunTimeServiceProvider().ActiveStatusListeners);
            Assert.NotEqual(33.0, Slider(document));
        }

        [Fact]
        public async Task SwitchingToOperateModeReachesTheDocumentAndThePartsThatReadTheMode()
        {
            var (document, host) = await OpenAsync();
            var modes = host.GetSharedExportedValue<EditOperateHelper>();
            var site = new DocumentEditSite { ActiveDocument = document };
            var properties = (ShellSelectionCommand)DataItemCommands.PropertiesCommand;

            // What the lock toggle does; its command holds WPF images, so it does not load here.
            modes.EditMode = false;
            ((IDocumentEditOperateObserver)site.ActiveDocument).OnOperateMode(site);
            // In operate mode the properties command is refused even for an empty selection; back
            // in edit mode it is offered again.
            Assert.True(document.IsOperating);
            Assert.False(properties.CanExecute(null, Enumerable.Empty<IViewModel>(), host, site));

            modes.EditMode = true;
            ((IDocumentEditOperateObserver)site.ActiveDocument).OnEditMode(site);
            Assert.False(document.IsOperating);
            Assert.True(properties.CanExecute(null, Enumerable.Empty<IViewModel>(), host, site));
        }

        [Fact]
        public async Task ScreenSurfaceKeepsItsBackgroundAndLockedSize()
        {
            var (document, _) = await OpenAsync();
            var surface = document.Screen.ScreenSurface;

            // The markup's colour loads as a solid brush of the same value, and the size stays
            // locked at 640 by 480.
            Assert.Equal(new SMSolidColorBrush(SMColor.FromUInt32(0xFF102030)), surface.BackgroundColor);
            Assert.Equal("back.png", surface.ImagePath);
            Assert.Equal((640f, 480f), (surface.Width, surface.Height));
            Assert.Equal(PanelSizeMode.Locked, surface.PanelSizeMode);
            Assert.Equal(typeof(SMBrush), surface.GetPropertyType(ScreenSurfaceModel.BackgroundColorSymbol));
            Assert.Equal(typeof(string), surface.GetPropertyType(ScreenSurfaceModel.ImagePathSymbol));
        }

        [Fact]
        public void WithdrawingEditPermissionForcesOperateModeUntilItIsGivenBack()
        {
            var modes = new EditOperateHelper();
            var raised = new List<string>();
            modes.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // Withdrawing permission turns edit mode off, raising AllowEditMode and then EditMode.
            modes.AllowEditMode = false;
            Assert.False(modes.EditMode);
            Assert.Equal(new[] { "AllowEditMode", "EditMode" }, raised);

            raised.Clear();
            // Giving permission back turns edit mode on again, because it was on before it was
            // withdrawn.
            modes.AllowEditMode = true;
            Assert.True(modes.EditMode);
            Assert.Equal(new[] { "AllowEditMode", "EditMode" }, raised);
        }

        [Fact]
        public void EditModeStaysOffWhileNotAllowed()
        {
            var modes = new EditOperateHelper { EditMode = false };
            var raised = new List<string>();
            modes.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // Here edit mode was already off, so only AllowEditMode is raised, and setting
            // EditMode true is ignored without an event.
            modes.AllowEditMode = false;
            modes.EditMode = true;
            Assert.False(modes.EditMode);
            Assert.Equal(new[] { "AllowEditMode" }, raised);

            // Restoring permission leaves edit mode off, because the withdrawal did not turn it
            // off.
            modes.AllowEditMode = true;
            Assert.False(modes.EditMode);
        }

        [Fact]
        public async Task DocumentIsLockedWhenItsFileIsDeletedOrReadOnly()
        {
            var (document, _) = await OpenAsync();
            Assert.False(document.IsLocked);

            // The document is locked when its envoy cannot be modified, and also when the envoy is
            // marked deleted.
            document.Envoy.CanModify = false;
            Assert.True(document.IsLocked);

            document.Envoy.CanModify = true;
            document.Envoy.IsDeleted = true;
            Assert.True(document.IsLocked);
        }

        [Fact]
        public async Task FileWatchersAreKeptPerOwnerUntilRemovedOrTheDocumentCloses()
        {
            var (document, _) = await OpenAsync();
            var disposed = new List<string>();
            // Asks for a watcher under an owner key with empty handlers.
            FileSystemWatcher Watch(string owner) => document.GetFileSystemWatcher(owner, (s, e) => { }, (s, e) => { });

            var first = Watch("images");
            // The same owner gets the same watcher until it is removed. The first watcher is
            // disposed on removal and the second on close, so the order is first, then second.
            Assert.Same(first, Watch("images"));
            first.Disposed += (s, e) => disposed.Add("first");
            document.RemoveFileSystemWatcher("images");
            var second = Watch("images");
            second.Disposed += (s, e) => disposed.Add("second");
            await document.CloseAsync();

            Assert.NotSame(first, second);
            Assert.Equal(new[] { "first", "second" }, disposed);
        }

        [Fact]
        public async Task RenamingTheScreenInTheProjectMarksItDirty()
        {
            var (document, _) = await OpenAsync();
            var service = document.Envoy.QueryService<ScreenProjectItemInfoService>().Single();

            // A rename through the project item service with a blank view model is expected to
            // mark the transaction manager dirty.
            await service.RenameAsync(new ProjectItemViewModel(), "Other");

            Assert.True(document.Envoy.TransactionManager.DefaultDirtyState);
        }
    }
}
