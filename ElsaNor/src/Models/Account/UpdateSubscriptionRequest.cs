using System;
using Newtonsoft.Json;

namespace ElsaNor.Models.Account {
  /// <summary>
  /// JSON keys are the same as in Subscription, but the opt-out properties are named OutPR and
  /// OutAMI here. Copying between the two classes must map those by hand.
  /// </summary>
  public class UpdateSubscriptionRequest {
    // The unique ID of a cardholder in EasiWare
    [JsonProperty("easiwareId")]
    public string EasiwareId { get; set; }

    // Opt-In to the newsletter
    [JsonProperty("optinNewsletter")]
    public bool Newsletter { get; set; }

    // Opt-In to PR Program
    [JsonProperty("optinNewsletterPR")]
    public bool NewsletterPR { get; set; }

    // Opt-In to AMI Program
    [JsonProperty("optinNewsletterAmi")]
    public bool NewsletterAmi { get; set; }

    // Opt-In to Newsletter Offer
    [JsonProperty("optinGift")]
    public bool Gift { get; set; }

    // Opt-In for Instant SMS Offers
    [JsonProperty("optinInstants")]
    public bool Instants { get; set; }

    // Opt-In to Partners" Offers
    [JsonProperty("optinPartner")]
    public bool Partner { get; set; }

    // Opt-Out from the PR Program
    [JsonProperty("optOutPR")]
    public bool OutPR { get; set; }

    // Opt-Out from the Ami Program
    [JsonProperty("optOutAMI")]
    public bool OutAMI { get; set; }

    // Member Start Date for AMI
    [JsonProperty("memberSinceAMI")]
    public DateTime MemberSinceAMI { get; set; }

    /// <summary>
    /// Member Start Date for PR
    /// </summary>
    [JsonProperty("memberSincePR")]
    public DateTime MemberSincePR { get; set; }

    // Member ID: Only used if client is an AMI member
    [JsonProperty("amiId")]
    public string AmiId { get; set; }

    // Sponsor Member ID: Only used if client is an AMI member
    [JsonProperty("sponsorMemberAmi")]
    public string SponsorMemberAmi { get; set; }

    // Membership End Date: Only used if client is an AMI member
    [JsonProperty("endDateAmi")]
    public DateTime EndDateAmi { get; set; }
  }
}
