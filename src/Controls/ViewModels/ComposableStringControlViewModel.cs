using NationalInstruments.Controls.Design;
using NationalInstruments.SourceModel;
using NationalInstruments.Hmi.Core.Controls.Models;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.DynamicProperties;
using Binding = System.Windows.Data.Binding;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// A string control which can be composed into other HMI controls
    /// </summary>
    public class ComposableStringControlViewModel : StringControlViewModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// A property symbol built locally so the model's text can be pushed through SetProperty to
        /// the view; its default is an empty string and its owner type is the composable model.
        /// </summary>
        readonly PropertySymbol _fakeTextPropertySymbol = new PropertySymbol("Text", string.Empty, typeof(string), typeof(ComposableStringControlModel));

        /// <summary>
        /// Initializes a new instance of the <see cref="ComposableStringControlViewModel"/> class.
        /// </summary>
        /// <param name="model">The model element.</param>
        public ComposableStringControlViewModel(SourceModel.Element model)
            : base(model)
        {
            // A weak handler keeps the model from holding this view model alive after the view
            // model is dropped; the cast throws if the model is not a
            // ComposableStringControlModel.
            WeakEventManager<ComposableStringControlModel, PropertyChangedEventArgs>.AddHandler((ComposableStringControlModel)model, "TextChanged", TextChangedHandler);
        }

        private void TextChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Text changes that arrive before a view exists are ignored; the view picks up the
            // text when it is created.
            if (ProxiedElement != null)
            {
                SetProperty(_fakeTextPropertySymbol, ((ComposableStringControlModel)sender).TextValue);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can copy.
        /// </summary>
        /// <value>False because copying this string view model will cause recursion.</value>
        public override bool CanCopy
        {
            get
            {
                // Copying is refused because copying this string view model recurses.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance's associated model has text content.
        /// </summary>
        /// <value>True as these control contain text that we wish to have a common property access for.</value>
        public bool HasTextContent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// invokes .<see cref="ControlViewModel.CreateView()"/>
        /// </summary>
        /// <returns>The created view</returns>
        public override object CreateView()
        {
            object result = base.CreateView();
            ((FrameworkElement)result).Name = ((ComposableStringControlModel)Model).PartName;
            return result;
        }
    }
}
