/*
 * View model for one magazine article tile, or for a group of contributors. The full constructor
 * stores the display fields and builds a command that opens the article in the app's web view page
 * through the parent page view model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using ElsaNor.Enum;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElsaNor.ViewModels
{
    public class MagazineItemViewModel : BaseNotifyPropertyChanged
    {
        private readonly PageViewModel _parentPageViewModel;

        public string Title { get; }

        public string SubTitle { get; }

        public string Category { get; }

        public int? CategoryId { get; }

        public string Image { get; }

        public string BaseLine { get; }

        public string ItemUrl { get; }

        public string LogoCategory { get; }

        public ICommand ClickCommand { get; }

        public ICollection<MagazineContributorViewModel> Contributors { get; }

        /// <summary>
        /// Only Contributors and the parent are set here. Every text field, the image and
        /// ClickCommand stay null.
        /// </summary>
        public MagazineItemViewModel(ICollection<MagazineContributorViewModel> contributors, PageViewModel parentPageViewModel)
        {
            Contributors = contributors;
            _parentPageViewModel = parentPageViewModel;
        }

        public MagazineItemViewModel(string title, string subTitle, string category, int? categoryId, string image, string baseLine, string itemUrl, string logoCategory, PageViewModel parentPageViewModel)
        {
            Title = title;
            SubTitle = subTitle;
            Category = category;
            CategoryId = categoryId;
            Image = image;
            BaseLine = baseLine;
            ItemUrl = itemUrl;
            LogoCategory = logoCategory;
            _parentPageViewModel = parentPageViewModel;

            ClickCommand = new Command(async () =>
            {
                // Line breaks in the title are turned back into spaces for the page header. The
                // Magazine tab stays selected, and target-blank links are allowed and opened in
                // the navigator.
                var pageParams = new WebViewPageParams
                {
                    Url = ItemUrl.ToHttpsUrl(),
                    PageTitle = Title.Replace("\n", " "),
                    SelectedTabbedBar = TabbedBarItems.Magazine,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat),
                    AllowTargetBlank = true,
                    OpenTargetBlankInNavigator = true
                };
                await _parentPageViewModel.PushTo<WebViewViewModel>(pageParams);
            });

        }
    }
}
