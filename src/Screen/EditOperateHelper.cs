using System.ComponentModel;
using System.ComponentModel.Composition;
using NationalInstruments.Composition;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// Helper class used to manage toggling between the various edit and operate modes on the panel editor.
    /// </summary>
    [Export(typeof(EditOperateHelper))]
    public class EditOperateHelper : INotifyPropertyChanged
    {
        bool _editMode = true;
        bool _allowEditMode = true;

        /// <summary>
        /// Gets or sets a value indicating whether to allow edit mode on the panel editor.
        /// </summary>
        public bool AllowEditMode
        {
            get { return _allowEditMode; }
            set
            {
                if (_allowEditMode != value)
                {
                    // The previous effective EditMode is recorded first, so that an EditMode
                    // change is raised only when the permission change actually flips it. For
                    // example, turning off permission while in edit mode raises both events.
                    var prevEditMode = EditMode;
                    _allowEditMode = value;

                    OnPropertyChanged("AllowEditMode");
                    if (EditMode != prevEditMode)
                    {
                        OnPropertyChanged("EditMode");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether edit mode is active.
        /// </summary>
        public bool EditMode
        {
            // The effective mode is true only when edit mode was requested and is allowed. The
            // requested value is kept, so edit mode returns when permission is given back.
            get { return _editMode && AllowEditMode; }
            set
            {
                if (_editMode != value)
                {
                    // Turning edit mode off is always accepted. Turning it on is ignored while
                    // edit mode is not allowed, with no event raised.
                    if (!value || AllowEditMode)
                    {
                        _editMode = value;
                        OnPropertyChanged("EditMode");
                    }
                }
            }
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the composition host.
        /// </summary>
        [Import]
        public ICompositionHost Host { get; set; }

        /// <summary>
        /// Called when a property has changed.
        /// </summary>
        /// <param name="propertyName">the name of the property</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
