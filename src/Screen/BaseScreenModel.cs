/*
 * Provides the shared screen model. It owns one ScreenSurfaceModel child component and three
 * ActionCollators, and it relays run-time provider connection phases to descendant observers.
 * InitializeScreenAsync creates and starts the collators, sends connecting then connected to
 * descendants if the provider is already connected, and then registers for status changes.
 * FinalizeCloseAsync sends disconnecting then disconnected when connected, stops the collators and
 * unregisters. A default surface is built at creation for new elements, or after parsing when the
 * file supplied none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

using NationalInstruments.SourceModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.FuseControlsImplementation;
using NationalInstruments.Hmi.Core.Controls.Models;
using System.ComponentModel.Composition;
using NationalInstruments.Hmi.Core.Services;

namespace NationalInstruments.Hmi.Core.Screen
{
  public abstract class BaseScreenModel : MergeableDefinition, IDataEngineStateChangeObserver
  {
    #region Fields
    /// <summary>
    /// Changed only through ScreenSurface, so adding and removing the component stay paired.
    /// </summary>
    private ScreenSurfaceModel _screenSurface;
    /// <summary>
    /// Local part of the XML name; XmlElementName pairs it with the configuration-based software
    /// namespace.
    /// </summary>
    private const string ElementName = "BaseScreen";
    #endregion //Fields

    #region Collator Models
    public ActionCollator ToGatewayActionCollator { get; set; }

    public ActionCollator FromGatewayActionCollator { get; set; }
    public ActionCollator FromGatewayBackgroundPriorityActionCollator { get; set; }
    #endregion // Collator Models

    #region Screen Initialization

    /// <summary>
    /// Each read queries the descendants afresh and copies them to a list under the read lock, so
    /// callers enumerate a snapshot rather than the live tree.
    /// </summary>
    public IEnumerable<IDataEngineStateChangeObserver> ProviderObserverModels
    {
      get
      {
        using (AcquireModelReadLock())
        {
          return this.GetDescendantsWithService<IDataEngineStateChangeObserver>().ToList();
        }
      }
    }

    /// <summary>
    /// Awaits observers one at a time in order. A null sequence does nothing, and an exception from
    /// one observer skips the rest.
    /// </summary>
    public async Task ConnectingControlsToProviderAsync(IEnumerable<IDataEngineStateChangeObserver> models)
    {
      if (models != null)
      {
        foreach (var model in models)
        {
          await model.OnConnectingAsync();
        }
      }
    }
    /// <summary>
    /// Same sequential pattern as above, for the connected phase.
    /// </summary>
    public async Task ConnectControlsToProviderAsync(IEnumerable<IDataEngineStateChangeObserver> models)
    {
      if (models != null)
      {
        foreach (var model in models)
        {
          await model.OnConnectedAsync();
        }
      }
    }
    /// <summary>
    /// Same sequential pattern, for the disconnecting phase.
    /// </summary>
    public async Task DisconnectingControlsFromProviderAsync(IEnumerable<IDataEngineStateChangeObserver> models)
    {
      if (models != null)
      {
        foreach (var model in models)
        {
          await model.OnDisconnectingAsync();
        }
      }
    }
    /// <summary>
    /// Same sequential pattern, for the disconnected phase.
    /// </summary>
    public async Task DisconnectControlsFromProviderAsync(IEnumerable<IDataEngineStateChangeObserver> models)
    {
      if (models != null)
      {
        foreach (var model in models)
        {
          await model.OnDisconnectedAsync();
        }
      }
    }

    /// <summary>
    /// Implements common initialization between the FUSE and Slim screen models
    /// </summary>
    public virtual async Task InitializeScreenAsync()
    {
      // Outgoing changes are asynchronous and prioritized, with a 100 ms pushing delay at
      // user-change priority.
      ToGatewayActionCollator = new ActionCollator(
        this.Host,
        isSynchronous: false,
        isPrioritized: true,
        pushingChangesDelay: TimeSpan.FromMilliseconds(100),
        priorityValue: PriorityGroups.DispatcherUserChangeUpdatePriority);
      // Incoming changes are synchronous and undelayed, at single-screen update priority.
      FromGatewayActionCollator = new ActionCollator(
        this.Host,
        isSynchronous: true,
        isPrioritized: false,
        pushingChangesDelay: default(TimeSpan),
        priorityValue: PriorityGroups.DispatcherSingleScreenUpdatePriority);
      // Same settings as the incoming collator, but at repeating-screen update priority.
      FromGatewayBackgroundPriorityActionCollator = new ActionCollator(
        this.Host,
        isSynchronous: true,
        isPrioritized: false,
        pushingChangesDelay: default(TimeSpan),
        priorityValue: PriorityGroups.DispatcherRepeatingScreenUpdatePriority);

      // The collators are started before any observer is notified, so they already run when
      // descendant connect handlers execute.
      ToGatewayActionCollator.Start();
      FromGatewayActionCollator.Start();
      FromGatewayBackgroundPriorityActionCollator.Start();

      // If the provider is not connected yet, no connect calls are made here. Later transitions
      // arrive through the listener registered below, via OnConnectingAsync and the related
      // methods.
      var provider = this.Host.ActiveRunTimeServiceProvider();
      if (provider.Status == RunTimeProviderStatus.Connected)
      {
        await ConnectingControlsToProviderAsync(ProviderObserverModels);
        await ConnectControlsToProviderAsync(ProviderObserverModels);
      }

      provider.RegisterStatusListener(this);
    }

    /// <summary>
    /// Implements common finalization between the FUSE and Slim screen models
    /// </summary>
    public virtual async Task FinalizeCloseAsync()
    {
      // Also reached from OnDetached as a fire-and-forget call.
      var provider = this.Host.ActiveRunTimeServiceProvider();

      if (provider.Status == RunTimeProviderStatus.Connected)
      {
        await DisconnectingControlsFromProviderAsync(ProviderObserverModels);
        await DisconnectControlsFromProviderAsync(ProviderObserverModels);
      }

      // The collators stop only after the disconnect notifications have been awaited.
      ToGatewayActionCollator.Stop();
      FromGatewayActionCollator.Stop();
      FromGatewayBackgroundPriorityActionCollator.Stop();

      provider.UnregisterStatusListener(this);
    }
    #endregion //Screen Initialization
    #region MergeableDefinition Overrides
    /// <summary>
    /// Namespace+local name to use when writing XML.
    /// </summary>
    public override XName XmlElementName
    {
      get
      {
        return XName.Get(ElementName, CoreConstants.ConfigurationBasedSoftwareNamespace);
      }
    }

    public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
    {
      get
      {
        // Adds version zero of the configuration-based namespace to whatever the base already
        // accepts for parsing.
        return base.ParsableNamespaceVersionCompatibility.Concat(EnumerableHelper.ToEnumerable(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero)));
      }
    }

    public ScreenSurfaceModel ScreenSurface
    {
      get { return _screenSurface; }
      // Assigning the same instance does nothing. Otherwise the old surface is removed before the
      // new one is added, and null simply clears it.
      set
      {
        if (_screenSurface != value)
        {
          if (_screenSurface != null)
            RemoveComponent(_screenSurface);

          _screenSurface = value;

          if (_screenSurface != null)
            AddComponent(_screenSurface);
        }
      }
    }

    /// <summary>
    /// Do not create default parent namespace for screens, otherwise we will get an undesirable namespace 
    /// which is just the location of the model on disck.
    /// </summary>
    public override bool CreateDefaultParentNamespace
    {
      get { return false; }
    }

    /// <summary>
    /// Walks from the element itself up through its ancestors and returns null for a null child or
    /// when no screen is found.
    /// </summary>
    public static BaseScreenModel GetBaseScreen(Element child)
    {
      return child?.GetFirstSelfAndAncestorOfType<BaseScreenModel>();
    }

    /// <summary>
    /// A parsed surface goes through the ScreenSurface setter so it becomes the tracked child;
    /// other components go to the base.
    /// </summary>
    protected override void AddParsedComponent(Element component)
    {
      var surface = component as ScreenSurfaceModel;
      if (surface != null)
      {
        ScreenSurface = surface;
      }
      else
      {
        base.AddParsedComponent(component);
      }
    }

    protected override void CreateBatchRules(ICollection<ModelBatchRule> rules)
    {
      rules.Add(new CoreBatchRule());
      rules.Add(new VerticalGrowNodeBoundsRule());
      rules.Add(new UIModelContextBatchRule());
      rules.Add(new GuidelinePanelBatchRule());  // for ToolWindowModel
      rules.Add(new PanelBatchRule());  // for ToolWindowModel
      rules.Add(new MocClusterModelBatchRule());
    }

    /// <summary>
    /// Gets or sets the composition host.
    /// </summary>
    /// <value>The composition host.</value>
    [Import]
    public override ICompositionHost Host { get; set; }

    /// <summary>
    /// Detaching starts finalization without waiting for it.
    /// </summary>
    protected override void OnDetached(IElementServices contentServices)
    {
      base.OnDetached(contentServices);

      // Disconnect screen from controller.
      FinalizeCloseAsync().IgnoreAwait(nameof(OnDetached));
    }

    public override string ToString()
    {
      return Name.ToString();
    }

    protected override bool UsesUniqueIdentifier
    {
      get
      {
        return true;
      }
    }
    #endregion //MergeableDefinition Overrides

    #region Element Overrides

    /// <summary>
    /// New elements get a surface immediately. Parsed ones wait for a post-parse fixup, so a
    /// surface read from the file via AddParsedComponent is kept and a default is made only if none
    /// was parsed.
    /// </summary>
    protected override void Initialize(IElementCreateInfo info)
    {
      base.Initialize(info);

      if (!info.ForParse)
        PlatformInitializeNew();
      else
      {
        info.FixupRegistrar.RegisterPostParseFixup(this, (sm, _) =>
        {
          InitializeNewScreenSurface();
        } );
      }
    }

    private void PlatformInitializeNew()
    {
      InitializeNewScreenSurface();
    }

    
    #endregion // Element Overrides

    /// <summary>
    /// Does nothing when a surface already exists or Host is null. Default width and height come
    /// from GuidelinePanelModel, based on the new surface's resizable panel.
    /// </summary>
    public void InitializeNewScreenSurface()
    {
      var screenSurface = ScreenSurface;
      if (screenSurface == null && Host != null)
      {

        screenSurface = (ScreenSurfaceModel)ScreenSurfaceModel.CreateScreenSurface(
          new ElementCreateInfo(Host));
        screenSurface.Width = GuidelinePanelModel.GetDefaultFrontPanelWidth(screenSurface.ResizablePanel);
        screenSurface.Height = GuidelinePanelModel.GetDefaultFrontPanelHeight(screenSurface.ResizablePanel);
        ScreenSurface = screenSurface;
      }
    }


    #region IDataEngineStateChangeObserver Implementation
    /// <summary>
    /// Provider status callbacks forward each phase to the current descendant snapshot.
    /// </summary>
    public virtual async Task OnConnectingAsync()
    {
      await ConnectingControlsToProviderAsync(ProviderObserverModels);
    }

    public virtual async Task OnConnectedAsync()
    {
      await ConnectControlsToProviderAsync(ProviderObserverModels);
    }

    public virtual async Task OnDisconnectingAsync()
    {
      await DisconnectingControlsFromProviderAsync(ProviderObserverModels);
    }

    public virtual async Task OnDisconnectedAsync()
    {
      await DisconnectControlsFromProviderAsync(ProviderObserverModels);
    }

    /// <summary>
    /// Start and shutdown need no work here and return completed tasks.
    /// </summary>
    public Task OnStartAsync()
    {
      return Task.CompletedTask;
    }

    public Task OnShutdownAsync()
    {
      return Task.CompletedTask;
    }
    #endregion //IDataEngineStateChangeObserver Implementation
  }
}
