#if !SILVERLIGHT

using System.Collections.Generic;
using System.IO;

using NationalInstruments.ContextualHelp.View;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Design;

namespace NationalInstruments.Hmi.Core.Screen
{
  public abstract class BaseScreenDocument : SourceFileDocument, IDocumentEditOperateObserver, IProvideOverlayHelp
  {
    private readonly Dictionary<object, FileSystemWatcher> _watchers = new Dictionary<object, FileSystemWatcher>();
  
    public BaseScreenModel Screen { get; set; }

#region Base Class Overrides

    public override void InitializeToEnvoy(Envoy envoy)
    {
      base.InitializeToEnvoy(envoy);

      Screen = (BaseScreenModel)Definition;

      Screen.InitializeScreenAsync().IgnoreAwait(nameof(InitializeToEnvoy));
    }

    public override int InitialEditorIndex
    {
      get { return (int)ScreenEditModes.EditMode; }  // Edit Mode
    }

    public override bool CanDuplicateTab()
    {
      return false;
    }

    /// <summary>
    /// This method will return an existing watcher for the owner/type specified
    /// or it will create a new one and attach the callbacks to the events specified (these are
    /// normally System.IO.FileSystemWatcher.Changed and System.IO.FileSystemWatcher.Renamed)
    /// </summary>
    /// <param name="owner">The owner for which the file system watcher is being managed.  i.e. the cables list or the VIs list</param>
    /// <param name="changedCallback">The callback for the changed, created and deleted events</param>
    /// <param name="renamedCallback">The callback for the renamed event</param>
    /// <returns>A FileSystemWatcher specific to the type specified in the owner parameter</returns>
    public System.IO.FileSystemWatcher GetFileSystemWatcher(object owner, FileSystemEventHandler changedCallback,
                                                            RenamedEventHandler renamedCallback)
    {
      if (_watchers.ContainsKey(owner))
        return _watchers[owner];

      var result = new FileSystemWatcher();
      result.Changed += changedCallback;
      result.Created += changedCallback;
      result.Deleted += changedCallback;
      result.Renamed += renamedCallback;
      result.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
      _watchers.Add(owner, result);
      return result;
    }

    /// <summary>
    /// Call this to remove and destroy any file watchers that were stored with a call to GetFileSystemWatcher
    /// </summary>
    /// <param name="owner">The owner of the File System Watcher</param>
    public void RemoveFileSystemWatcher(object owner)
    {
      if (_watchers.ContainsKey(owner))
      {
        _watchers[owner].Dispose();
        _watchers.Remove(owner);
      }
    }

    protected override void FinalizeCloseInternal(bool removeFromProject)
    {
      Screen.FinalizeCloseAsync().IgnoreAwait(nameof(FinalizeCloseInternal));

      foreach (var watcher in _watchers)
      {
        watcher.Value.Dispose();
      }
      _watchers.Clear();
      base.FinalizeCloseInternal(removeFromProject);
    }

    public override bool IsLocked
    {
      get
      {
        if (Envoy.IsDeleted)
          return true;
        return !Envoy.CanModify;
      }
    }

    public override bool EditsModelElement(Element modelElement)
    {
      return modelElement == Screen || modelElement == Screen.File;
    }

    public override void FindViewModelForModelElement(Element modelElement, FindViewModelOptions options, System.Action<IViewModel> findComplete)
    {
      if (modelElement == Screen || modelElement == Screen.File)
      {
        if (findComplete != null)
        {
          Host.BeginInvoke(AsyncTaskPriority.DispatcherHighPriority, () => findComplete(null));
        }
      }
      else
      {
        base.FindViewModelForModelElement(modelElement, options, findComplete);
      }
    }

    public override DocumentToolBarViewModel CreateToolBarViewModel()
    {
      var result = base.CreateToolBarViewModel();
      result.ShowTargetSelector = false;
      return result;
    }

    protected override void CreateCommandContentForDocument(ICommandPresentationContext context)
    {
      base.CreateCommandContentForDocument(context);

      using (ConfigurationPaneExtensions.AddConfigurationPaneContent(context))
      {
        using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
        {
          context.Add(CanvasCommands.ScreenHeightCommand, new NumericTextBoxFactory(NITypes.UInt32));
          context.Add(CanvasCommands.ScreenWidthCommand, new NumericTextBoxFactory(NITypes.UInt32));
          context.Add(CanvasCommands.SetBackgroundImagePathCommand);
          context.Add(CanvasCommands.RemoveBackgroundImagePathCommand);
          context.Add(CanvasCommands.ScreenBackgroundBrushCommand, new ColorBoxFactory() { ColorOnly = false });
        }
      }

      using (context.AddDocumentToolBarContent())
      using (context.AddGroup(ShellToolBar.LeftGroupCommand))
      {
        context.Add(LockScreenCommands.ToggleLockCommand, ToggleButtonFactory.ForToolBar); 
      }
    }
#endregion

#region IDocumentEditOperateObserver implementation
    public virtual void OnOperateMode(DocumentEditSite site)
    {}

    public virtual void OnEditMode(DocumentEditSite site)
    {}
#endregion

#region IProvideOverlayHelp implementation
    public abstract IEnumerable<DocumentOverlayHelpContent> GetOverlayHelpContent();
    #endregion
  }
}
#endif
