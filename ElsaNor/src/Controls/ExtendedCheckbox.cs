/*
 * Turns a Button into a toggle. Each click flips IsChecked, and any change to IsChecked or to one
 * of the four colour properties reruns UpdateState. UpdateState paints the border and text with
 * the checked or unchecked colour and the background with the matching background colour.
 */
using Xamarin.Forms;

namespace ElsaNor.Controls
{
	public class ExtendedCheckbox : Button
	{
		/// <summary>
		/// TwoWay, so a click's toggle is written back to the bound source.
		/// </summary>
		public static readonly BindableProperty IsCheckedProperty = 
			BindableProperty.Create(
				"IsChecked", typeof(bool), typeof(ExtendedCheckbox), false, BindingMode.TwoWay, null,
				(b, o, n) => ((ExtendedCheckbox)b).UpdateState()
			);

		public static readonly BindableProperty CheckedColorProperty = 
			BindableProperty.Create(
				"CheckedColorProperty", typeof(Color), typeof(ExtendedCheckbox), default(Color), BindingMode.OneWay, null,
				(b, o, n) => ((ExtendedCheckbox)b).UpdateState()
			);

		public static readonly BindableProperty UnCheckedColorProperty = 
			BindableProperty.Create(
				"UnCheckedColorProperty", typeof(Color), typeof(ExtendedCheckbox), default(Color), BindingMode.OneWay, null,
				(b, o, n) => ((ExtendedCheckbox)b).UpdateState()
			);
		
		/// <summary>
		/// Background defaults are black when checked and white when unchecked.
		/// </summary>
		public static readonly BindableProperty CheckedBackgroundColorProperty = 
			BindableProperty.Create(
				"CheckedBackgroundColorProperty", typeof(Color), typeof(ExtendedCheckbox), Color.Black, BindingMode.OneWay, null,
				(b, o, n) => ((ExtendedCheckbox)b).UpdateState()
			);

		public static readonly BindableProperty UnCheckedBackgroundColorProperty = 
			BindableProperty.Create(
				"UnCheckedBackgroundColorProperty", typeof(Color), typeof(ExtendedCheckbox), Color.White, BindingMode.OneWay, null,
				(b, o, n) => ((ExtendedCheckbox)b).UpdateState()
			);

		public bool IsChecked
		{
			get => (bool)GetValue(IsCheckedProperty);
			set => SetValue(IsCheckedProperty, value);
		}

		public Color CheckedColor
		{
			get => (Color)GetValue(CheckedColorProperty);
			set => SetValue(CheckedColorProperty, value);
		}

		public Color UnCheckedColor
		{
			get => (Color)GetValue(UnCheckedColorProperty);
			set => SetValue(UnCheckedColorProperty, value);
		}
		
		public Color CheckedBackgroundColor
		{
			get => (Color)GetValue(CheckedBackgroundColorProperty);
			set => SetValue(CheckedBackgroundColorProperty, value);
		}

		public Color UnCheckedBackgroundColor
		{
			get => (Color)GetValue(UnCheckedBackgroundColorProperty);
			set => SetValue(UnCheckedBackgroundColorProperty, value);
		}

		/// <summary>
		/// Property-changed callbacks fire only on actual changes, so the colours stay the Button
		/// defaults until a property is set to a different value.
		/// </summary>
		public ExtendedCheckbox()
		{
			Clicked += btn_Clicked;
			TextTransform = TextTransform.None;
			Padding = new Thickness(10, 10);
		}

		private void btn_Clicked(object sender, System.EventArgs e)
		{
			// The new IsChecked value triggers its callback, so the matching colours apply
			// immediately.
			IsChecked = !IsChecked;
		}

		/// <summary>
		/// For example, with IsChecked true, CheckedColor blue and CheckedBackgroundColor black,
		/// the border and text become blue on a black background.
		/// </summary>
		private void UpdateState()
		{
			BorderColor = IsChecked ? CheckedColor : UnCheckedColor;
			TextColor = IsChecked ? CheckedColor : UnCheckedColor;
			BackgroundColor = IsChecked ? CheckedBackgroundColor : UnCheckedBackgroundColor;
		}
	}
}
