/*
 * Extends WebView with bindable settings: extra headers, a user agent, cookies, a navigation flag
 * and two target-blank flags. Nothing in this class reads them. Each CLR property wraps its
 * BindableProperty and raises PropertyChanged with its own name after setting the value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
	public class CustomWebView : WebView, INotifyPropertyChanged
	{
		/// <summary>
		/// This default dictionary is created once and is the default for every instance that never
		/// assigns CustomHeaders, so adding entries to it without assigning a new dictionary
		/// affects all such instances.
		/// </summary>
		public static readonly BindableProperty CustomHeadersProperty =
			BindableProperty.Create(
				nameof(CustomHeaders), typeof(Dictionary<string, string>), typeof(CustomWebView), new Dictionary<string, string>(), BindingMode.OneWay, null, null, null, null, null
			);
		
		public static readonly BindableProperty UserAgentProperty =
			BindableProperty.Create(
				nameof(UserAgent), typeof(WebViewUserAgent), typeof(CustomWebView), null, BindingMode.OneWay, null, null, null, null
			);
		
		public Dictionary<string, string> CustomHeaders
		{
			get => (Dictionary<string, string>) GetValue(CustomHeadersProperty);
			set
			{
				SetValue(CustomHeadersProperty, value);
				// This raises PropertyChanged even when the value is unchanged, on top of the
				// notification SetValue raises for an actual change.
				OnPropertyChanged(nameof(CustomHeaders));
			}
		}
		
		/// <summary>
		/// TwoWay, so a value written on the view flows back to the bound source.
		/// </summary>
		public static readonly BindableProperty CanNavigateProperty =
			BindableProperty.Create(
				nameof(CanNavigate), typeof(bool), typeof(CustomWebView), false, BindingMode.TwoWay, null, null, null, null
			);
		
		public bool CanNavigate
		{
			get => (bool) GetValue(CanNavigateProperty);
			set
			{
				SetValue(CanNavigateProperty, value);
				OnPropertyChanged(nameof(CanNavigate));
			}
		}
		
		public WebViewUserAgent UserAgent
		{
			get => (WebViewUserAgent) GetValue(UserAgentProperty);
			set
			{
				SetValue(UserAgentProperty, value);
				OnPropertyChanged(nameof(UserAgent));
			}
		}
		
		public static readonly BindableProperty AllowTargetBlankProperty =
			BindableProperty.Create(
				nameof(AllowTargetBlank), typeof(bool), typeof(CustomWebView), false, BindingMode.OneWay, null, null, null, null
			);
		
		public static readonly BindableProperty OpenTargetBlankInNavigatorProperty =
			BindableProperty.Create(
				nameof(OpenTargetBlankInNavigator), typeof(bool), typeof(CustomWebView), false, BindingMode.OneWay, null, null, null, null
			);

		public bool AllowTargetBlank 
		{
			get => (bool) GetValue(AllowTargetBlankProperty);
			set
			{
				SetValue(AllowTargetBlankProperty, value);
				OnPropertyChanged(nameof(AllowTargetBlank));
			}
		}
		
		public bool OpenTargetBlankInNavigator
		{
			get => (bool) GetValue(OpenTargetBlankInNavigatorProperty);
			set
			{
				SetValue(OpenTargetBlankInNavigatorProperty, value);
				OnPropertyChanged(nameof(OpenTargetBlankInNavigator));
			}
		}
		
		/// <summary>
		/// TwoWay with one shared default dictionary, the same rule as CustomHeaders: mutating the
		/// default in place reaches every instance that never assigned its own.
		/// </summary>
		public static readonly BindableProperty CookiesProperty =
			BindableProperty.Create(
				nameof(Cookies), typeof(Dictionary<string, string>), typeof(CustomWebView), new Dictionary<string, string>(), BindingMode.TwoWay, null, null, null, null
			);
		
		public Dictionary<string, string> Cookies
		{
			get => (Dictionary<string, string>) GetValue(CookiesProperty);
			set
			{
				SetValue(CookiesProperty, value);
				OnPropertyChanged(nameof(Cookies));
			}
		}
	}
}
