/*
 * Code-behind for a notes page that moves keyboard focus to its notes editor when the bound view
 * model asks for it. Once a view model of the expected type becomes the binding context, the page
 * listens to its property changes and reacts to the focus flag.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DigitalPassportPersonalNotesPage : BaseContentPage
    {
        public DigitalPassportPersonalNotesPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Other binding context types are ignored, so no handler is attached for them.
            if (BindingContext is DigitalPassportPersonalNotesViewModel viewModel)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DigitalPassportPersonalNotesViewModel.FocusNotesEditorOnInit))
            {
                if (BindingContext is DigitalPassportPersonalNotesViewModel viewModel)
                {
                    if (viewModel.FocusNotesEditorOnInit)
                    {
                        notesEditor.Focus();
                        // Clearing the flag makes each request one-shot; if this set raises the
                        // event again, the false value skips refocusing.
                        viewModel.FocusNotesEditorOnInit = false;
                    }
                }
            }
        }
    }
}
