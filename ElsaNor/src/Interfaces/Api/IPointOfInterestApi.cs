/*
 * Loads every point of interest, unpaginated, whose latitude and longitude fall inside the
 * inclusive box given by the four bounds.
 */
using Refit;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Api
{
    public interface IPointOfInterestApi
    {
        [Get("/p_o_is?_locale={culture}&pagination=false&latitude[gte]={latitudeMin}&&latitude[lte]={latitudeMax}&longitude[gte]={longitudeMin}&longitude[lte]={longitudeMax}")]
        Task<HttpResponseMessage> GetPointsOfInterest(string culture, double latitudeMin, double latitudeMax, double longitudeMin, double longitudeMax);
    }
}
