namespace ElsaNor.ViewModels
{
    /// <summary>
    /// The call to action an offer type card shows: none, the count in a search list, or a
    /// prompt to sign in or to become a PR member before the offers can be seen.
    /// </summary>
    public enum OfferCTAType
    {
        NoCTA,
        SearchList,
        ConnectionNeededCTA,
        PRNeededCTA
    }
}
