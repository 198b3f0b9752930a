// The app's XAML names these namespaces with the assemblies of the original packages
// (e.g. "clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms"), or with no assembly for the
// calendar. Xamarin.Forms looks an xmlns up among the XmlnsDefinition attributes before it reads the
// assembly out of it, so these lines send each of those xmlns to this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms", "FFImageLoading.Forms")]
[assembly: XmlnsDefinition("clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms", "FFImageLoading.Svg.Forms")]
[assembly: XmlnsDefinition("clr-namespace:FFImageLoading.Transformations;assembly=FFImageLoading.Transformations", "FFImageLoading.Transformations")]
[assembly: XmlnsDefinition("clr-namespace:Xamarin.Forms.Maps;assembly=Xamarin.Forms.Maps", "Xamarin.Forms.Maps")]
[assembly: XmlnsDefinition("clr-namespace:ElsaNor.Controls.Calendar", "ElsaNor.Controls.Calendar")]
