using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// A visual factory for DataSourceControl displayed in the propertytablecontrol
    /// </summary>
    public class SingleMappingVisualFactory : VisualFactory
    {
        private IMappingControl _mappingControl;

        /// <summary>
        /// Set true if the mapping control is to be displayed in the configuration tab of the property tablecontrols, false if it is to be displayed in the annotations tab.
        /// </summary>
        public bool ForConfigurationPane { get; set; } = true;

        /// <summary>
        /// The string label to display above the mapping control.
        /// </summary>
        public string LabelTitle { get; set; } = LocalizedStrings.DataSource;

        /// <summary>
        /// SingleMappingVisualFactory constructor
        /// </summary>
        /// <param name="mappingControl">IMappingControl interface the visual factory uses to create the control</param>
        public SingleMappingVisualFactory(IMappingControl mappingControl)
        {
            // The label is suppressed because the DataSourceControl is given its own LabelTitle at
            // creation.
            _mappingControl = mappingControl;
            this.CreateLabel = false;
        }

        /// <inheritdoc />
        protected override PlatformVisual CreateVisual()
        {
            // ForConfigurationPane and LabelTitle are read only here. Changing them after the
            // visual exists does not affect that visual.
            var control = new DataSourceControl(_mappingControl, ForConfigurationPane, LabelTitle);
            // The cast requires Margin to hold a Thickness and throws otherwise.
            control.Margin = (Thickness)this.Margin;
            return control;
        }

        /// <inheritdoc />
        public override bool CanReuse(ICommandVisualFactory other)
        {
            // Visuals are never reused, so each attach builds a control around the current mapping
            // control.
            return false;
        }

        /// <inheritdoc />
        public override void Attach(ICommandEx command, PlatformVisual visual, ICommandAttachContext context)
        {
            DataSourceControl dataSourceControl = (DataSourceControl)visual;
            // Text and font style both bind to CommandParameter on the nearest DataSourceControl
            // ancestor.
            dataSourceControl.SetTextBinding(new Binding("CommandParameter.Text")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataSourceControl), 1), 
            });
            // Italicize flows one way into the control's font style through the converter. Font
            // changes never write back to the parameter.
            dataSourceControl.SetFontStyleBinding(new Binding("CommandParameter.Italicize")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataSourceControl), 1), 
                Mode = BindingMode.OneWay, 
                Converter = new BooleanToItalicFontConverter(),
            });
            // Both bindings are set before the base attach so they exist when the command
            // attaches.
            base.Attach(command, visual, context);
        }

        /// <inheritdoc />
        public override void Detach(PlatformVisual visual)
        {
            // The base detach runs first, then cleanup, then the visual is removed from its parent
            // Panel.
            base.Detach(visual);
            var dataSourceControl = (DataSourceControl)visual;
            if (dataSourceControl != null)
            {
                dataSourceControl.Cleanup();
                ((Panel)visual.Parent.AsFrameworkElement).Children.Remove(visual.AsUIElement);
            }

            // The mapping control is released, so later CreateVisual calls pass null.
            _mappingControl = null;
        }
    }
}
