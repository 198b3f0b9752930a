/*
 * Declares fields for two named StackLayouts from the template's XAML file, so other code in this
 * partial class can reach them.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
namespace ElsaNor.Views.Templates
{
	[XamlFilePath("Views/Templates/DigitalPassportItemTemplate.xaml")]
	public partial class DigitalPassportItemTemplate : StackLayout
	{
		/// <summary>
		/// Warnings 0169 and 0649 (field unused or never assigned) are silenced because XAML
		/// loading, not C# code, sets these fields.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		#pragma warning disable 0169, 0649
		StackLayout digitalPassportItem;
		[global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		StackLayout experienceItemsContainer;
	}
}
