using NationalInstruments.CommonModel;
using NationalInstruments.Core;
using NationalInstruments.Core.IO;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Dynamic = NationalInstruments.DynamicProperties;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the ActionControlModelImplementation class.
    /// Implements the IActionControlModelImplementation and handles all the actions.
    /// </summary>
    public class ActionControlModelImplementation<TOwner> : IActionControlModelImplementation<TOwner>
        where TOwner : VisualModel, IActionControlModel
    {
        /// <summary>
        /// The ExecutableType symbol
        /// </summary>
        public static readonly  Dynamic.PropertySymbol ActionRunTypeSymbol = 
            UIModel.ExposePropertySymbol<TOwner>("ActionType", ActionType.Exe);

        /// <summary>
        /// The FilePath symbol of the file to be launched.
        /// </summary>
        public static readonly Dynamic.PropertySymbol ActionSymbol = 
            UIModel.ExposePropertySymbol<TOwner>("Action", string.Empty);

        /// <summary>
        /// The IsLabelBoundToAction symbol
        /// </summary>
        public static readonly Dynamic.PropertySymbol IsLabelBoundToActionSymbol = 
            UIModel.ExposePropertySymbol<TOwner>("IsLabelBoundToAction", true);

        /// <summary>
        /// The number of Commandlineargs to be passed in to the ExecutableType
        /// </summary>
        public static readonly Dynamic.PropertySymbol CommandSymbol = 
            UIModel.ExposePropertySymbol<TOwner>("CommandLine", string.Empty);

        /// <summary>
        /// The Description symbol
        /// </summary>
        public static readonly Dynamic.PropertySymbol DescriptionSymbol = 
            UIModel.ExposePropertySymbol<TOwner>("Description", string.Empty);

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionControlModelImplementation{TOwner}" /> class.
        /// ActionControlModelImplementation Constructor using the owning Model. This constructor is used to initialize all the properties 
        /// of the owning model.
        /// </summary>
        public ActionControlModelImplementation(TOwner owningModel)
        {
            OwningModel = owningModel;
        }

        /// <summary>
        /// Gets or sets the ExecutableType for the action.
        /// </summary>
        public virtual int ActionRunType
        {
            get
            {
                // The registered default is ActionType.Exe, so an unset value launches a program.
                return OwningModel.ImmediateValueOrDefault<int>(ActionRunTypeSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(ActionRunTypeSymbol, value);
            }
        }

        /// <summary>
        /// Gets or sets the file Path path of the file of the action to be launched.
        /// </summary>
        public virtual string FilePath
        {
            get
            {
                // A null stored value becomes empty so callers never receive null from this
                // getter.
                if (OwningModel.ImmediateValueOrDefault<string>(ActionSymbol) == null)
                {
                    return string.Empty;
                }

                // Without a host there is no project to resolve against, so the stored, possibly
                // relative, path is returned unchanged.
                if (OwningModel.Host == null)
                {
                    return OwningModel.ImmediateValueOrDefault<string>(ActionSymbol);
                }

                return PathHelper.GetAbsolutePathFromPath(OwningModel.Host, OwningModel.ImmediateValueOrDefault<string>(ActionSymbol));
            }

            set
            {
                // Paths under the project are stored relative so the project can move; the
                // absolute form is rebuilt in the getter.
                var newAction = PathHelper.GetRelativePathIfChildOfProject(OwningModel.Host, value);
                OwningModel.SetOrReplaceImmediateValue(ActionSymbol, newAction);

                // We want to update display text with new action (as long as it's not empty) if it's bound
                if (IsLabelBoundToAction && OwningModel.ToPanelControl().Label != null && !string.IsNullOrEmpty(value))
                {
                    // The label is left alone when the new path is empty or yields an empty label,
                    // so clearing the path keeps the last label.
                    var newLabel = ActionUtilities.ConvertActionToLabel(value);
                    if (!string.IsNullOrEmpty(newLabel))
                    {
                        OwningModel.ToPanelControl().Label.Text = newLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of args to be passed in to the ExecutableType.
        /// </summary>
        public string Arguments
        {
            get
            {
                if (OwningModel.ImmediateValueOrDefault<string>(CommandSymbol) == null)
                {
                    return string.Empty;
                }

                return OwningModel.ImmediateValueOrDefault<string>(CommandSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(CommandSymbol, value);
            }
        }

        /// <summary>
        /// Gets or sets the Description for the action.
        /// </summary>
        public string Description
        {
            get
            {
                if (OwningModel.ImmediateValueOrDefault<string>(DescriptionSymbol) == null)
                {
                    return string.Empty;
                }
                return OwningModel.ImmediateValueOrDefault<string>(DescriptionSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(DescriptionSymbol, value);
            }
        }
        
        /// <summary>
        /// Gets or sets a Boolean value that determines whether the label should bind to the FilePath of the action.
        /// </summary>
        public bool IsLabelBoundToAction
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<bool>(IsLabelBoundToActionSymbol);
            }

            set
            {
                // The label is only rewritten on a real change, so setting true again does not
                // overwrite manual edits.
                if (IsLabelBoundToAction != value)
                {
                    OwningModel.SetOrReplaceImmediateValue(IsLabelBoundToActionSymbol, value);

                    // When changing back to true, set Label to match name
                    if (value && !string.IsNullOrEmpty(FilePath))
                    {
                        var label = ActionUtilities.ConvertActionToLabel(FilePath);
                        if (!string.IsNullOrEmpty(label) && OwningModel.ToPanelControl().Label != null)
                        {
                            OwningModel.ToPanelControl().Label.Text = label;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the owning Model.
        /// </summary>
        protected TOwner OwningModel { get; }

        /// <summary>
        /// RunActionAsync
        /// </summary>
        public async Task RunActionAsync()
        {
            // Previous configuration errors for this control are cleared on the UI priority queue
            // before the new attempt, so only the latest failure stays listed.
            OwningModel.Host.BeginInvoke(PriorityGroups.SingleScreenUpdatePriority, () =>
            {
                var messageScope = OwningModel.MessageScope;
                messageScope?.AllMessages.ClearMessageByCategoryAndReportingElement("ConfigurationException", OwningModel);
                },
                "RunActionAsync");
            try
            {
                // The path is resolved against the host again here; Host must be non-null for this
                // method.
                var absFile = PathHelper.GetAbsolutePathFromPath(OwningModel.Host, FilePath);
                await CallActionAsync(absFile);
            }
            catch (Win32Exception w32Ex)
            {
                OnFailure(w32Ex, FilePath);
            }
            catch (InvalidOperationException operationFaultEx)
            {
                OnFailure(operationFaultEx, FilePath);
            }
            catch (FileNotFoundException fileEx)
            {
                OnFailure(fileEx, FilePath);
            }
            catch (ArgumentException argEx)
            {
                OnFailure(argEx, FilePath);
            }
            catch (UriFormatException uriEx)
            {
                OnFailure(uriEx, FilePath);
            }
        }

        /// <summary>
        /// CallActionAsync
        /// </summary>
        public virtual async Task CallActionAsync(string file)
        {
            switch (ActionRunType)
            {
                case ActionType.Exe:
                    var fileName = file;
                    using (var p = new Process())
                    {
                        // The working directory is set to the file's folder so programs that open
                        // files relative to themselves find them.
                        p.StartInfo.WorkingDirectory = string.IsNullOrEmpty(fileName) ? string.Empty : LongPath.GetDirectoryName(fileName) ?? string.Empty;
                        // Only the file name is passed because the working directory already holds
                        // the folder part.
                        p.StartInfo.FileName = LongPath.GetFileName(fileName) ?? string.Empty;
                        p.StartInfo.Arguments = Arguments;
                        p.Start();
                    }

                    break;

                case ActionType.Bat:
                    if (!string.IsNullOrEmpty(Arguments))
                    {
                        // A batch file is handed to the shell; arguments are only passed when
                        // non-empty.
                        Process.Start(file, Arguments);
                    }
                    else
                    {
                        Process.Start(file);
                    }

                    break;
            }
        }

        /// <summary>
        /// Gets the PropertyType from the given identifier.
        /// </summary>
        public virtual bool GetPropertyType(Dynamic.PropertySymbol identifier, out Type propertyType)
        {
            propertyType = null;

            switch (identifier.Name)
            {
                case "ActionType":
                    // ActionType holds one of the ActionType constants.
                    propertyType = typeof(int);
                    return true;

                case "Action":
                    propertyType = typeof(string);
                    return true;

                case "IsLabelBoundToAction":
                    propertyType = typeof(bool);
                    return true;

                case "CommandLine":
                    propertyType = typeof(string);
                    return true;

                case "Description":
                    propertyType = typeof(string);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// GetDefaultValue
        /// </summary>
        public virtual bool GetDefaultValue(Dynamic.PropertySymbol identifier, out object defaultValue)
        {
            defaultValue = null;
            switch (identifier.Name)
            {
                case "ActionType":
                    defaultValue = ActionType.Exe;
                    return true;

                // Returning true with a null default makes string properties default to null,
                // which the getters turn into empty strings.
                case "Action":
                    return true;

                case "IsLabelBoundToAction":
                    defaultValue = true;
                    return true;

                case "CommandLine":
                    return true;

                case "Description":
                    return true;
            }

            return false;
        }

        private IDisposable AcquireReadLock()
        {
            return OwningModel.AcquireModelReadLock();
        }

        /// <summary>
        /// Called when [failure].
        /// </summary>
        private void OnFailure(Exception e, object parameter)
        {
            // Errors are reported under the model read lock; the report itself is queued on the
            // host rather than run inline.
            using (AcquireReadLock())
            {
                if (e != null)
                {
                    if (e is InvalidOperationException)
                    {
                        // Only this specific message is shown verbatim; every other
                        // InvalidOperationException is reported as a missing file.
                        if (e.Message.Equals("A sequence cannot be run while disconnected."))
                        {
                            ReportError(e);
                        }
                        else
                        {
                            ReportError(LocalizedStrings.NoFile);
                        }
                    }
                    else if (e is FileNotFoundException)
                    {
                        ReportError(LocalizedStrings.PathInvalid);
                    }
                    else if (e is Win32Exception)
                    {
                        // Check if the normal open file failed so use the catch-all message
                        if (((Win32Exception)e).NativeErrorCode == 2)
                        {
                            ReportError(LocalizedStrings.PathInvalid);
                        }
                        else
                        {
                            ReportError(LocalizedStrings.CommandArgsInvalid);
                        }
                    }
                    else if (e is ArgumentException)
                    {
                        ReportError(LocalizedStrings.PathInvalidCharacters);
                    }
                    else if (e is UriFormatException)
                    {
                        ReportError(LocalizedStrings.NoFile);
                    }
                    else
                    {
                        ReportError(e);
                    }
                }
            }
        }

        private void ReportError(string messageString)
        {
            // Errors are posted at error reporting priority under the same category that
            // RunActionAsync clears.
            OwningModel.Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () => OwningModel.ReportError("ConfigurationException", null, MessageDescriptor.Empty, messageString), "ReportError");
        }

        private void ReportError(Exception ex)
        {
            OwningModel.Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () => OwningModel.ReportError("ConfigurationException", null, MessageDescriptor.Empty, ex.ToString()), "ReportError");
        }

        /// <summary>
        /// Updates the ISearchable
        /// </summary>
        /// <param name="searchableService"></param>
        public void UpdateISearchable(ISearchable searchableService)
        {
            // The path captured here is the value at update time; replacement later reads the
            // current path.
            searchableService.SearchableProperties = searchableService.SearchableProperties.Append(new SearchableProperty(FilePath));
            searchableService.ReplaceFunction = replaceInfo =>
            {
                // Perform the replace on the file path.
                var filePath = FilePath;
                if (!string.IsNullOrEmpty(filePath))
                {
                    filePath = SearchableHelper.ReplaceTextInField(filePath, replaceInfo.OldText, replaceInfo.NewText);
                    FilePath = filePath;
                }

                // When the label is bound, setting FilePath above already updated it, so the name
                // is only replaced separately when unbound.
                if (!IsLabelBoundToAction)
                {
                    filePath = ((INameable)OwningModel).GetName();
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        filePath = SearchableHelper.ReplaceTextInField(filePath, replaceInfo.OldText, replaceInfo.NewText);
                        ((INameable)OwningModel).SetName(filePath);
                    }
                }
            };
        }
    }
}
