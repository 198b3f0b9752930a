/*
 * Builds the layout for one subrate row as a Grid whose three children (name label, progress bar,
 * numeric rate) are bound by property name to a SubrateItemViewModel. Every placement is chosen
 * per device idiom. On phones all three sit side by side in one row, and the second row collapses
 * to zero height. On other idioms the name spans the top row and the bar and rate share the row
 * beneath it.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class ReviewsPage : BaseContentPage
    {
        private static object LoadSubrateTemplate()
        {
            Grid grid = new Grid()
            {
                Margin = new OnIdiom<Thickness>
                {
                    Default = new Thickness(0),
                    Phone = new Thickness(0, 5)
                },
                ColumnSpacing = 2,
                ColumnDefinitions =
                    {
                        new ColumnDefinition()
                        {
                            // On phones the two star columns split the width 3:2 after the fixed
                            // 60 column and the two 2-unit gaps are taken. For example, 260 wide
                            // leaves 196, which gives 117.6 and 78.4. Other idioms split it
                            // evenly.
                            Width = new OnIdiom<GridLength>
                            {
                                Default = GridLength.Star,
                                Phone = new GridLength(3, GridUnitType.Star)
                            }
                        },
                        new ColumnDefinition( )
                        {
                            Width = new OnIdiom<GridLength>
                            {
                                Default = GridLength.Star,
                                Phone = new GridLength(2, GridUnitType.Star)
                            }
                        },
                        new ColumnDefinition()
                        {
                            Width = new GridLength(60)
                        }
                    },
                RowDefinitions =
                    {
                        new RowDefinition()
                        {
                            Height = GridLength.Star,
                        },
                        new RowDefinition()
                        {
                            Height = new OnIdiom<GridLength>
                            {
                                Default = GridLength.Auto,
                                Phone = new GridLength(0)
                            }
                        }
                    }
            };

            // The basis only matters when the grid is placed inside a FlexLayout. A relative basis
            // of .18 gives each item 18% of the container's main axis, so about five fit per line;
            // phones size items to their content instead.
            FlexLayout.SetBasis(grid, new OnIdiom<FlexBasis>
            {
                Default = new FlexBasis(.18f, true),
                Phone = FlexBasis.Auto
            });

            Label label = new Label()
            {
                FontFamily = "Nobel",
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(0, 0, 0, 3)
            };
            Grid.SetColumnSpan(label, new OnIdiom<int> { Default = 3, Phone = 1 });
            // The nameof paths resolve against the grid's inherited BindingContext, so that
            // context must be a SubrateItemViewModel for the values to appear.
            label.SetBinding(Label.TextProperty, nameof(SubrateItemViewModel.Label));
            grid.Children.Add(label);

            ProgressBar progressBar = new ProgressBar()
            {
                VerticalOptions = LayoutOptions.Center,
                ProgressColor = (Color)App.Current.Resources["ColorPrimary"]
            };
            Grid.SetRow(progressBar, new OnIdiom<int> { Default = 1, Phone = 0 });
            Grid.SetColumn(progressBar, new OnIdiom<int> { Default = 0, Phone = 1 });
            Grid.SetColumnSpan(progressBar, new OnIdiom<int> { Default = 2, Phone = 1 });
            // ProgressBar reads Progress as a fraction from 0 to 1.
            progressBar.SetBinding(ProgressBar.ProgressProperty, nameof(SubrateItemViewModel.Rate));
            grid.Children.Add(progressBar);

            Label rateLabel = new Label()
            {
                Margin = new Thickness(10,0,0,0),
                HorizontalTextAlignment = new OnIdiom<Xamarin.Forms.TextAlignment>
                {
                    Default = Xamarin.Forms.TextAlignment.Start,
                    Phone = Xamarin.Forms.TextAlignment.End
                }
            };
            Grid.SetRow(rateLabel, new OnIdiom<int> { Default = 1, Phone = 0 });
            // On every idiom the rate sits in the fixed 60-unit column; only its row and text
            // alignment change.
            Grid.SetColumn(rateLabel, 2);
            rateLabel.SetBinding(Label.TextProperty, nameof(SubrateItemViewModel.RateBase10));
            grid.Children.Add(rateLabel);

            return grid;
        }
    }
}
