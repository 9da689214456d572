/*
 * Abstract base model for action buttons: a Boolean button whose action settings (run type,
 * arguments, file path, description, label binding) are all read and written through an
 * implementation object that the subclass supplies via ActionControlModelImplementation. Property
 * defaults and types are asked of that implementation first, falling back to the base button
 * model. The model persists under one element name in the alias model namespace, and its kind and
 * documentation name depend on whether its content is text or an image. Running the action starts
 * the implementation's asynchronous run without waiting for it.
 */
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using Dynamic = NationalInstruments.DynamicProperties;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the base class for the action buttons.
    /// Contains all the common elements for the action button.
    /// </summary>
    public abstract class ActionBooleanBaseButtonModel : BooleanButtonModel, IActionControlModel
    {
        /// <summary>
        /// Element name for this base model; a subclass can override XmlElementName to persist
        /// under its own name.
        /// </summary>
        private const string ActionButtonName = "ActionButtonBase";

        /// <summary>
        /// Returns the ActionControlModelImplementation of ActionBooleanBaseButtonModel.
        /// </summary>
        public abstract IActionControlModelImplementation<ActionBooleanBaseButtonModel> ActionControlModelImplementation
        {
            // Every forwarding member below dereferences this getter, so it has to return an
            // instance by the time any of them is used.
            get;
        }

        /// <summary>
        /// Protected constructor for ActionBooleanBaseButtonModel.
        /// </summary>
        protected ActionBooleanBaseButtonModel()
        {
        }

        /// <inheritdoc/>
        public override string SpecificKind
        {
            get        
            {
                // Any content that is not a string, null included, counts as an image, so a base
                // kind of "X" becomes "XText" or "XImage".
                string contentType = Content is string ? "Text" : "Image";
                return base.SpecificKind + contentType;
            }
        }

        /// <inheritdoc/>
        protected override IDocumentation CreateDocumentation()
        {
            Documentation documentation = new Documentation(base.CreateDocumentation());

            // This test differs from SpecificKind: only ImageModel content gets the image name,
            // while string, null or any other content gets the text name.
            if (Content is ImageModel)
            {
                documentation.Name = LocalizedStrings.ActionImageButton_DocumentationName;
            }
            else
            {
                documentation.Name = LocalizedStrings.ActionTextButton_DocumentationName;
            }   

            return documentation;
        }

        /// <inheritdoc/>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(ActionButtonName, BasicModelsConstants.AliasModelNamespace.NamespaceName);
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<Dynamic.ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        { 
            get
            {
                // Appends the alias model namespace at version zero to the inherited list, the
                // same namespace that XmlElementName uses.
                return base.ParsableNamespaceVersionCompatibility.Concat(new Dynamic.ParsableNamespaceVersionCompatibility(
                    BasicModelsConstants.AliasModelNamespace.NamespaceName, NamespaceSchema.VersionZero).ToEnumerable());
            }
        }

        /// <summary>
        /// Gets or sets the ExecutableType for the action.
        /// </summary>
        public virtual int ActionRunType
        {
            get
            {
                // The value is one of the ActionType constants; the implementation launches an Exe
                // or Bat action and does nothing for other values.
                return ActionControlModelImplementation.ActionRunType;
            }

            set
            {
                ActionControlModelImplementation.ActionRunType = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of args to be passed in to the ExecutableType.
        /// </summary>
        public string Arguments
        {
            get
            {
                return ActionControlModelImplementation.Arguments;
            }

            set
            {
                ActionControlModelImplementation.Arguments = value;
            }
        }

        /// <summary>
        /// Gets or sets the FilePath of action of the project item to be launched.
        /// </summary>
        public string FilePath
        {
            get
            {
                // With a host, the implementation returns an absolute path, while the setter
                // stores a project-relative path and may rewrite the label when it is bound.
                return ActionControlModelImplementation.FilePath;
            }

            set
            {
                ActionControlModelImplementation.FilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the Description for the action.
        /// </summary>
        public string Description
        {
            get
            {
                return ActionControlModelImplementation.Description;
            }

            set
            {
                ActionControlModelImplementation.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value that determines whether the label should bind to the FilePath of the action.
        /// </summary>
        public bool IsLabelBoundToAction
        {
            get
            {
                return ActionControlModelImplementation.IsLabelBoundToAction;
            }

            set
            {
                // Switching the binding back to true relabels the control from the current file
                // path, when both are non-empty.
                ActionControlModelImplementation.IsLabelBoundToAction = value;
            }
        }

        /// <inheritdoc/>
        public ClickMode ActionClickMode => ClickMode;

        /// <summary>
        /// Runs the action.
        /// </summary>
        public void RunAction()
        {
            // Returns before the launch finishes; launch failures of the caught kinds are reported
            // as configuration errors on the model instead of being thrown here.
            AsyncHelpers.IgnoreAwait(ActionControlModelImplementation.RunActionAsync());
        }

       /// <inheritdoc/>
       public override string ToString()
        {
            // The panel label's text, when a label exists, serves as the display name.
            var panelLabel = IPanelControlModelExtensions.ToPanelControl(this).Label;
            if (panelLabel != null)
            {
                return panelLabel.Text;
            }
             
            return base.ToString();
        }

        /// <inheritdoc/>
        public override object DefaultValue(Dynamic.PropertySymbol identifier)
        {
            object defaultValue;
            // The implementation answers only for its five action property names; every other
            // identifier falls through to the base model.
            if (ActionControlModelImplementation.GetDefaultValue(identifier, out defaultValue))
            {
                return defaultValue;
            }

            return base.DefaultValue(identifier);
        }

        /// <inheritdoc/>
        public override Type GetPropertyType(Dynamic.PropertySymbol identifier)
        {
            Type propertyType;
            if (ActionControlModelImplementation.GetPropertyType(identifier, out propertyType))
            {
                return propertyType;
            }

            return base.GetPropertyType(identifier);
        }

        /// <inheritdoc/>
        public override Directionality Directionality 
        {
            // Always None; the setter discards whatever is assigned.
            get { return Directionality.None; }
            set
            {
            }
        }

        /// <inheritdoc/>
        public override QueryResult<T> QueryService<T>()
        {
            if (typeof(T) == typeof(ISearchable))
            {
                // Reuses the base searchable service when one exists, otherwise creates a default;
                // the implementation then adds the file path as a searchable field and installs a
                // replace function that edits the path, and the control's name when the label is
                // not bound.
                ISearchable searchable = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);
                ActionControlModelImplementation.UpdateISearchable(searchable);
                // T is ISearchable in this branch, so the cast cannot yield null for a non-null
                // service.
                return new QueryResult<T>(searchable as T);
            }

            return base.QueryService<T>();
        }
    }
}
