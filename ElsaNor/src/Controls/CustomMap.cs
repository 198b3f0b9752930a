/*
 * Extends the Forms map with bindable settings for pin styling, the selected pin and its styling,
 * zoom radius, points of interest, centering and clustering, plus an event for announcing pin
 * changes. Nothing in the class itself reads these values. Each property only stores its value in
 * the bindable-property system, so XAML bindings and any code holding the map can set and read
 * them. Pin changes are not detected automatically: callers must invoke PinsChanged themselves to
 * raise OnPinsChanged.
 */
using ElsaNor.CustomRenderers;
using ElsaNor.Enum;
using ElsaNor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ElsaNor.Controls
{
    public class CustomMap : Xamarin.Forms.Maps.Map
    {
        /// <summary>
        /// Flag with no behaviour of its own in this class; it defaults to false, so a map counts
        /// as a non-result map unless told otherwise.
        /// </summary>
        public static readonly BindableProperty IsResultMapProperty = BindableProperty.Create(nameof(IsResultMap), typeof(bool), typeof(CustomMap), false);
        public bool IsResultMap
        {
            get { return (bool)GetValue(IsResultMapProperty); }
            set { SetValue(IsResultMapProperty, value); }
        }

        /// <summary>
        /// The getter casts to float. The declared return type and the 0.0f default must therefore
        /// stay float together; a double default here would not match the declared type.
        /// </summary>
        public static readonly BindableProperty PinBorderWidthProperty = BindableProperty.Create(propertyName: nameof(PinBorderWidth), returnType: typeof(float), declaringType: typeof(CustomMap), defaultValue: 0.0f);
        public float PinBorderWidth
        {
            get => (float)GetValue(PinBorderWidthProperty);
            set => SetValue(PinBorderWidthProperty, value);
        }

        /// <summary>
        /// Unset colour properties return default(Color), the struct's default value, not any
        /// particular named colour.
        /// </summary>
        public static readonly BindableProperty PinBorderColorProperty = BindableProperty.Create(propertyName: nameof(PinBorderColor), returnType: typeof(Color), declaringType: typeof(CustomMap), defaultValue: default(Color));
        public Color PinBorderColor
        {
            get => (Color)GetValue(PinBorderColorProperty);
            set => SetValue(PinBorderColorProperty, value);
        }


        public static readonly BindableProperty PinTextColorProperty = BindableProperty.Create(propertyName: nameof(PinTextColor), returnType: typeof(Color), declaringType: typeof(CustomMap), defaultValue: default(Color));
        public Color PinTextColor
        {
            get => (Color)GetValue(PinTextColorProperty);
            set => SetValue(PinTextColorProperty, value);
        }

        /// <summary>
        /// Font size is a double, unlike the float border widths, so bound values must match each
        /// property's own numeric type.
        /// </summary>
        public static readonly BindableProperty PinFontSizeProperty = BindableProperty.Create(propertyName: nameof(PinFontSize), returnType: typeof(double), declaringType: typeof(CustomMap), defaultValue: 0.0);
        public double PinFontSize
        {
            get => (double)GetValue(PinFontSizeProperty);
            set => SetValue(PinFontSizeProperty, value);
        }

        /// <summary>
        /// Defaults to null rather than an empty string, so readers must handle a missing font
        /// family.
        /// </summary>
        public static readonly BindableProperty PinFontFamilyProperty = BindableProperty.Create(propertyName: nameof(PinFontFamily), returnType: typeof(string), declaringType: typeof(CustomMap), defaultValue: null);
        public string PinFontFamily
        {
            get => (string)GetValue(PinFontFamilyProperty);
            set => SetValue(PinFontFamilyProperty, value);
        }

        public static readonly BindableProperty PinBackgroundColorProperty = BindableProperty.Create(propertyName: nameof(PinBackgroundColor), returnType: typeof(Color), declaringType: typeof(CustomMap), defaultValue: default(Color));
        public Color PinBackgroundColor
        {
            get => (Color)GetValue(PinBackgroundColorProperty);
            set => SetValue(PinBackgroundColorProperty, value);
        }

        /// <summary>
        /// Holds a plain Pin, so any Pin subclass instance can be stored as the selection; readers
        /// needing CustomPin data must cast.
        /// </summary>
        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create(propertyName: nameof(SelectedPin), returnType: typeof(Pin), declaringType: typeof(CustomMap), defaultValue: default(Pin));
        public Pin SelectedPin
        {
            get => (Pin)GetValue(SelectedPinProperty);
            set => SetValue(SelectedPinProperty, value);
        }

        public static readonly BindableProperty SelectedPinBorderColorProperty = BindableProperty.Create(propertyName: nameof(SelectedPinBorderColor), returnType: typeof(Color), declaringType: typeof(CustomMap), defaultValue: default(Color));
        public Color SelectedPinBorderColor
        {
            get => (Color)GetValue(SelectedPinBorderColorProperty);
            set => SetValue(SelectedPinBorderColorProperty, value);
        }

        /// <summary>
        /// Width used for the selected pin's border, kept separate from PinBorderWidth so the two
        /// states can differ. Like PinBorderWidth, it is a float.
        /// </summary>
        public static readonly BindableProperty SelectedBorderWidthProperty = BindableProperty.Create(propertyName: nameof(SelectedBorderWidth), returnType: typeof(float), declaringType: typeof(CustomMap), defaultValue: 0.0f);
        public float SelectedBorderWidth
        {
            get => (float)GetValue(SelectedBorderWidthProperty);
            set => SetValue(SelectedBorderWidthProperty, value);
        }

        public static readonly BindableProperty SelectedPinBackgroundColorProperty = BindableProperty.Create(propertyName: nameof(SelectedPinBackgroundColor), returnType: typeof(Color), declaringType: typeof(CustomMap), defaultValue: default(Color));
        public Color SelectedPinBackgroundColor
        {
            get => (Color)GetValue(SelectedPinBackgroundColorProperty);
            set => SetValue(SelectedPinBackgroundColorProperty, value);
        }

        public static readonly BindableProperty SelectedPinTextColorProperty = BindableProperty.Create(propertyName: nameof(SelectedPinTextColor), returnType: typeof(Color), declaringType: typeof(CustomMap), defaultValue: default(Color));
        public Color SelectedPinTextColor
        {
            get => (Color)GetValue(SelectedPinTextColorProperty);
            set => SetValue(SelectedPinTextColorProperty, value);
        }

        /// <summary>
        /// Radius in metres, defaulting to 500.0 when never set.
        /// </summary>
        public static readonly BindableProperty SelectedPinMetersRadiusProperty = BindableProperty.Create(nameof(SelectedPinMetersRadius), typeof(double), typeof(CustomMap), 500.0);
        public double SelectedPinMetersRadius
        {
            get { return (double)GetValue(SelectedPinMetersRadiusProperty); }
            set { SetValue(SelectedPinMetersRadiusProperty, value); }
        }

        /// <summary>
        /// Defaults to -1.0, outside the range of real radii. Readers can therefore tell "never
        /// set" apart from any value a caller assigns.
        /// </summary>
        public static readonly BindableProperty MinZoomRadiusProperty = BindableProperty.Create(nameof(MinZoomRadius), typeof(double), typeof(CustomMap), -1.0);
        public double MinZoomRadius
        {
            get { return (double)GetValue(MinZoomRadiusProperty); }
            set { SetValue(MinZoomRadiusProperty, value); }
        }

        public static readonly BindableProperty ShowPointsOfInterestsProperty = BindableProperty.Create(nameof(ShowPointsOfInterests), typeof(bool), typeof(CustomMap), false);
        public bool ShowPointsOfInterests
        {
            get { return (bool)GetValue(ShowPointsOfInterestsProperty); }
            set { SetValue(ShowPointsOfInterestsProperty, value); }
        }

        /// <summary>
        /// The only boolean here that defaults to true; the other flags start false.
        /// </summary>
        public static readonly BindableProperty CenterOnChangeProperty = BindableProperty.Create(nameof(CenterOnChange), typeof(bool), typeof(CustomMap), true);
        public bool CenterOnChange
        {
            get { return (bool)GetValue(CenterOnChangeProperty); }
            set { SetValue(CenterOnChangeProperty, value); }
        }

        public static readonly BindableProperty CenterPOIsProperty = BindableProperty.Create(nameof(CenterPOIs), typeof(bool), typeof(CustomMap), false);
        public bool CenterPOIs
        {
            get { return (bool)GetValue(CenterPOIsProperty); }
            set { SetValue(CenterPOIsProperty, value); }
        }

        public static readonly BindableProperty ClusteringProperty = BindableProperty.Create(nameof(Clustering), typeof(bool), typeof(CustomMap), false);
        public bool Clustering
        {
            get { return (bool)GetValue(ClusteringProperty); }
            set { SetValue(ClusteringProperty, value); }
        }

        /// <summary>
        /// The event is declared on the map instead of being wired to the Pins collection, so it
        /// fires only when PinsChanged is called.
        /// </summary>
        public event EventHandler OnPinsChanged;
        /// <summary>
        /// Raises OnPinsChanged with null EventArgs, so handlers must not dereference the args.
        /// With no subscribers, the null-conditional call makes this a no-op.
        /// </summary>
        public void PinsChanged()
        {
            OnPinsChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Passes the initial visible region straight to the base Map constructor.
        /// </summary>
        public CustomMap(MapSpan mapSpan) : base(mapSpan)
        {

        }

        /// <summary>
        /// Parameterless constructor that XAML needs in order to create the control; the map starts
        /// with the base class's default region.
        /// </summary>
        public CustomMap()
        {

        }
    }
}
