/*
 * Bundles an establishment, its offer instances, a currency converter and the currency list into
 * one object so they can be handed on together. The constructor stores each argument as given,
 * with the lists argument becoming Offers, and every property can still be set afterwards.
 */
using System.Collections.Generic;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;

namespace ElsaNor.ViewModels.Account
{
    public class EstablishmentOffersParams
    {
        public DigitalPassportEstablishment Establishment { get; set; }

        public List<OfferInstance> Offers { get; set; }

        public ICurrencyConverter CurrencyConverter { get; set; }

        public IEnumerable<CurrencyModel> Currencies { get; set; }

        public EstablishmentOffersParams(DigitalPassportEstablishment establishment, List<OfferInstance> lists, ICurrencyConverter currencyConverter, IEnumerable<CurrencyModel> currencies)
        {
            Establishment = establishment;
            Offers = lists;
            CurrencyConverter = currencyConverter;
            Currencies = currencies;
        }
    }
}
