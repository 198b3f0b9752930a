using Xamarin.Forms;
using ElsaNor.Controls;

namespace ElsaNor.Views {

    public partial class ReviewsPage : global::ElsaNor.Views.BaseContentPage {

        private sealed partial class bt {

            internal object LoadDataTemplate() {
                bool isPhone = Device.Idiom == TargetIdiom.Phone;

                Grid grid = new Grid();
                grid.Margin = new Thickness(20, 15, 10, 10);
                grid.ColumnSpacing = 10;
                grid.RowSpacing = 10;
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = isPhone ? new GridLength(0) : new GridLength(3, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = isPhone ? GridLength.Auto : new GridLength(0) });

                StackLayout headerLayout = new StackLayout();
                headerLayout.WidthRequest = isPhone ? -1d : 300d;

                Label nameLabel = new Label();
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "ReviewTitleText");
                nameLabel.SetBinding(Label.TextProperty, "Fullname");
                headerLayout.Children.Add(nameLabel);

                Label stayingLabel = new Label();
                stayingLabel.SetDynamicResource(VisualElement.StyleProperty, "TinyText");
                stayingLabel.SetBinding(Label.TextProperty, "StayingText");
                headerLayout.Children.Add(stayingLabel);

                StackLayout dateRatingLayout = new StackLayout();
                dateRatingLayout.Orientation = isPhone ? StackOrientation.Horizontal : StackOrientation.Vertical;

                Label daysAgoLabel = new Label();
                daysAgoLabel.SetDynamicResource(VisualElement.StyleProperty, "TinyText");
                daysAgoLabel.SetBinding(Label.TextProperty, "ReviewDaysAgoText");
                daysAgoLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                dateRatingLayout.Children.Add(daysAgoLabel);

                RatingControl rating = new RatingControl();
                rating.SetValue(RatingControl.RowHeightProperty, 18);
                rating.SetValue(RatingControl.EmptyImageProperty, "resource://ElsaNor.Resources.svg.logo.svg");
                rating.SetDynamicResource(RatingControl.EmptyImageReplacementProperty, "SvgFillToColorLightGrey");
                rating.SetValue(RatingControl.FillImageProperty, "resource://ElsaNor.Resources.svg.logo.svg");
                rating.SetDynamicResource(RatingControl.FillImageReplacementProperty, "SvgFillToColorPrimary");
                rating.SetBinding(RatingControl.RatingProperty, "Rating");
                rating.SetValue(RatingControl.ColSpacingProperty, 2);
                rating.VerticalOptions = LayoutOptions.Center;
                dateRatingLayout.Children.Add(rating);

                headerLayout.Children.Add(dateRatingLayout);
                grid.Children.Add(headerLayout);

                StackLayout commentLayout = new StackLayout();
                Grid.SetRow(commentLayout, isPhone ? 1 : 0);
                Grid.SetColumn(commentLayout, isPhone ? 0 : 1);

                Label commentTitleLabel = new Label();
                commentTitleLabel.SetBinding(Label.TextProperty, "CommentTitle");
                commentLayout.Children.Add(commentTitleLabel);

                Label commentLabel = new Label();
                commentLabel.SetDynamicResource(VisualElement.StyleProperty, "ReviewCommentText");
                commentLabel.SetBinding(Label.TextProperty, "Comment");
                commentLayout.Children.Add(commentLabel);

                grid.Children.Add(commentLayout);

                ViewCell cell = new ViewCell();
                cell.View = grid;
                return cell;
            }
        }
    }
}
