using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DigitalPassportItemTemplate : StackLayout
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="DigitalPassportItemTemplate" /> class.
		/// </summary>
		public DigitalPassportItemTemplate()
		{
            // InitializeComponent must run first, because it creates the named labels and the
            // delete button that the bindings below use. The paths are relative to the inherited
            // BindingContext. nameof only supplies the property name, so a context of another type
            // leaves these bindings empty without any error.
            InitializeComponent();

            // Bind Label with ExperienceDateText.
            LaniakeaDayOrNightLabel.SetBinding(Label.TextProperty,
                                               nameof(DigitalPassportExperienceItemViewModel.ExperienceDateText));
            // Bind First Label with ExperienceNbNightsText.
            FirstNbNightsLabel.SetBinding(Label.TextProperty,
                                          nameof(DigitalPassportExperienceItemViewModel.ExperienceNbNightsText));
            
            // Bind Second Label with ExperienceNbNightsText.
            SecondNbNightsLabel.SetBinding(Label.TextProperty,
                                           nameof(DigitalPassportExperienceItemViewModel.ExperienceNbNightsText));

            // Bind delete button visibility with DisplayDeleteButton.
            DeleteIconPassport.SetBinding(ImageButton.IsVisibleProperty,
                                          nameof(DigitalPassportExperienceItemViewModel.DisplayDeleteButton));

            // Bind Id of deletePassportButton's CommandParameter.
            DeleteIconPassport.SetBinding(ImageButton.CommandParameterProperty,
                                          nameof(DigitalPassportExperienceItemViewModel.Id));
        }
    }
}
