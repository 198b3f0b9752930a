/*
 * Plain holder pairing a language code with its display name; neither value is checked.
 */
namespace ElsaNor.Models.Account
{
    public class UserLanguage
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
