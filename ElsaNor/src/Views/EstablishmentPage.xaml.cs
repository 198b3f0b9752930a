/*
 * Code-behind for an establishment detail page that builds its item templates once in the
 * constructor, then reacts to its view model and to layout sizes. The view model's PropertyChanged
 * is subscribed when the binding context is set or the page appears, and unsubscribed when it
 * disappears. While subscribed, three property names drive the page: a single map pin, a delayed
 * scroll to the experiences section, and a rebuild of the rooms image grid. The size-changed
 * handlers resize carousels, the chef section, the video player and the rooms grid rows from
 * measured widths.
 */
using FFImageLoading.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Enum;
using ElsaNor.Utils;
using ElsaNor.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        public EstablishmentPage()
        {
            // Must run before the template assignments, because the named controls they set are
            // only available once the markup is loaded.
            InitializeComponent();
            // The item templates come from the code pieces of this page.
            gallery.ItemTemplate = CreateGalleryImageTemplate();
            carouselMeals.ItemTemplate = CreateImageItemTemplate();
            carouselRestRooms.ItemTemplate = CreateRestRoomsImageTemplate();
            CarouselRestaurants.ItemTemplate = new DataTemplate(LoadDataTemplate);
            carouselStaff.ItemTemplate = CreateStaffTemplate();
            BindableLayout.SetItemTemplate(specialOffers, new DataTemplate(LoadOfferDataTemplate));
            BindableLayout.SetItemTemplate(Experiences, new DataTemplate(new ExperienceItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            BindableLayout.SetItemTemplate(happinessRoads, new DataTemplate(new HappinessRoadTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            BindableLayout.SetItemTemplate(mainServices, CreateServiceItemTemplate());
            BindableLayout.SetItemTemplate(closingInfo, CreateClosingInfoTemplate());
            InitParticularOfferView();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any binding context that is not an EstablishmentPageViewModel is ignored, so no
            // handler is attached.
            var model = BindingContext as EstablishmentPageViewModel;

            if (model != null)
            {
                model.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is EstablishmentPageViewModel model)
            {
                // Removing before adding keeps at most one subscription from this pair on the same
                // model, even if the handler was already attached when the binding context was
                // set.
                model.PropertyChanged -= ViewModel_PropertyChanged;
                model.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var model = BindingContext as EstablishmentPageViewModel;

            if (model != null)
            {
                // Detaching here stops the page from reacting to a model that keeps changing while
                // the page is hidden.
                model.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Only the names "Position", "IsInitialized" and "RoomsImages" are acted on; every other
        /// property change is ignored.
        /// </summary>
        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = BindingContext as EstablishmentPageViewModel;
            if (model != null)
            {
                if (e.PropertyName == "Position")
                {
                    var pin = new CustomPin()
                    {
                        PinType = model.Type.Equals("Hotel", StringComparison.InvariantCultureIgnoreCase) ? CustomPinType.Hotel : CustomPinType.Restaurant,
                        Position = model.Position,
                        Label = model.Name
                    };
                    // Clearing first leaves exactly one pin on the map, the current position,
                    // rather than one pin for each Position change.
                    MyMap.Pins.Clear();
                    MyMap.Pins.Add(pin);
                    MyMap.PinsChanged();
                }
                else if (e.PropertyName == "IsInitialized")
                {
                    if (model.ScrollToExperiences)
                    {
                        // Waits 1000 ms after initialization is reported before scrolling, and
                        // only when ScrollToExperiences is set.
                        await Task.Delay(1000);
                        await Scroll.ScrollToAsync(Experiences, ScrollToPosition.Start, true);
                    }
                }
                else if (e.PropertyName == "RoomsImages")
                {
                    RoomsImages_CollectionChanged();
                }
            }
        }

        private void RoomsImages_CollectionChanged()
        {
            var model = BindingContext as EstablishmentPageViewModel;
            if (model != null)
            {
                // Works on a copy of RoomsImages, so the layout below uses one fixed snapshot of
                // the list.
                var items = new List<string>(model.RoomsImages);
                RoomsImagesGrid.Children.Clear();
                // Converter parameter 0.5 is passed for the first image and 0.25 for every later
                // one.
                var converter = (BynderUrlConverter)Application.Current.Resources["BynderUrlConverter"];
                if (items.Count > 0)
                {
                    var style = (Style)Application.Current.Resources["BynderImage"];
                    var baseImage = new CachedImage
                    {
                        Source = converter.Convert(items[0], typeof(ImageSource), 0.5, Thread.CurrentThread.CurrentCulture) as string,
                        Aspect = Aspect.AspectFill,
                        Style = style
                    };
                    // The first image fills column 0 across rows 0 and 1.
                    RoomsImagesGrid.Children.Add(baseImage, 0, 0);
                    Grid.SetRowSpan(baseImage, 2);

                    // Later images fill columns 1 and 2 row by row: i=1 goes to (1,0), i=2 to
                    // (2,0) and then moves to row 1, i=3 to (1,1), i=4 to (2,1), i=5 to (1,2).
                    // Five images therefore fill a three-column, two-row block.
                    int r = 0;
                    int c = 1;
                    for (int i = 1; i < items.Count; i++)
                    {
                        var image = new CachedImage
                        {
                            Source = converter.Convert(items[i], typeof(ImageSource), 0.25, Thread.CurrentThread.CurrentCulture) as string,
                            Aspect = Aspect.AspectFill,
                            Style = style
                        };

                        Grid.SetRowSpan(image, 1);
                        Grid.SetColumnSpan(image, 1);

                        RoomsImagesGrid.Children.Add(image, c++, r);
                        if (i % 2 == 0)
                        {
                            r++;
                            c = 1;
                        }
                    }
                    RoomsImagesGrid.IsVisible = true;
                }
                else
                    RoomsImagesGrid.IsVisible = false;
            }
        }

        private void Grid_SizeChanged(object sender, EventArgs e)
        {
            var sl = sender as Grid;
            if (null != sl)
            {
                // Acts only once the sender has a positive width, but sizes rows from
                // RoomsImagesGrid's own width.
                if (sl.Bounds.Width > 0)
                {
                    foreach (var row in RoomsImagesGrid.RowDefinitions)
                    {
                        // Each row is a quarter of the grid width, for example 400 wide gives
                        // 100-high rows.
                        row.Height = RoomsImagesGrid.Bounds.Width / 4;
                    }
                }
            }
        }

        private void StackLayout_SizeChanged(object sender, EventArgs e)
        {
            // Phones keep the markup sizes; other idioms size both chef elements from the layout
            // width.
            if (Device.Idiom != TargetIdiom.Phone)
            {
                var sl = sender as StackLayout;
                if (null != sl && sl.Width > 0)
                {
                    // For a 480-wide layout this gives 200 for the image and 300 for the comment
                    // label.
                    chefImageStackLayout.WidthRequest = sl.Width / 2.4;
                    chefCommentLabel.WidthRequest = sl.Width / 1.6;
                }
            }
        }

        private void CarouselRestaurants_StackLayout_SizeChanged(object sender, EventArgs e)
        {
            var sl = sender as StackLayout;
            if (null != sl)
            {
                // Acts only when the sender is a StackLayout; the staff, meals and rest-rooms
                // handlers below do the same for their own carousels.
                CarouselRestaurants.SetHeightIfHigher(sl);
                CarouselRestaurants.SetWidthFromItem(sl);
            }
        }

        private void carouselStaff_StackLayout_SizeChanged(object sender, EventArgs e)
        {
            var sl = sender as StackLayout;
            if (null != sl)
            {
                carouselStaff.SetHeightIfHigher(sl);
                carouselStaff.SetWidthFromItem(sl);
            }
        }

        private void Videoplayer_SizeChanged(object sender, EventArgs e)
        {
            var mp = sender as VisualElement;

            if (null != mp && Device.RuntimePlatform == Device.iOS)
            {
                // Only on iOS: height follows width times Constants.VideoRatio, recomputed on each
                // size change.
                mp.HeightRequest = mp.Width * Constants.VideoRatio;
            }
        }

        private void CachedImage_SizeChanged(object sender, EventArgs e)
        {
            // Despite the handler's name, nothing is done unless the sender is a StackLayout.
            var sl = sender as StackLayout;
            if (null != sl)
            {
                carouselMeals.SetHeightIfHigher(sl);
                carouselMeals.SetWidthFromItem(sl);
            }
        }

        private void RestRoomsCachedImage_SizeChanged(object sender, EventArgs e)
        {
            var sl = sender as StackLayout;
            if (null != sl)
            {
                carouselRestRooms.SetHeightIfHigher(sl);
                carouselRestRooms.SetWidthFromItem(sl);
            }
        }
    }
}
