// Stands in for the renderer base classes of Xamarin.Forms.Platform.Android: a renderer is an Android view
// that follows its element (OnElementChanged when it gets one, OnElementPropertyChanged on each change);
// the entry, picker and frame renderers keep their native view's text, hint and background in step.
using System;
using System.ComponentModel;
using Android.Graphics.Drawables;
using Android.Text;
using AContext = Android.Content.Context;
using AEditText = Android.Widget.EditText;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public AView View => this;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
            }
            base.Dispose(disposing);
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public ViewRenderer(AContext context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                RemoveView(Control);
            }
            Control = control;
            if (control != null)
            {
                AddView(control);
            }
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, AEditText>
    {
        public EntryRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new AEditText(Context));
                }
                Update();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            Update();
        }

        private void Update()
        {
            Control.Text = Element.Text;
            Control.Hint = Element.Placeholder;
            Control.SetTextColor(Element.TextColor.ToAndroid());
            Control.InputType = Element.IsPassword ? InputTypes.ClassText | InputTypes.TextVariationPassword
                : Element.Keyboard == Keyboard.Numeric ? InputTypes.ClassNumber
                : Element.Keyboard == Keyboard.Telephone ? InputTypes.ClassPhone
                : Element.Keyboard == Keyboard.Email ? InputTypes.ClassText | InputTypes.TextVariationEmailAddress
                : InputTypes.ClassText;
        }
    }

    /// <summary>
    /// Tapping the field opens no list here, whereas the library's picker renderer opens a dialog
    /// to choose an item.
    /// </summary>
    public class PickerRenderer : ViewRenderer<Picker, AEditText>
    {
        public PickerRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new AEditText(Context));
                }
                Update();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            Update();
        }

        /// <summary>The field shows the selected item, or the title as its hint.</summary>
        private void Update()
        {
            int index = Element.SelectedIndex;
            Control.Text = index >= 0 && index < Element.Items.Count ? Element.Items[index] : null;
            Control.Hint = Element.Title;
            Control.SetTextColor(Element.TextColor.ToAndroid());
        }
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                UpdateBackground();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName || e.PropertyName == Frame.CornerRadiusProperty.PropertyName)
            {
                UpdateBackground();
            }
        }

        /// <summary>A rounded background in the frame's colour.</summary>
        private void UpdateBackground()
        {
            // BorderColor and HasShadow are not drawn here. An unset radius (-1) becomes 0, giving
            // square corners, and the radius is used as pixels, whereas the library's renderer
            // defaults to 5 and converts from device-independent units.
            var background = new GradientDrawable();
            background.SetColor(Element.BackgroundColor.ToAndroid().ToArgb());
            background.SetCornerRadius(Math.Max(0, Element.CornerRadius));
            Background = background;
        }
    }
}
