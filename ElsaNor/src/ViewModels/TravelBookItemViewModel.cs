/*
 * Holds the identifiers, hotel name and dates of one hotel stay tied to a travel book, with StayId
 * as the only property that can be reassigned after construction.
 */
using System;

namespace ElsaNor.ViewModels
{
    public class TravelBookItemViewModel
    {
        public int travelBookId { get; }
        public long HotelId { get;  }
        public string HotelName { get; }
        public long StayId { get; set; }

        public DateTime StayStartDate { get; }
        public DateTime StayEndDate { get; }
        /// <summary>
        /// travelBookId comes last in the parameter list, unlike its place among the properties, so
        /// positional callers must follow this order.
        /// </summary>
        public TravelBookItemViewModel(long hotelId, string hotelName, long stayId, DateTime stayStartDate, DateTime stayEndDate, int travelBookId)
        {
            HotelId = hotelId;
            HotelName = hotelName;
            StayId = stayId;
            StayStartDate = stayStartDate;
            StayEndDate = stayEndDate;
            this.travelBookId = travelBookId;
        }
    }
}
