/*
 * Helpers that check a User's roles and build display strings for name, address, city and country.
 * Each returns false or an empty string for a null user, except the country helper, which falls
 * back to countryLabel.
 */
using ElsaNor.Enum;
using ElsaNor.Models.Account;
using System;
using System.Linq;

namespace ElsaNor
{
    public static class UserExtensions
    {
        public static bool IsUserPR(this User user)
        {
            return user != null && user.Roles.Contains(UserRole.ROLE_PR);
        }

        public static bool IsUserAmis(this User user)
        {
            return user != null && user.Roles.Contains(UserRole.ROLE_AMI);
        }

        public static bool IsUserStandard(this User user)
        {
            // Standard means ROLE_USER is the only role, so a user holding ROLE_USER and ROLE_PR
            // is not standard.
            return user != null && user.Roles.Length == 1 && user.Roles.Contains(UserRole.ROLE_USER);
        }

        public static string GetNormalizedFullname(this User me, string civility)
        {
            return me!= null? (civility + " " + me.Firstname + " " + me.Lastname).Trim():string.Empty;
        }

        public static string GetNormalizedAddress(this User me)
        {
            return me != null ? (me.Address1 + " " + me.Address2).Trim():string.Empty;
        }

        public static string GetNormalizedCity(this User me)
        {
            if (me == null) return string.Empty;
            // City "Lyon" with zip "69001" gives "Lyon, 69001". With no city the zip is returned
            // as is, even if it is null.
            return !string.IsNullOrEmpty(me.City) ? string.IsNullOrEmpty(me.ZipCode) ? me.City : me.City + ", " + me.ZipCode : me.ZipCode;
        }

        public static string GetNormalizedCountry(this User me, string countryLabel)
        {
            return !string.IsNullOrEmpty(me?.State) ? me.State + ", " + countryLabel?.ToUpper() : countryLabel;
        }
    }
}
