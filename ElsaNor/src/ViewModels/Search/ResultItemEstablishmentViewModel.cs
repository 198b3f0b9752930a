/*
 * An establishment search result that adds an id, a type and a subtitle to the base title.
 */
using System;

namespace ElsaNor.ViewModels.Search
{
    public class ResultItemEstablishmentViewModel : ResultItemBaseViewModel
    {
        public long Id { get; set; }

        public string Type { get; set; }

        public string SubTitle { get; set; }
    }
}
