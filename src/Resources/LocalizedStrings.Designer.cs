#pragma warning disable 1591

namespace NationalInstruments.Hmi.Core.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LocalizedStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NationalInstruments.Hmi.Core.Resources.LocalizedStrings", typeof(LocalizedStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ActionCommands_ActionConfigGroupCommandName {
            get {
                return ResourceManager.GetString("ActionCommands_ActionConfigGroupCommandName", resourceCulture);
            }
        }

        public static string ActionCommands_ActionLabelCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ActionCommands_ActionLabelCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ActionCommands_ActionPathCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ActionCommands_ActionPathCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ActionCommands_ArgumentsCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ActionCommands_ArgumentsCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ActionCommands_DescriptionCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ActionCommands_DescriptionCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ActionCommands_SetActionTypeCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ActionCommands_SetActionTypeCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ActionControlViewModelImplementation_CreateCommandContent_Action_Filter {
            get {
                return ResourceManager.GetString("ActionControlViewModelImplementation_CreateCommandContent_Action_Filter", resourceCulture);
            }
        }

        public static string ActionImageButton_DocumentationName {
            get {
                return ResourceManager.GetString("ActionImageButton_DocumentationName", resourceCulture);
            }
        }

        public static string ActionTextButton_DocumentationName {
            get {
                return ResourceManager.GetString("ActionTextButton_DocumentationName", resourceCulture);
            }
        }

        public static string AliasBrowserChannelViewModel_GetInfoTipDescription_ChannelDoesNotExist {
            get {
                return ResourceManager.GetString("AliasBrowserChannelViewModel_GetInfoTipDescription_ChannelDoesNotExist", resourceCulture);
            }
        }

        public static string AliasBrowserChannelViewModel_GetInfoTipDescription_ChannelNotConfigured {
            get {
                return ResourceManager.GetString("AliasBrowserChannelViewModel_GetInfoTipDescription_ChannelNotConfigured", resourceCulture);
            }
        }

        public static string BaseScreenEditControl_AddScreenSurfaceMenuCommands_ShowLabelCommand_LabelTitle {
            get {
                return ResourceManager.GetString("BaseScreenEditControl_AddScreenSurfaceMenuCommands_ShowLabelCommand_LabelTitle", resourceCulture);
            }
        }

        public static string BooleanCommands_BooleanRangeBehavior {
            get {
                return ResourceManager.GetString("BooleanCommands_BooleanRangeBehavior", resourceCulture);
            }
        }

        public static string BooleanCommands_LowerBound {
            get {
                return ResourceManager.GetString("BooleanCommands_LowerBound", resourceCulture);
            }
        }

        public static string BooleanCommands_SingleBound {
            get {
                return ResourceManager.GetString("BooleanCommands_SingleBound", resourceCulture);
            }
        }

        public static string BooleanCommands_ToggleLatchCommand_LabelTitle {
            get {
                return ResourceManager.GetString("BooleanCommands_ToggleLatchCommand_LabelTitle", resourceCulture);
            }
        }

        public static string BooleanCommands_TrueInsideBounds {
            get {
                return ResourceManager.GetString("BooleanCommands_TrueInsideBounds", resourceCulture);
            }
        }

        public static string BooleanCommands_TrueOutsideBounds {
            get {
                return ResourceManager.GetString("BooleanCommands_TrueOutsideBounds", resourceCulture);
            }
        }

        public static string BooleanCommands_TrueWhenEqualTo {
            get {
                return ResourceManager.GetString("BooleanCommands_TrueWhenEqualTo", resourceCulture);
            }
        }

        public static string BooleanCommands_TrueWhenNotEqualTo {
            get {
                return ResourceManager.GetString("BooleanCommands_TrueWhenNotEqualTo", resourceCulture);
            }
        }

        public static string BooleanCommands_UpperBound {
            get {
                return ResourceManager.GetString("BooleanCommands_UpperBound", resourceCulture);
            }
        }

        public static string BooleanCommands_ValuesSubgroupCommandName {
            get {
                return ResourceManager.GetString("BooleanCommands_ValuesSubgroupCommandName", resourceCulture);
            }
        }

        public static string BooleanRenderProperties_FalseImageName {
            get {
                return ResourceManager.GetString("BooleanRenderProperties_FalseImageName", resourceCulture);
            }
        }

        public static string BooleanRenderProperties_IndeterminateImageName {
            get {
                return ResourceManager.GetString("BooleanRenderProperties_IndeterminateImageName", resourceCulture);
            }
        }

        public static string BooleanRenderProperties_TrueImageName {
            get {
                return ResourceManager.GetString("BooleanRenderProperties_TrueImageName", resourceCulture);
            }
        }

        public static string BooleanRibbonCommands_ChangeContentGlyphDialogFileFilter {
            get {
                return ResourceManager.GetString("BooleanRibbonCommands_ChangeContentGlyphDialogFileFilter", resourceCulture);
            }
        }

        public static string BooleanRibbonCommands_ChangeContentGlyphDialogTitle {
            get {
                return ResourceManager.GetString("BooleanRibbonCommands_ChangeContentGlyphDialogTitle", resourceCulture);
            }
        }

        public static string BooleanRibbonCommands_ContentCommandName {
            get {
                return ResourceManager.GetString("BooleanRibbonCommands_ContentCommandName", resourceCulture);
            }
        }

        public static string BooleanRibbonCommands_MechanicalActionCommandName {
            get {
                return ResourceManager.GetString("BooleanRibbonCommands_MechanicalActionCommandName", resourceCulture);
            }
        }

        public static string BooleanRibbonCommands_MechanicalActionSwitchUntilReleasedCommandName {
            get {
                return ResourceManager.GetString("BooleanRibbonCommands_MechanicalActionSwitchUntilReleasedCommandName", resourceCulture);
            }
        }

        public static string BooleanRibbonCommands_MechanicalActionSwitchWhenPressedCommandName {
            get {
                return ResourceManager.GetString("BooleanRibbonCommands_MechanicalActionSwitchWhenPressedCommandName", resourceCulture);
            }
        }

        public static string BooleanRibbonCommands_MechanicalActionSwitchWhenReleasedCommandName {
            get {
                return ResourceManager.GetString("BooleanRibbonCommands_MechanicalActionSwitchWhenReleasedCommandName", resourceCulture);
            }
        }

        public static string CanvasCommands_BackgroundBrushCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_BackgroundBrushCommand_LabelTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_GetFilePath_DialogTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_GetFilePath_DialogTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_GetFilePath_FilterString {
            get {
                return ResourceManager.GetString("CanvasCommands_GetFilePath_FilterString", resourceCulture);
            }
        }

        public static string CanvasCommands_RemoveBackgroundImagePathCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_RemoveBackgroundImagePathCommand_LabelTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_RemoveImagePathCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_RemoveImagePathCommand_LabelTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_ScreenBackgroundBrushCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_ScreenBackgroundBrushCommand_LabelTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_ScreenHeightCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_ScreenHeightCommand_LabelTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_ScreenWidthCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_ScreenWidthCommand_LabelTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_SetBackgroundImagePathCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_SetBackgroundImagePathCommand_LabelTitle", resourceCulture);
            }
        }

        public static string CanvasCommands_SetImagePathCommand_LabelTitle {
            get {
                return ResourceManager.GetString("CanvasCommands_SetImagePathCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ChannelConfigurationMessage_DisabledChannel {
            get {
                return ResourceManager.GetString("ChannelConfigurationMessage_DisabledChannel", resourceCulture);
            }
        }

        public static string ChannelConfigurationMessage_ErrorOnChannel {
            get {
                return ResourceManager.GetString("ChannelConfigurationMessage_ErrorOnChannel", resourceCulture);
            }
        }

        public static string ChannelDisabled {
            get {
                return ResourceManager.GetString("ChannelDisabled", resourceCulture);
            }
        }

        public static string ChannelError {
            get {
                return ResourceManager.GetString("ChannelError", resourceCulture);
            }
        }

        public static string ChannelIsAlreadyMappedToOpposite {
            get {
                return ResourceManager.GetString("ChannelIsAlreadyMappedToOpposite", resourceCulture);
            }
        }

        public static string ChannelValueOutOfRange {
            get {
                return ResourceManager.GetString("ChannelValueOutOfRange", resourceCulture);
            }
        }

        public static string ChartHistoryLengthLabel {
            get {
                return ResourceManager.GetString("ChartHistoryLengthLabel", resourceCulture);
            }
        }

        public static string ChartVisibleRangeLabel {
            get {
                return ResourceManager.GetString("ChartVisibleRangeLabel", resourceCulture);
            }
        }

        public static string CommandArgsInvalid {
            get {
                return ResourceManager.GetString("CommandArgsInvalid", resourceCulture);
            }
        }

        public static string CommonRenderProperties_BackgroundImageName {
            get {
                return ResourceManager.GetString("CommonRenderProperties_BackgroundImageName", resourceCulture);
            }
        }

        public static string CommonRenderProperties_ContentPlaceholderImageName {
            get {
                return ResourceManager.GetString("CommonRenderProperties_ContentPlaceholderImageName", resourceCulture);
            }
        }

        public static string ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommandParameter_Control {
            get {
                return ResourceManager.GetString("ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommandParameter_Control", resourceCulture);
            }
        }

        public static string ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommandParameter_Indicator {
            get {
                return ResourceManager.GetString("ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommandParameter_Indicator", resourceCulture);
            }
        }

        public static string ConfigurationBasedSoftwareControlIndicatorCommands_SetControlToIndicatorCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ConfigurationBasedSoftwareControlIndicatorCommands_SetControlToIndicatorCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ConfigurationBasedSoftwareControlIndicatorCommands_SetIndicatorToControlCommand_LabelTitle {
            get {
                return ResourceManager.GetString("ConfigurationBasedSoftwareControlIndicatorCommands_SetIndicatorToControlCommand_LabelTitle", resourceCulture);
            }
        }

        public static string DataHistory {
            get {
                return ResourceManager.GetString("DataHistory", resourceCulture);
            }
        }

        public static string DataItemCommands_PropertiesCommand_LabelTitle {
            get {
                return ResourceManager.GetString("DataItemCommands_PropertiesCommand_LabelTitle", resourceCulture);
            }
        }

        public static string DataSource {
            get {
                return ResourceManager.GetString("DataSource", resourceCulture);
            }
        }

        public static string DefaultYAxisLabel {
            get {
                return ResourceManager.GetString("DefaultYAxisLabel", resourceCulture);
            }
        }

        public static string DriftWarning {
            get {
                return ResourceManager.GetString("DriftWarning", resourceCulture);
            }
        }

        public static string EditorRootName {
            get {
                return ResourceManager.GetString("EditorRootName", resourceCulture);
            }
        }

        public static string FFTCommands_AverageNumberLabel {
            get {
                return ResourceManager.GetString("FFTCommands_AverageNumberLabel", resourceCulture);
            }
        }

        public static string FFTCommands_AveragingGroupName {
            get {
                return ResourceManager.GetString("FFTCommands_AveragingGroupName", resourceCulture);
            }
        }

        public static string FFTCommands_AveragingModeLabel {
            get {
                return ResourceManager.GetString("FFTCommands_AveragingModeLabel", resourceCulture);
            }
        }

        public static string FFTCommands_DbOnLabel {
            get {
                return ResourceManager.GetString("FFTCommands_DbOnLabel", resourceCulture);
            }
        }

        public static string FFTCommands_FrequencyResolutionLabel {
            get {
                return ResourceManager.GetString("FFTCommands_FrequencyResolutionLabel", resourceCulture);
            }
        }

        public static string FFTCommands_FrequencySettingGroupName {
            get {
                return ResourceManager.GetString("FFTCommands_FrequencySettingGroupName", resourceCulture);
            }
        }

        public static string FFTCommands_SetAxisAutoScaleLabel {
            get {
                return ResourceManager.GetString("FFTCommands_SetAxisAutoScaleLabel", resourceCulture);
            }
        }

        public static string FFTCommands_WeightingTypeLabel {
            get {
                return ResourceManager.GetString("FFTCommands_WeightingTypeLabel", resourceCulture);
            }
        }

        public static string FFTCommands_WindowTypeLabel {
            get {
                return ResourceManager.GetString("FFTCommands_WindowTypeLabel", resourceCulture);
            }
        }

        public static string FFTCommands_YAxisGroupName {
            get {
                return ResourceManager.GetString("FFTCommands_YAxisGroupName", resourceCulture);
            }
        }

        public static string FFTGraphDisplayName {
            get {
                return ResourceManager.GetString("FFTGraphDisplayName", resourceCulture);
            }
        }

        public static string HighSpeedGraphDisplayName {
            get {
                return ResourceManager.GetString("HighSpeedGraphDisplayName", resourceCulture);
            }
        }

        public static string HmiAxisCommands_ShowDateFormatCommand_LabelTitle {
            get {
                return ResourceManager.GetString("HmiAxisCommands_ShowDateFormatCommand_LabelTitle", resourceCulture);
            }
        }

        public static string HmiChartModelRegisterChannelNoActiveSystemConfiguration {
            get {
                return ResourceManager.GetString("HmiChartModelRegisterChannelNoActiveSystemConfiguration", resourceCulture);
            }
        }

        public static string HmiChartModelUnregisterChannelNoActiveSystemConfiguration {
            get {
                return ResourceManager.GetString("HmiChartModelUnregisterChannelNoActiveSystemConfiguration", resourceCulture);
            }
        }

        public static string HmiChartPlotCommands_ChartHistoryLengthMatchesChartCommand_LabelTitle {
            get {
                return ResourceManager.GetString("HmiChartPlotCommands_ChartHistoryLengthMatchesChartCommand_LabelTitle", resourceCulture);
            }
        }

        public static string HmiGraphCommand_VisibleLengthExceedsHistoryLengthError {
            get {
                return ResourceManager.GetString("HmiGraphCommand_VisibleLengthExceedsHistoryLengthError", resourceCulture);
            }
        }

        public static string HmiGraphCommands_ConfigureGraphHistoryLengthInfo {
            get {
                return ResourceManager.GetString("HmiGraphCommands_ConfigureGraphHistoryLengthInfo", resourceCulture);
            }
        }

        public static string HmiGraphCommands_GraphHeldCannotAdjustVisibleRangeTooltip {
            get {
                return ResourceManager.GetString("HmiGraphCommands_GraphHeldCannotAdjustVisibleRangeTooltip", resourceCulture);
            }
        }

        public static string HmiGraphCommands_HighSpeedHistoryLengthUnits {
            get {
                return ResourceManager.GetString("HmiGraphCommands_HighSpeedHistoryLengthUnits", resourceCulture);
            }
        }

        public static string HmiGraphCommands_HoldGraphDataCommand_LabelTitle {
            get {
                return ResourceManager.GetString("HmiGraphCommands_HoldGraphDataCommand_LabelTitle", resourceCulture);
            }
        }

        public static string HmiGraphCommands_LongHistoryLengthUnits {
            get {
                return ResourceManager.GetString("HmiGraphCommands_LongHistoryLengthUnits", resourceCulture);
            }
        }

        public static string HmiGraphCommands_PlotAreaHighlightingDisabledWarning {
            get {
                return ResourceManager.GetString("HmiGraphCommands_PlotAreaHighlightingDisabledWarning", resourceCulture);
            }
        }

        public static string HmiGraphCommands_PlotHighlightingCommand_LabelTitle {
            get {
                return ResourceManager.GetString("HmiGraphCommands_PlotHighlightingCommand_LabelTitle", resourceCulture);
            }
        }

        public static string HmiGraphCommands_UnholdGraphDataCommand_LabelTitle {
            get {
                return ResourceManager.GetString("HmiGraphCommands_UnholdGraphDataCommand_LabelTitle", resourceCulture);
            }
        }

        public static string HmiGraphCommands_VisibleLengthExceedsHistoryLengthTooltip {
            get {
                return ResourceManager.GetString("HmiGraphCommands_VisibleLengthExceedsHistoryLengthTooltip", resourceCulture);
            }
        }

        public static string HmiGraphPlotLegendCommands_LegendHeightFollowsGraphCommand_LabelTitle {
            get {
                return ResourceManager.GetString("HmiGraphPlotLegendCommands_LegendHeightFollowsGraphCommand_LabelTitle", resourceCulture);
            }
        }

        public static string HmiMappingControl_DefaultSearchBoxText {
            get {
                return ResourceManager.GetString("HmiMappingControl_DefaultSearchBoxText", resourceCulture);
            }
        }

        public static string HmiMappingControl_GroupHeaderMultiselect {
            get {
                return ResourceManager.GetString("HmiMappingControl_GroupHeaderMultiselect", resourceCulture);
            }
        }

        public static string HmiMappingControl_GroupHeaderSingleselect {
            get {
                return ResourceManager.GetString("HmiMappingControl_GroupHeaderSingleselect", resourceCulture);
            }
        }

        public static string HmiMappingControl_NoItemsMessage {
            get {
                return ResourceManager.GetString("HmiMappingControl_NoItemsMessage", resourceCulture);
            }
        }

        public static string HmiMappingControl_NoItemsMessageDescription {
            get {
                return ResourceManager.GetString("HmiMappingControl_NoItemsMessageDescription", resourceCulture);
            }
        }

        public static string HmiMappingControl_NumberOfChannelsInFolder {
            get {
                return ResourceManager.GetString("HmiMappingControl_NumberOfChannelsInFolder", resourceCulture);
            }
        }

        public static string HmiMappingControl_NumberOfChannelsNotDisplayed {
            get {
                return ResourceManager.GetString("HmiMappingControl_NumberOfChannelsNotDisplayed", resourceCulture);
            }
        }

        public static string HmiMappingControl_OneChannelInFolder {
            get {
                return ResourceManager.GetString("HmiMappingControl_OneChannelInFolder", resourceCulture);
            }
        }

        public static string HmiMappingControl_OneChannelNotDisplayed {
            get {
                return ResourceManager.GetString("HmiMappingControl_OneChannelNotDisplayed", resourceCulture);
            }
        }

        public static string HmiMappingControl_SelectedItemCountTemplate {
            get {
                return ResourceManager.GetString("HmiMappingControl_SelectedItemCountTemplate", resourceCulture);
            }
        }

        public static string HmiMappingControl_SelectedItemsCountTemplate {
            get {
                return ResourceManager.GetString("HmiMappingControl_SelectedItemsCountTemplate", resourceCulture);
            }
        }

        public static string HorizontalTimeFormat {
            get {
                return ResourceManager.GetString("HorizontalTimeFormat", resourceCulture);
            }
        }

        public static string HorizontalTimeFormatWithDate {
            get {
                return ResourceManager.GetString("HorizontalTimeFormatWithDate", resourceCulture);
            }
        }

        public static string HyperlinkUrlCommandName {
            get {
                return ResourceManager.GetString("HyperlinkUrlCommandName", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindDependentScaleVisibility_LabelTile {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindDependentScaleVisibility_LabelTile", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindFractionBackground_LabelTilte {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindFractionBackground_LabelTilte", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindFractionForeground_LabelTilte {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindFractionForeground_LabelTilte", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindLowFuelBrush_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindLowFuelBrush_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindPointerBrush_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindPointerBrush_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindSpeedometerWarningArcThreshold_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindSpeedometerWarningArcThreshold_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindTachometerLabel_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindTachometerLabel_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindUseAnimation_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindUseAnimation_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindWarningArcBrush_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindWarningArcBrush_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindWarningArcPercentage_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindWarningArcPercentage_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_BindWarningArcThreshold_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_BindWarningArcThreshold_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_InitializeSweepRibbonCommands_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_InitializeSweepRibbonCommands_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetOdometerFractionDigitsCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetOdometerFractionDigitsCommand_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetOdometerIntegerDigitsCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetOdometerIntegerDigitsCommand_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetSpeedometerKphCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetSpeedometerKphCommand_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetSpeedometerMphCommand_LabelTile {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetSpeedometerMphCommand_LabelTile", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetSpeedometerScaleTypeCommand_LabelTile {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetSpeedometerScaleTypeCommand_LabelTile", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetSweepTypeCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetSweepTypeCommand_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetWarningArcVisibilityCollapsedCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetWarningArcVisibilityCollapsedCommand_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetWarningArcVisibilityHiddenCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetWarningArcVisibilityHiddenCommand_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetWarningArcVisibilityTypeCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetWarningArcVisibilityTypeCommand_LabelTitle", resourceCulture);
            }
        }

        public static string IndustryControlsCommands_SetWarningArcVisibilityVisibleCommand_LabelTitle {
            get {
                return ResourceManager.GetString("IndustryControlsCommands_SetWarningArcVisibilityVisibleCommand_LabelTitle", resourceCulture);
            }
        }

        public static string InvalidChannelNodeParent_FolderName {
            get {
                return ResourceManager.GetString("InvalidChannelNodeParent_FolderName", resourceCulture);
            }
        }

        public static string InvalidImageType {
            get {
                return ResourceManager.GetString("InvalidImageType", resourceCulture);
            }
        }

        public static string InvalidValue {
            get {
                return ResourceManager.GetString("InvalidValue", resourceCulture);
            }
        }

        public static string LatchViewModel_ChangeChannelLatchStateLabel {
            get {
                return ResourceManager.GetString("LatchViewModel_ChangeChannelLatchStateLabel", resourceCulture);
            }
        }

        public static string LatchViewModel_ClearLatchLabel {
            get {
                return ResourceManager.GetString("LatchViewModel_ClearLatchLabel", resourceCulture);
            }
        }

        public static string LockScreensTooltip {
            get {
                return ResourceManager.GetString("LockScreensTooltip", resourceCulture);
            }
        }

        public static string LongHistoryGraphDisplayName {
            get {
                return ResourceManager.GetString("LongHistoryGraphDisplayName", resourceCulture);
            }
        }

        public static string MappingCommands_ChannelGroupCommand_LabelTitle {
            get {
                return ResourceManager.GetString("MappingCommands_ChannelGroupCommand_LabelTitle", resourceCulture);
            }
        }

        public static string MappingCommands_ChannelLabelCommand_Label {
            get {
                return ResourceManager.GetString("MappingCommands_ChannelLabelCommand_Label", resourceCulture);
            }
        }

        public static string MappingCommands_DataSourcesGroupCommand_LabelTitle {
            get {
                return ResourceManager.GetString("MappingCommands_DataSourcesGroupCommand_LabelTitle", resourceCulture);
            }
        }

        public static string MultipleSourcesMapped {
            get {
                return ResourceManager.GetString("MultipleSourcesMapped", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_AveragingMode_None {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_AveragingMode_None", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_AveragingMode_PeakHold {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_AveragingMode_PeakHold", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_AveragingMode_RMS {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_AveragingMode_RMS", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_AveragingMode_Vector {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_AveragingMode_Vector", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WeightingType_Exponential {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WeightingType_Exponential", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WeightingType_Linear {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WeightingType_Linear", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_BartlettHanning {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_BartlettHanning", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Blackman {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Blackman", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_BlackmanHarris {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_BlackmanHarris", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_BlackmanNutall {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_BlackmanNutall", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Bohman {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Bohman", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_DolphChebyshev {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_DolphChebyshev", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_ExactBlackman {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_ExactBlackman", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_FlatTop {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_FlatTop", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_FourTermBHarris {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_FourTermBHarris", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Gaussian {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Gaussian", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Hamming {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Hamming", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Hanning {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Hanning", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Kaiser {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Kaiser", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_LowSidelobe {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_LowSidelobe", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Parzen {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Parzen", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Rectangle {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Rectangle", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_SevenTermBHarris {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_SevenTermBHarris", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Triangle {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Triangle", resourceCulture);
            }
        }

        public static string NationalInstruments_Hmi_Core_Controls_WindowType_Welch {
            get {
                return ResourceManager.GetString("NationalInstruments_Hmi_Core_Controls_WindowType_Welch", resourceCulture);
            }
        }

        public static string NoFile {
            get {
                return ResourceManager.GetString("NoFile", resourceCulture);
            }
        }

        public static string NotAChannel {
            get {
                return ResourceManager.GetString("NotAChannel", resourceCulture);
            }
        }

        public static string NumericChannelControlViewModelImplementation_ChannelOffsetPropertySymbolCommand_LabelTitle {
            get {
                return ResourceManager.GetString("NumericChannelControlViewModelImplementation_ChannelOffsetPropertySymbolCommand_LabelTitle", resourceCulture);
            }
        }

        public static string NumericChannelControlViewModelImplementation_ChannelScaleFactorPropertySymbolCommand_LabelTitle {
            get {
                return ResourceManager.GetString("NumericChannelControlViewModelImplementation_ChannelScaleFactorPropertySymbolCommand_LabelTitle", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeBinaryCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeBinaryCommandName", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeCommandName", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeDecimalCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeDecimalCommandName", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeFloatingPointDecimalCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeFloatingPointDecimalCommandName", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeHexadecimalCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeHexadecimalCommandName", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeIntegerDecimalCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeIntegerDecimalCommandName", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeOctalCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeOctalCommandName", resourceCulture);
            }
        }

        public static string NumericCommands_SetDisplayTypeSINotationCommandName {
            get {
                return ResourceManager.GetString("NumericCommands_SetDisplayTypeSINotationCommandName", resourceCulture);
            }
        }

        public static string OnProjectCloseAsync_DisconnectingCaption {
            get {
                return ResourceManager.GetString("OnProjectCloseAsync_DisconnectingCaption", resourceCulture);
            }
        }

        public static string OnProjectCloseAsync_DisconnectingMessage {
            get {
                return ResourceManager.GetString("OnProjectCloseAsync_DisconnectingMessage", resourceCulture);
            }
        }

        public static string PathInvalid {
            get {
                return ResourceManager.GetString("PathInvalid", resourceCulture);
            }
        }

        public static string PathInvalidCharacters {
            get {
                return ResourceManager.GetString("PathInvalidCharacters", resourceCulture);
            }
        }

        public static string PlotInfo_DecibelUnit {
            get {
                return ResourceManager.GetString("PlotInfo_DecibelUnit", resourceCulture);
            }
        }

        public static string PlotInfo_HertzUnit {
            get {
                return ResourceManager.GetString("PlotInfo_HertzUnit", resourceCulture);
            }
        }

        public static string PlotInfo_Max {
            get {
                return ResourceManager.GetString("PlotInfo_Max", resourceCulture);
            }
        }

        public static string PlotInfo_Min {
            get {
                return ResourceManager.GetString("PlotInfo_Min", resourceCulture);
            }
        }

        public static string PlotInfo_Peak {
            get {
                return ResourceManager.GetString("PlotInfo_Peak", resourceCulture);
            }
        }

        public static string PlotInfo_PeakHz {
            get {
                return ResourceManager.GetString("PlotInfo_PeakHz", resourceCulture);
            }
        }

        public static string PlotLegendCommands_RemoveChannel {
            get {
                return ResourceManager.GetString("PlotLegendCommands_RemoveChannel", resourceCulture);
            }
        }

        public static string ProjectCommands_ProjectMenu_LabelTitle {
            get {
                return ResourceManager.GetString("ProjectCommands_ProjectMenu_LabelTitle", resourceCulture);
            }
        }

        public static string PromptPageName {
            get {
                return ResourceManager.GetString("PromptPageName", resourceCulture);
            }
        }

        public static string ResampleRateLabel {
            get {
                return ResourceManager.GetString("ResampleRateLabel", resourceCulture);
            }
        }

        public static string RingCommands_PopulateRingWithChannelDataCommand_LabelTitle {
            get {
                return ResourceManager.GetString("RingCommands_PopulateRingWithChannelDataCommand_LabelTitle", resourceCulture);
            }
        }

        public static string ScreenException {
            get {
                return ResourceManager.GetString("ScreenException", resourceCulture);
            }
        }

        public static string ShowDataLossWarning {
            get {
                return ResourceManager.GetString("ShowDataLossWarning", resourceCulture);
            }
        }

        public static string TabControlCommands_BackgroundBrushCommand_LabelTitle {
            get {
                return ResourceManager.GetString("TabControlCommands_BackgroundBrushCommand_LabelTitle", resourceCulture);
            }
        }

        public static string TimestampTextBoxCommands_SetTimestampFormatCommand_LabelTitle {
            get {
                return ResourceManager.GetString("TimestampTextBoxCommands_SetTimestampFormatCommand_LabelTitle", resourceCulture);
            }
        }

        public static string UnlockScreensTooltip {
            get {
                return ResourceManager.GetString("UnlockScreensTooltip", resourceCulture);
            }
        }

        public static string Unmapped {
            get {
                return ResourceManager.GetString("Unmapped", resourceCulture);
            }
        }

        public static string VisualStyle {
            get {
                return ResourceManager.GetString("VisualStyle", resourceCulture);
            }
        }

        public static string XYGraphDisplayName {
            get {
                return ResourceManager.GetString("XYGraphDisplayName", resourceCulture);
            }
        }

        public static string XYGraphHistoryLengthLabel {
            get {
                return ResourceManager.GetString("XYGraphHistoryLengthLabel", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
