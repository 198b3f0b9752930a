using ElsaNor.Interfaces;
using ElsaNor.Resources;
using System;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Model of an item in list <see cref="EstablishmentReviewsViewModel.Reviews"/>
    /// CAUTION : If you edit this model, also edit <see cref="IMultilingualViewModel.ChangeMultilingualProperties()"/>
    /// </summary>
    public class EstablishmentReviewItemViewModel : BindableObject, IMultilingualViewModel
    {
        #region Properties

        private string _language;
        /// <summary>
        /// 3-letter code of review language (Ex : FRA)
        /// </summary>
        public string Language
        {
            get { return _language; }
            set
            {
                _language = value;
                OnPropertyChanged(nameof(Language));
            }
        }

        private string _fullname;
        /// <summary>
        /// Author's firstname + Max first letter of laststname (Ex : "John D.")
        /// </summary>
        public string Fullname
        {
            get { return _fullname; }
            set
            {
                _fullname = value;
                OnPropertyChanged(nameof(Fullname));
            }
        }

        private DateTime _stayStart;
        /// <summary>
        /// Start date of stay
        /// </summary>
        public DateTime StayStart
        {
            get { return _stayStart; }
            set
            {
                _stayStart = value;
                OnPropertyChanged(nameof(StayStart));
                // StayingText is computed from StayStart and StayDays, so a change to either must
                // also notify StayingText or the bound text keeps the old value.
                OnPropertyChanged(nameof(StayingText));
            }
        }

        private int _stayDays;
        /// <summary>
        /// Number of days on which author stayed int establishment
        /// </summary>
        public int StayDays
        {
            get { return _stayDays; }
            set
            {
                _stayDays = value;
                OnPropertyChanged(nameof(StayDays));
                OnPropertyChanged(nameof(StayingText));
            }
        }

        private DateTime _reviewDate;
        /// <summary>
        /// Date on which review was writed.
        /// Used to determine and print the number of days ago
        /// </summary>
        public DateTime ReviewDate
        {
            get { return _reviewDate; }
            set
            {
                _reviewDate = value;
                OnPropertyChanged(nameof(ReviewDate));
                // ReviewDaysAgoText reads DateTime.Now only when the view reads it again, so the
                // day count refreshes on this notification or on ChangeMultilingualProperties, not
                // as time passes.
                OnPropertyChanged(nameof(ReviewDaysAgoText));
            }
        }

        private string _ratingIcon;
        /// <summary>
        /// Used only with Tripadvisor to determine set of star icon by URL.
        /// Ex : https://www.tripadvisor.fr/img/cdsi/img2/ratings/traveler/stars-4-0-4be59283ac7877b88ca4a43cc9d9a270.png
        /// </summary>
        public string RatingIcon
        {
            get { return _ratingIcon; }
            set
            {
                _ratingIcon = value;
                OnPropertyChanged(nameof(RatingIcon));
            }
        }

        private double? _rating;
        /// <summary>
        /// If source is Qualitelis, rating is between 0 and 5.
        /// If source is Tripadvisor, author could skip rating. Should use <see cref="RatingIcon"/> instead. Default value is <see langword="null"/>
        /// </summary>
        public double? Rating
        {
            get { return _rating; }
            set
            {
                // Null means no rating to show. For Qualitelis it is Note / 20, so a Note of 90
                // gives 4.5.
                _rating = value;
                OnPropertyChanged(nameof(Rating));
            }
        }
        /// <summary>
        /// Location with which author defines current
        /// </summary>
        private string _location;
        public string Location
        {
            get { return _location; }
            set
            {
                _location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        private string _commentTitle;
        /// <summary>
        /// Title of review
        /// </summary>
        public string CommentTitle
        {
            get { return _commentTitle; }
            set
            {
                _commentTitle = value;
                OnPropertyChanged(nameof(CommentTitle));
            }
        }

        private string _comment;
        /// <summary>
        /// Review's text
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        private string _ownerTitle;
        /// <summary>
        /// Owner's response title. Used only when source is Tripadvisor
        /// </summary>
        public string OwnerTitle
        {
            get { return _ownerTitle; }
            set
            {
                _ownerTitle = value;
                OnPropertyChanged(nameof(OwnerTitle));
            }
        }

        private string _ownerComment;
        /// <summary>
        /// Owner's review text. Used only when source is Tripadvisor
        /// </summary>
        public string OwnerComment
        {
            get { return _ownerComment; }
            set
            {
                _ownerComment = value;
                OnPropertyChanged(nameof(OwnerComment));
            }
        } 

        #endregion

        /// <summary>
        /// ReviewStayingText gets StayStart as argument 0 and StayDays as argument 1, both
        /// formatted with the current culture.
        /// </summary>
        public string StayingText => string.Format(AppResources.ReviewStayingText, StayStart, StayDays);

        /// <summary>
        /// TimeSpan.Days truncates, so a review written 36 hours ago shows 1 day. A ReviewDate
        /// later than now gives a negative count.
        /// </summary>
        public string ReviewDaysAgoText => string.Format(AppResources.ReviewDaysAgoText, (DateTime.Now.Subtract(ReviewDate)).Days);

        /// <summary>
        /// <inheritdoc cref="IMultilingualViewModel.ChangeMultilingualProperties()"/>
        /// </summary>
        public void ChangeMultilingualProperties()
        {
            // Only these two texts come from resources. The raw review fields are kept as
            // received, so only these need raising again after a language switch.
            OnPropertyChanged(nameof(StayingText));
            OnPropertyChanged(nameof(ReviewDaysAgoText));
        }
    }
}
