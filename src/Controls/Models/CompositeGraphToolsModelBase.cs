using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NationalInstruments.Composition;
using NationalInstruments.ConfigurationUI.Resources;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Persistence;
using NationalInstruments.SourceModel;
using NationalInstruments.Controls.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// The abstract model to be shared by composite graph toolbars
    /// </summary>
    public abstract class CompositeGraphToolsModelBase : ScreenSurfaceCanvasModel, IFollowerControl, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Symbol and xml name for the composite graph tools enabled member
        /// </summary>
        public const string CompositeGraphToolsEnabledName = "CompositeGraphToolsEnabled";

        /// <summary>
        /// Symbol and xml name for the Graph member
        /// </summary>
        public const string GraphName = "Graph";

        /// <summary>
        /// Symbol and xml name for the 'OffsetX' member
        /// </summary>
        public const string OffsetXName = "OffsetX";

        /// <summary>
        /// Symbol and xml name for the 'OffsetY' member
        /// </summary>
        public const string OffsetYName = "OffsetY";

        /// <summary>
        /// Symbol and xml name for the 'Locked' member
        /// </summary>
        public const string LockedName = "Locked";

        /// <summary>
        /// Sets up the mapping button, which is the only logic that is not shared between the two implementations
        /// </summary>
        /// <param name="composableControlModel">Element that is contained within the CompositeGraphToolsModel that has a PartName of MappingButton</param>
        protected abstract void SetupMappingButton(IComposableControlModel composableControlModel);

        #region Symbols - Must Preserve
        /// <summary>
        /// Enables or disables the composite graph tools
        /// </summary>
        public static readonly PropertySymbol CompositeGraphToolsEnabledSymbol =
            ExposeNonPersistedPropertySymbol<CompositeGraphToolsModelBase>(CompositeGraphToolsEnabledName, false);

        /// <summary>
        /// Graph symbol
        /// </summary>
        public static readonly PropertySymbol GraphSymbol =
            ExposePropertySymbol<CompositeGraphToolsModelBase>(GraphName, default(GraphBaseModel));

        /// <summary>
        /// OffsetX symbol
        /// </summary>
        public static readonly PropertySymbol OffsetXSymbol =
            ExposePropertySymbol<CompositeGraphToolsModelBase>(OffsetXName, 370f);

        /// <summary>
        /// OffsetY symbol
        /// </summary>
        public static readonly PropertySymbol OffsetYSymbol =
            ExposePropertySymbol<CompositeGraphToolsModelBase>(OffsetYName, 3f);

        /// <summary>
        /// Locked symbol
        /// </summary>
        public static readonly PropertySymbol LockedSymbol =
            ExposePropertySymbol<CompositeGraphToolsModelBase>(LockedName, false);
        #endregion

        /// <inheritdoc/>
        public override ViewAlignment ViewAlignment
        {
            get
            {
                return ViewAlignment.TopLeft;
            }
        }

        /// <summary>
        /// Hold button Model
        /// </summary>
        public ComposableBooleanButtonModel HoldButtonModel { get; protected set; }
        /// <summary>
        /// Pan button Model
        /// </summary>
        public ComposableBooleanButtonModel PanButtonModel { get; protected set; }
        /// <summary>
        /// Zoom horizontal button Model
        /// </summary>
        public ComposableBooleanButtonModel ZoomHorizontalButtonModel { get; protected set; }
        /// <summary>
        /// Zoom vertical button model
        /// </summary>
        public ComposableBooleanButtonModel ZoomVerticalButtonModel { get; protected set; }
        /// <summary>
        /// Reset button model
        /// </summary>
        public ComposableBooleanButtonModel ResetButtonModel { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeGraphToolsModelBase" /> class.
        /// </summary>
        protected CompositeGraphToolsModelBase()
        {
            // Disable Panel Label creation
            PanelLabel.SetShouldGetLabel(this, false);

            // Opaque light grey background, written as ARGB.
            this.BackgroundColor = new SMSolidColorBrush(SMColor.FromUInt32(0xFFF7F7F7));
        }


        /// <inheritdoc/>
        protected override void Initialize(IElementCreateInfo info)
        {
            base.Initialize(info);
            // The child buttons exist only after the whole element has been parsed, so setup waits
            // for the post-parse fixup. Newly created toolbars are not set up here.
            if (info.ForParse)
            {
                info.FixupRegistrar.RegisterPostParseFixup(this,
                    (element, services) =>
                    {
                        SetupCompositeGraphToolsModel();
                    });
            }
        }

        /// <inheritdoc/>
        public override void SetPropertyExpression(PropertySymbol identifier, PropertyExpression expression)
        {
            base.SetPropertyExpression(identifier, expression);
            if (identifier.Name == GraphName)
            {
                // Registers the toolbar as a follower of the newly bound graph so it moves with
                // that graph. A null graph registers nothing, and an earlier graph is not
                // unregistered here.
                Graph?.FollowerControls.Add(this);
            }
        }

        /// <summary>
        /// Enumerates through the child components of this model and initializes the child controls
        /// </summary>
        private void SetupCompositeGraphToolsModel()
        {
            foreach (var element in this.Components)
            {
                // Labels are hidden for every child that supports it, including the mapping
                // buttons.
                var compositeBooleanButtonModel = element as IControlLabelVisibility;
                if (compositeBooleanButtonModel != null)
                {
                    compositeBooleanButtonModel.DefaultLabelVisibility = false;
                }

                var composableControlModel = element as IComposableControlModel;
                if (composableControlModel != null)
                {
                    // Each part name is cast straight to ComposableBooleanButtonModel, so a part
                    // with a known name but another type throws. A name that is not known goes to
                    // the subclass.
                    switch (composableControlModel.PartName)
                    {
                        case "PART_HoldButton":
                            {
                                HoldButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                                // Hold is the only button that starts enabled. The others wait for
                                // ResetButtons to turn the toolbar on.
                                InitializeButton(HoldButtonModel, LocalizedStrings.HoldButton, enabledState: true);
                                continue;
                            }
                        case "PART_PanButton":
                            {
                                PanButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                                InitializeButton(PanButtonModel, LocalizedStrings.PanButton, enabledState: false);
                                continue;
                            }
                        case "PART_ZoomHorizontalButton":
                            {
                                ZoomHorizontalButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                                InitializeButton(ZoomHorizontalButtonModel, LocalizedStrings.ZoomHorizontalButton, enabledState: false);
                                continue;
                            }
                        case "PART_ZoomVerticalButton":
                            {
                                ZoomVerticalButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                                InitializeButton(ZoomVerticalButtonModel, LocalizedStrings.ZoomVerticalButton, enabledState: false);
                                continue;
                            }
                        case "PART_ResetButton":
                            {
                                ResetButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                                InitializeButton(ResetButtonModel, LocalizedStrings.ResetButton, enabledState: false);
                                continue;
                            }
                        default:
                            {
                                SetupMappingButton(composableControlModel);
                            }
                            // Unknown part names are handed to the subclass; for names it does not
                            // recognise, that handler does nothing.
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes properties for a composable button
        /// Background is set to transparent
        /// Border Brush is set to transparent
        /// </summary>
        /// <param name="button">button to setup</param>
        /// <param name="toolTipContent">Tooltip content to setup the button with</param>
        /// <param name="enabledState">Whether the button should be enabled</param>
        protected static void InitializeButton(ComposableBooleanButtonModel button, string toolTipContent, bool enabledState)
        {
            button.ToolTipContent = toolTipContent;
            button.FalseBackground = new SMSolidColorBrush(SMColors.Transparent);
            button.BorderBrush = new SMSolidColorBrush(SMColors.Transparent);
            button.Enabled = enabledState;
            // Every button starts released regardless of its saved state.
            button.Value = false;
        }

        /// <summary>
        /// Gets or sets a value that indicates whether composite graph tools are enabled
        /// </summary>
        public bool CompositeGraphToolsEnabled
        {
            get { return ImmediateValueOrDefault<bool>(CompositeGraphToolsEnabledSymbol); }
            set { SetOrReplaceImmediateValue(CompositeGraphToolsEnabledSymbol, value); }
        }

        /// <summary>
        /// Logic for when the edit context button is pushed
        /// </summary>
        /// <param name="toolbarEnabled">Whether the toolbar should be enabled</param>
        public void ResetButtons(bool toolbarEnabled)
        {
            // These properties are null until the post-parse setup finds the parts, so calling
            // this earlier throws. Enabling the toolbar selects Hold and Zoom Horizontal and
            // clears Pan and Zoom Vertical.
            HoldButtonModel.Value = toolbarEnabled;
            ZoomHorizontalButtonModel.Value = toolbarEnabled;
            ZoomVerticalButtonModel.Value = false;
            PanButtonModel.Value = false;

            ZoomHorizontalButtonModel.Enabled = toolbarEnabled;
            ZoomVerticalButtonModel.Enabled = toolbarEnabled;
            PanButtonModel.Enabled = toolbarEnabled;
            ResetButtonModel.Enabled = toolbarEnabled;
        }

        /// <summary>
        /// Logic to select a button and deselect Zoom Horizontal, Zoom Vertical, and Pan
        /// </summary>
        /// <param name="button">Button to select</param>
        public void SelectButtonDeselectOthers(ComposableBooleanButtonModel button)
        {
            // At most one of Zoom Horizontal, Zoom Vertical and Pan stays selected. Passing Hold,
            // Reset or null clears all three.
            ZoomHorizontalButtonModel.Value = (ZoomHorizontalButtonModel == button);
            ZoomVerticalButtonModel.Value = (ZoomVerticalButtonModel == button);
            PanButtonModel.Value = (PanButtonModel == button);
        }

        /// <summary>
        /// Adds the given range of components
        /// </summary>
        /// <param name="componentsToAdd"></param>
        public void ComponentsAddRange(IEnumerable<UIModel> componentsToAdd)
        {
            // Adding through ComponentsForModify raises the change that causes the XAML to be
            // regenerated.
            ComponentsForModify.AddRange(componentsToAdd);
        }

        /// <summary>
        /// Removes any items in the components that match the delegate.  This needs to use ComponentsForModify in order to 
        /// initiate a property change so the XAML gets regenerated.
        /// </summary>
        /// <param name="removeDelegate"></param>
        public void RemoveComponentsWhere(Func<object, bool> removeDelegate)
        {
            ComponentsForModify.RemoveWhere(removeDelegate);
        }

        /// <inheritdoc/>
        protected override void AddParsedComponent(Element component)
        {
            // Parsed children are added directly, so the post-parse setup can find them in
            // Components.
            AddComponent(component);
        }

        #region IFollowerControl Implementation
        /// <summary>
        /// IFollowerControl implementation
        /// Graph exposed as an ISymbol so expressions can target this member to associate a scope
        /// </summary>
        public GraphBaseModel Graph
        {
            get { return ModelValueOrDefault<GraphBaseModel>(GraphSymbol); }
            set { SetModelValue(GraphSymbol, value); }
        }

        /// <inheritdoc/>
        public Element Leader
        {
            get { return Graph; }
        }

        /// <inheritdoc/>
        public IViewElement GroupedControlOwner
        {
            // Throws if the graph is set but is not an IViewElement; a null graph gives null.
            get { return (IViewElement)Leader; }
        }

        /// <inheritdoc/>
        UIModel IFollowerControl.Model
        {
            get { return this; }
        }

        /// <inheritdoc/>
        public float OffsetX
        {
            get { return ImmediateValueOrDefault<float>(OffsetXSymbol); }
            set { SetOrReplaceImmediateValue(OffsetXSymbol, value); }
        }

        /// <inheritdoc/>
        public float OffsetY
        {
            get { return ImmediateValueOrDefault<float>(OffsetYSymbol); }
            set { SetOrReplaceImmediateValue(OffsetYSymbol, value); }
        }

        /// <inheritdoc/>
        public bool IsLocked
        {
            get { return ImmediateValueOrDefault<bool>(LockedSymbol); }
            set { SetOrReplaceImmediateValue(LockedSymbol, value); }
        }
        #endregion

        /// <inheritdoc/>
        public bool MappingButtonEnabled
        {
            get
            {
                // Mapping is possible only in edit mode. The value is read when a button is set
                // up, so a later change of mode has no effect until setup runs again.
                return this.Host.GetSharedExportedValue<EditOperateHelper>().EditMode;
            }
        }

        /// <inheritdoc/>
        public bool HasTextContent
        {
            get { return false; }
        }
    }
}
