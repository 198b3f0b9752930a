/*
 * Renders a dialog built in code, whose labels, close icon, container style and two buttons bind
 * by property name to its binding context. When that context is a DialogViewModel, the view
 * subscribes to its PropertyChanged and recomputes button and dialog visibility whenever the
 * message or a button's text or image changes. Showing slides the view up from one full height
 * below its place while fading in. Hiding reverses that, but only when the view model's
 * CanCloseDialog is true. Tapping the container also requests a hide.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
namespace ElsaNor.Controls
{
	public class CustomDialog : ContentView
	{
		readonly Button _cta1;
		readonly Button _cta2;
		ViewModels.DialogViewModel _viewModel;

	    public CustomDialog()
	    {
		    // Starts hidden; it is revealed once a bound DialogViewModel has a non-empty Message.
		    IsVisible = false;
		    
		    var title = new Label();
		    title.SetBinding(Label.TextProperty, "Title");
		    title.SetBinding(Label.FontSizeProperty, "TitleFontSize");
		    title.SetBinding(Label.TextColorProperty, "TitleColor");

		    var message = new Label();
		    message.SetBinding(Label.TextProperty, "Message");
		    message.SetBinding(Label.FontSizeProperty, "MessageFontSize");
		    message.SetBinding(Label.TextColorProperty, "MessageColor");
		    message.VerticalOptions = LayoutOptions.CenterAndExpand;
		    
		    
		    var text = new StackLayout();
		    text.Children.Add(title);
		    text.Children.Add(message);

		    var closeIcon = new CircleFrame
		    {
			    HeightRequest = 26, 
			    WidthRequest = 26, 
			    MinimumWidthRequest = 26,
			    VerticalOptions = LayoutOptions.Start, 
			    HorizontalOptions = LayoutOptions.EndAndExpand,
			    BackgroundColor = (Color)Application.Current.Resources["ColorBlackAlpha30"],
			    Content = new SvgCachedImage
			    {
				    WidthRequest = 16,
				    HeightRequest = 16,
				    ReplaceStringMap = Application.Current.Resources["SvgFillToColorWhite"] as System.Collections.Generic.Dictionary<string, string>,
				    Source = "resource://ElsaNor.Resources.svg.close.svg"
			    }
		    };
		    // The close icon is shown only while the view model reports CanCloseDialog.
		    closeIcon.SetBinding(IsVisibleProperty, "CanCloseDialog");
		    
		    var top = new StackLayout
		    {
			    Orientation = StackOrientation.Horizontal,
		    };
		    top.Children.Add(text);
		    top.Children.Add(closeIcon);
		    
		    
		    // The buttons are kept in fields so UpdateVisibility can show or hide them after their
		    // bound values change.
		    _cta1 = new Button();
		    _cta1.SetBinding(Button.CommandProperty, "CtaOneCommand");
		    _cta1.SetBinding(Button.StyleProperty, "CtaOneStyle");
		    _cta1.SetBinding(Button.TextProperty, "CtaOneText");
		    _cta1.SetBinding(Button.ImageSourceProperty, "CtaOneImage");
		    
		    _cta2 = new Button();
		    _cta2.SetBinding(Button.CommandProperty, "CtaTwoCommand");
		    _cta2.SetBinding(Button.StyleProperty, "CtaTwoStyle");
		    _cta2.SetBinding(Button.TextProperty, "CtaTwoText");
		    _cta2.SetBinding(Button.ImageSourceProperty, "CtaTwoImage");

		    var bottom = new StackLayout
		    {
			    Orientation = StackOrientation.Horizontal,
			    HorizontalOptions = LayoutOptions.End,
			    VerticalOptions = LayoutOptions.End,
			    Spacing = 10,
			    BackgroundColor = Color.Red
			};
		    bottom.Children.Add(_cta1);
		    bottom.Children.Add(_cta2);

		    var content = new StackLayout {Padding = new Thickness(10), Spacing = 5, BackgroundColor = (Color)Application.Current.Resources["ColorTabBar"]};
		    content.SetBinding(StyleProperty, "ContainerStyle");
		    // A tap anywhere on the container requests a hide, which ToggleVisibility ignores
		    // unless the dialog is visible and closable.
		    content.GestureRecognizers.Add(new TapGestureRecognizer
		    {
			    Command = new Command(() =>
			    {         
				    ToggleVisibility(false);
			    })
		    });
		    content.Children.Add(top);
		    content.Children.Add(bottom);
		    
		    Content = content;
	    }

		protected override void OnBindingContextChanged()
	    {
		    base.OnBindingContextChanged();
		    // Detach from the previous view model first, so a replaced view model no longer drives
		    // this view.
		    if (_viewModel != null)
		    {
			    _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
		    }
		    // This becomes null when the new context is not a DialogViewModel, leaving nothing
		    // subscribed.
		    _viewModel = BindingContext as ViewModels.DialogViewModel;
			
		    if (BindingContext is ViewModels.DialogViewModel viewModel)
		    {
				viewModel.PropertyChanged += ViewModel_PropertyChanged;
			    // Apply the current state at once, because PropertyChanged reports only later
			    // changes.
			    UpdateVisibility(viewModel);
		    }
	    }

		/// <summary>
		/// Unsubscribes from whichever DialogViewModel is still the binding context when the view
		/// is finalized.
		/// </summary>
		~CustomDialog()
	    {
		    if (BindingContext is ViewModels.DialogViewModel viewModel)
		    {
				viewModel.PropertyChanged -= ViewModel_PropertyChanged;
		    }
	    }
		
	    /// <summary>
	    /// Only Message and the four button text and image properties trigger recomputation; other
	    /// properties reach the UI through bindings alone.
	    /// </summary>
	    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	    {
		    if (e.PropertyName == nameof(ViewModels.DialogViewModel.Message))
		    {
			    UpdateVisibility(sender as ViewModels.DialogViewModel);
			    return;
		    }
		    if (e.PropertyName == nameof(ViewModels.DialogViewModel.CtaOneText))
		    {
			    UpdateVisibility(sender as ViewModels.DialogViewModel);
			    return;
		    }
		    if (e.PropertyName == nameof(ViewModels.DialogViewModel.CtaOneImage))
		    {
			    UpdateVisibility(sender as ViewModels.DialogViewModel);
			    return;
		    }
		    if (e.PropertyName == nameof(ViewModels.DialogViewModel.CtaTwoText))
		    {
			    UpdateVisibility(sender as ViewModels.DialogViewModel);
			    return;
		    }
		    if (e.PropertyName == nameof(ViewModels.DialogViewModel.CtaTwoImage))
		    {
			    UpdateVisibility(sender as ViewModels.DialogViewModel);
		    }
	    }

	    /// <summary>
	    /// A button shows when it has text or an image: with CtaTwoText "" and CtaTwoImage null,
	    /// the second button is hidden. The dialog is asked to show exactly when Message is
	    /// non-empty.
	    /// </summary>
	    private void UpdateVisibility(ViewModels.DialogViewModel viewModel)
	    {
		    _cta1.IsVisible = !string.IsNullOrEmpty(viewModel.CtaOneText) || !string.IsNullOrEmpty(viewModel.CtaOneImage);
		    _cta2.IsVisible = !string.IsNullOrEmpty(viewModel.CtaTwoText) || !string.IsNullOrEmpty(viewModel.CtaTwoImage);
		    ToggleVisibility(!string.IsNullOrEmpty(viewModel.Message));
	    }
	    
	    private void ToggleVisibility(bool target)
	    {
		    // Repeated show requests on a visible dialog are ignored, so changing Message while it
		    // is open does not restart the slide-in.
		    if (target && IsVisible) return;
		    
		    if (target)
		    {
				// The animation is posted to the main thread, so it runs there whichever thread
				// raised the request.
				Device.BeginInvokeOnMainThread(async () => 
				{ 
					// With Height 200, the view jumps to TranslationY 200 and slides to 0 over 250
					// ms, while opacity reaches 1 in 150 ms.
					TranslationY = Height;
					IsVisible = true;
					await System.Threading.Tasks.Task.WhenAll
					(
						this.TranslateTo(TranslationX, 0, 250),
						this.FadeTo(1, 150)
					);
				});
			    return;
		    }

		    if (!IsVisible)
			    return;

		    // A non-closable dialog stays open even when Message becomes empty, because that path
		    // also ends here.
		    if (!(BindingContext is ViewModels.DialogViewModel viewModel) || !viewModel.CanCloseDialog)
			    return;

		    Device.BeginInvokeOnMainThread(async () => 
		    { 
			    TranslationY = 0;
			    await System.Threading.Tasks.Task.WhenAll
			    (
				    this.TranslateTo(TranslationX, Height, 250),
				    this.FadeTo(0, 150)
			    );
			    // Visibility is cleared only after the slide-down completes, so the exit animation
			    // can be seen.
			    IsVisible = false;
		    });
	    }
    }
}
