/*
 * Builds one stay's travel book by merging a list entry, which supplies the dates, passport link
 * and id, with a detailed item whose cards are sorted into typed sections. Each card is matched
 * against ManagementRules by type and media type. The first matching rule names the section class,
 * which is built by reflection from its card constructor, and the TravelBook property that
 * receives it. A list property gets the object appended, and any other property has it assigned.
 * Cards that match no rule are dropped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElsaNor.Models.Establishment;
using ElsaNor.Utils;
using System.Linq;

namespace ElsaNor.Models.Account {
  public class TravelBook {
    /// <summary>
    /// Order matters because Find takes the first rule whose Match succeeds. Each propName must
    /// name a TravelBook property and each cardType needs a public constructor taking a
    /// TravelBookCardItem, or the constructor throws at runtime. For example, a gitm_media card
    /// with media cinema fails the Books rule and lands in Movies.
    /// </summary>
    public static List<TravelBookManagementRule> ManagementRules = new List<TravelBookManagementRule> {
      new TravelBookManagementRule {
        // An empty type or typeMedia is ignored by Match; a rule with both empty never matches.
        cardType = typeof(TravelBookDestination),
        propName = "Destination",
        type = string.Empty,
        typeMedia = "Destination"
      },
      new TravelBookManagementRule {
        cardType = typeof(TravelBookAmbassador),
        propName = "Ambassador",
        type = string.Empty,
        typeMedia = "Ambassadeur"
      },
      new TravelBookManagementRule {
        cardType = typeof(TravelBookAddress),
        propName = "Addresses",
        type = "confidential_address",
        typeMedia = string.Empty
      },
      new TravelBookManagementRule {
        cardType = typeof(TravelBookActivity),
        propName = "Activities",
        type = "activities",
        typeMedia = string.Empty
      },
      new TravelBookManagementRule {
        cardType = typeof(TravelBookBook),
        propName = "Books",
        type = "gitm_media",
        typeMedia = "littrature"
      },
      new TravelBookManagementRule {
        cardType = typeof(TravelBookMovie),
        propName = "Movies",
        type = "gitm_media",
        typeMedia = "cinema"
      },
      new TravelBookManagementRule {
        cardType = typeof(TravelBookPlaylist),
        propName = "Playlists",
        type = "gitm_music",
        typeMedia = string.Empty
      },
      new TravelBookManagementRule {
        cardType = typeof(TravelBookExperience),
        propName = "Experiences",
        type = "local_experience",
        typeMedia = string.Empty
      }
    };

    public EtablissementModel Etablissement { get; set; }
    public long StayId { get; set; }

    public DateTime StayStartDate { get; set; }
    public DateTime StayEndDate { get; set; }

    public string DigitalPassportUrl { get; set; }
    public int Id { get; set; }
    public string OwnerImage { get; set; }

    public TravelBookAmbassador Ambassador { get; set; }
    public TravelBookDestination Destination { get; set; }
    public List<TravelBookBook> Books { get; set; }
    public List<TravelBookMovie> Movies { get; set; }
    public List<TravelBookPlaylist> Playlists { get; set; }
    public List<TravelBookExperience> Experiences { get; set; }
    public List<TravelBookActivity> Activities { get; set; }
    public List<TravelBookAddress> Addresses { get; set; }

    /// <summary>
    /// Either argument may be null. When both are given, the item's Id must equal the entry's
    /// TravelBookItemId, or the constructor throws before setting anything.
    /// </summary>
    public TravelBook(TravelBookListItem travelBookListItem, TravelBookItem travelBookItem) {
      if (travelBookListItem != null && travelBookItem != null && travelBookItem.Id != travelBookListItem.TravelBookItemId)
        throw new Exception("TravelBook API Mapping :: ListItem and Item doesn't match");

      if (travelBookListItem != null) {
        StayStartDate = travelBookListItem.StayStartDate;
        StayEndDate = travelBookListItem.StayEndDate;
        DigitalPassportUrl = travelBookListItem.DigitalPassportUrl;
        // Because of that check, Id here and StayId below hold the same number when both inputs
        // are present.
        Id = travelBookListItem.TravelBookItemId;
      }

      if (travelBookItem != null) {
        Etablissement = travelBookItem.Etablissement;

        StayId = travelBookItem.Id;

        // A null Cards list throws here. Cards are handled in order, so list sections keep the
        // card order, and a later Ambassador or Destination card overwrites an earlier one.
        travelBookItem.Cards.ForEach(card => {
          var rule = ManagementRules.Find(candidate => candidate.Match(card.Type, card.TypeMedia));

          if (rule != null) {
            // Any exception thrown by the section constructor, such as a book card without
            // children, comes back wrapped in a TargetInvocationException.
            var r = Activator.CreateInstance(rule.cardType, new object[] { card });

            var prop = GetType().GetProperty(rule.propName);

            // When the property's type equals List<cardType>, as with List<TravelBookBook> for
            // Books, the object is appended; Ambassador and Destination are assigned directly.
            var propList = typeof(List<>).MakeGenericType(rule.cardType);

            if (prop.PropertyType == propList) {
              // A list is created only on its first matching card, so a section with no cards
              // stays null rather than empty.
              if (prop.GetValue(this) == null)
                prop.SetValue(this, Activator.CreateInstance(propList));
              ((System.Collections.IList)prop.GetValue(this)).Add(r);
            } else
              prop.SetValue(this, r);
          }
        });
      }

      // OwnerImage stays null when there are no address cards, which includes the case where only
      // a list entry is given.
      if (Addresses != null && Addresses.Count > 0)
        OwnerImage = Addresses.First().Image;
    }

    /// <summary>
    /// Only the dates, passport link and Id are set; StayId, Etablissement and all sections keep
    /// their defaults.
    /// </summary>
    public TravelBook(TravelBookListItem listItem) : this(listItem, null) { }

  }

  public class TravelBookAmbassador {
    public string Name { get; set; }
    public string[] Image { get; set; }
    public string Description { get; set; }

    public TravelBookAmbassador(TravelBookCardItem card) {
      Name = card.Title.DecodeUnicode();
      Description = card.Description.DecodeUnicode();
      Image = card.Picture;
    }
  }

  public class TravelBookDestination {
    public string Name { get; set; }
    public string[] Image { get; set; }
    public string Description { get; set; }

    public TravelBookDestination(TravelBookCardItem card) {
      Name = card.Title.DecodeUnicode();
      Description = card.Description.DecodeUnicode();

      // gitm_contenu cards keep their picture links as given. Any other type, such as a card
      // matched only by the media type Destination, has each link rewritten by ToHttpsUrl.
      if (card.Type == "gitm_contenu")
        Image = card.Picture;
      else
        Image = card.Picture.ToList().Select(p => p.ToHttpsUrl()).ToArray();
    }
  }

  public class TravelBookBook {
    public string Name { get; set; }
    public string[] Image { get; set; }
    public string Description { get; set; }
    public List<TravelBookOther> Others { get; set; }
    public string SubTitle { get; set; }

    /// <summary>
    /// Needs one child with media other_suggestions and another child with any other media type. If
    /// Children is null or either child is missing, the constructor throws.
    /// </summary>
    public TravelBookBook(TravelBookCardItem card) {
      Image = card.Picture;

      var otherSuggestions = card.Children.Find(child => child.TypeMedia == "other_suggestions");
      var other = card.Children.Find(child => child.TypeMedia != "other_suggestions");

      Description = other.Description.DecodeUnicode();
      SubTitle = other.SubTitle.DecodeUnicode();
      Name = other.Title.DecodeUnicode();

      Others = new List<TravelBookOther>();

      // Suggestions are split at <br>, skipping empty pieces, and each one is split at commas. For
      // example, "A, B<br>C" yields the pairs (A, B) and (C, empty), and any text after a second
      // comma is dropped.
      otherSuggestions.Description.Split(new string[] { "<br>" }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(suggestion => {
        var s = suggestion.Split(',');
        Others.Add(new TravelBookOther { Title = s[0].Trim().DecodeUnicode(), OtherText = s.Length >= 2 ? s[1].Trim().DecodeUnicode() : string.Empty });
      });
    }
  }

  public class TravelBookMovie {
    public string Name { get; set; }
    public string[] Image { get; set; }
    public string Description { get; set; }
    public string SubTitle { get; set; }
    public List<TravelBookOther> Others { get; set; }

    /// <summary>
    /// Parses the same way as TravelBookBook.
    /// </summary>
    public TravelBookMovie(TravelBookCardItem card) {
      Image = card.Picture;

      var otherSuggestions = card.Children.Find(child => child.TypeMedia == "other_suggestions");
      var other = card.Children.Find(child => child.TypeMedia != "other_suggestions");

      Description = other.Description.DecodeUnicode();
      SubTitle = other.SubTitle.DecodeUnicode();
      Name = other.Title.DecodeUnicode();

      Others = new List<TravelBookOther>();

      otherSuggestions.Description.Split(new string[] { "<br>" }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(suggestion => {
        var s = suggestion.Split(',');
        Others.Add(new TravelBookOther { Title = s[0].Trim().DecodeUnicode(), OtherText = s.Length >= 2 ? s[1].Trim().DecodeUnicode() : string.Empty });
      });
    }
  }

  public class TravelBookOther {
    public string Title { get; set; }
    public string OtherText { get; set; }
  }

  public class TravelBookExperience {
    public string Name { get; set; }
    public string[] Image { get; set; }
    public string Description { get; set; }

    public TravelBookExperience(TravelBookCardItem card) {
      Name = card.Title.DecodeUnicode();
      Description = card.Description.DecodeUnicode();
      Image = card.Picture.ToList().Select(p => p.ToHttpsUrl()).ToArray();
    }
  }

  public class TravelBookActivity {
    public string Name { get; set; }
    public string[] Image { get; set; }
    public string Description { get; set; }
    public double Longitude { get; set; }
    public double Latitude { get; set; }

    public TravelBookActivity(TravelBookCardItem card) {
      Name = card.Title.DecodeUnicode();
      Image = card.Picture.ToList().Select(p => p.ToHttpsUrl()).ToArray();
      Description = card.Description.DecodeUnicode();
      // The coordinates are read through .Value, so an activity card that lacks them throws.
      Longitude = card.Longitude.Value;
      Latitude = card.Lattitude.Value;
    }
  }

  public class TravelBookAddress {
    public string Name { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string Address3 { get; set; }
    public string Image { get; set; }

    public TravelBookAddress(TravelBookCardItem card) {
      Name = card.Title.DecodeUnicode();
      Address1 = card.Location.DecodeUnicode();
      Address2 = card.Address.DecodeUnicode();
      // The icon link is rewritten by ToHttpsUrl, and TravelBook copies the first address's link
      // into OwnerImage.
      Image = card.Icon.ToHttpsUrl();
    }
  }

  public class TravelBookPlaylist {
    public string Name { get; set; }
    public string[] Image { get; set; }
    public string SpotifyUri { get; set; }
    public string DeezerUri { get; set; }
    public string YoutubeUri { get; set; }
    public List<TravelBookOther> Items { get; set; }


    public TravelBookPlaylist(TravelBookCardItem card) {
      Name = card.Title.DecodeUnicode();
      Image = card.Picture;

      // Each service takes the first piece that contains its name, cut at any </p>. For example,
      // "a youtube-list</p>, b" splits into "a", "youtube-list</p>", "" and "b", which gives
      // YoutubeUri "youtube-list". Services not found stay null, and a null PlayListDetails
      // throws.
      var playlistUri = card.PlayListDetails.Split(new char[] { ' ', ',' }).ToList();

      if (playlistUri.Exists(uri => uri.Contains("youtube")))
        YoutubeUri = playlistUri.Find(uri => uri.Contains("youtube")).Split(new string[] { "</p>" }, StringSplitOptions.RemoveEmptyEntries).First();

      if (playlistUri.Exists(uri => uri.Contains("deezer")))
        DeezerUri = playlistUri.Find(uri => uri.Contains("deezer")).Split(new string[] { "</p>" }, StringSplitOptions.RemoveEmptyEntries).First();

      if (playlistUri.Exists(uri => uri.Contains("spotify")))
        SpotifyUri = playlistUri.Find(uri => uri.Contains("spotify")).Split(new string[] { "</p>" }, StringSplitOptions.RemoveEmptyEntries).First();

      Items = new List<TravelBookOther>();

      // Unlike books and movies, a null Children list is allowed here and leaves Items empty.
      if (card.Children != null) {
        card.Children.ForEach(child => Items.Add(new TravelBookOther { Title = child.Title.DecodeUnicode(), OtherText = child.Description.DecodeUnicode() }));
      }
    }
  }

  public class TravelBookManagementRule {
    public string propName { get; set; }
    public Type cardType { get; set; }
    public string type { get; set; }
    public string typeMedia { get; set; }

    /// <summary>
    /// Compares only the fields the rule sets. When both are set, both must be equal; when one is
    /// set, only that one is compared. For example, Activities matches any card of type activities
    /// whatever its media type.
    /// </summary>
    internal bool Match(string type, string typeMedia) {
      if (this.type != string.Empty && this.typeMedia != string.Empty)
        return this.type == type && this.typeMedia == typeMedia;

      if (this.type != string.Empty)
        return this.type == type;

      if (this.typeMedia != string.Empty)
        return this.typeMedia == typeMedia;

      return false;
    }
  }
}
