/*
 * Wraps an IMappingControl in a MultipleDataSourceControl for a property table. CreateVisual
 * passes the held mapping control to a new control, Attach binds that control's text to its
 * command parameter, and Detach cleans the control up and removes it from its parent StackPanel.
 * Detach also drops the mapping control reference, so any later CreateVisual would pass null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NationalInstruments.Core;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// A visual factory for MultipleDataSourceControl displayed in the propertytablecontrol
    /// </summary>
    public class MultipleMappingVisualFactory : VisualFactory
    {
        /// <summary>
        /// Not readonly because Detach clears it.
        /// </summary>
        private IMappingControl _mappingControl;

        /// <summary>
        /// MultipleMappingVisualFactory constructor
        /// </summary>
        /// <param name="mappingControl">IMappingControl interface the visual factory uses to create the control</param>
        public MultipleMappingVisualFactory(IMappingControl mappingControl)
        {
            _mappingControl = mappingControl;
            this.CreateLabel = false;
        }

        /// <inheritdoc />
        protected override PlatformVisual CreateVisual()
        {
            return new MultipleDataSourceControl(_mappingControl);
        }


        /// <inheritdoc />
        public override bool CanReuse(ICommandVisualFactory other)
        {
            // Every command gets a new visual, because each one is built around this factory's
            // single mapping control and is torn down in Detach.
            return false;
        }

        /// <inheritdoc />
        public override void Attach(ICommandEx command, PlatformVisual visual, ICommandAttachContext context)
        {
            MultipleDataSourceControl tr = (MultipleDataSourceControl)GetCommandSourceForVisual(visual);
            // The binding finds the nearest MultipleDataSourceControl ancestor and reads
            // CommandParameter.Text from it.
            tr.SetTextBinding(new Binding("CommandParameter.Text")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(MultipleDataSourceControl), 1),
            });
            base.Attach(command, visual, context);
        }

        /// <inheritdoc />
        public override void Detach(PlatformVisual visual)
        {
            base.Detach(visual);
            var source = (MultipleDataSourceControl)GetCommandSourceForVisual(visual);
            // Cleanup and removal from the parent run only when a control was found for the
            // visual.
            if (source != null)
            {
                source.Cleanup();
                (visual.Parent.AsFrameworkElement as StackPanel).Children.Remove(visual.AsUIElement);
            }

            _mappingControl = null;
        }
    }
}
