/*
 * Display item for one recorded experience: it holds the dates, night count and delete-button flag
 * and formats them into localized label text.
 */
using ElsaNor.Resources;
using System;

namespace ElsaNor.ViewModels
{
    public class DigitalPassportExperienceItemViewModel
    {
        #region Properties

        public long Id { get; set; }

        /// <summary>
        /// When set, DigitalPassportItemViewModel deletes the experience with DeleteExperience
        /// using this id and shows the travel book; when null, the experience is deleted as a
        /// manually added one.
        /// </summary>
        public long? CrmId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int NbNights { get; set; }

        /// <summary>
        /// DigitalPassportItemViewModel sets this to true only when its establishment has more than
        /// one experience.
        /// </summary>
        public bool DisplayDeleteButton { get; set; }
        
        #endregion Properties

        public DigitalPassportExperienceItemViewModel(long id, long? crmId, DateTime startDate
            , DateTime? endDate = null, int nbNights = 0, bool displayDeleteButton = false)
        {
            Id = id;
            CrmId = crmId;
            StartDate = startDate;
            EndDate = endDate;
            NbNights = nbNights;
            DisplayDeleteButton = displayDeleteButton;
        }
        
        /// <summary>
        /// A range label is produced only when an end date exists on a different calendar day;
        /// otherwise the single-date form is used. Dates use the current culture's short format, so
        /// a start and end on the same day give the single-date form.
        /// </summary>
        public string ExperienceDateText
        {
            get
            {
                if (EndDate.HasValue && StartDate.Date != EndDate.Value.Date)
                {
                    return $"{AppResources.DigitalPassportDatesFrom} {StartDate:d}  {AppResources.DigitalPassportDatesTo} {EndDate:d} ";
                }
                return $"{AppResources.DigitalPassportDatesAt} {StartDate:d} ";
            }
        }

        /// <summary>
        /// Zero nights gives an empty string so nothing is shown; exactly one uses the singular
        /// format, and every other value uses the plural one.
        /// </summary>
        public string ExperienceNbNightsText
        {
            get
            {
                if (NbNights == 0)
                {
                    return string.Empty;
                }
                if (NbNights == 1)
                {
                    return string.Format(AppResources.DigitalPassportNbNight, NbNights);
                }
                return string.Format(AppResources.DigitalPassportNbNights, NbNights);
            }
        }
    }
}
