/*
 * Drives the account screens end to end and asserts on the text each screen showed. Each test
 * passes command lines (tap, type, pick, back, show) to Phone.Use and reads screens[k] as the
 * screen after the k-th line, so adding or removing a step shifts every later index. Then and
 * NewMember build these sequences. NewMember registers a new account under a unique e-mail, so its
 * nine steps come before any that follow. One test seeds a standard account through the server's
 * HTTP API, and another runs with its own data directory holding a picture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xunit;

namespace ElsaNor.Tests.Jobs
{
    /// <summary>The profile, signing in and out, the account and its details.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Appends the second steps after the first ones, so Then(["a"], "b", "c") gives ["a", "b",
        /// "c"]. It composes Phone.SignIn or NewMember with test-specific steps.
        /// </summary>
        private static string[] Then(string[] first, params string[] second) => first.Concat(second).ToArray();

        /// <summary>Creates a new account through the screens (it lands on the profile as a PR member).</summary>
        private static string[] NewMember(params string[] then) => Then(new[]
        {
            "tap Profile", "tap Create an account", "type First name Jane", "type Last name Tester",
            $"type Email jane-{Guid.NewGuid():N}@example.com", "type Password secret123", "pick Country France",
            "tap [ ]", "tap Create my account"
        }, then);

        /// <summary>
        /// After one typed line, screens[1] is the first screen reached from the start.
        /// </summary>
        [Fact]
        public void ProfileLandingOffersToLogInOrCreateAnAccount()
        {
            var screens = Phone.Use("tap Profile");

            Assert.Contains("== HomeConnectionPage", screens[1]);
            Assert.Contains("[Button] Create an account", screens[1]);
            Assert.Contains("[Button] Log in", screens[1]);
        }

        /// <summary>
        /// Phone.SignIn is read as five steps: the login form is at index 2 and the profile appears
        /// at index 5, after "Sign in".
        /// </summary>
        [Fact]
        public void SignInWithThePasswordOpensTheProfile()
        {
            var screens = Phone.Use(Phone.SignIn);

            Assert.Contains("== ConnectionPage", screens[2]);
            Assert.Contains("== ProfilePage", screens[5]);
            Assert.Contains("[Button] Log out", screens[5]);
        }

        /// <summary>
        /// The same five steps with a wrong password leave the fifth screen on the login page and
        /// show the error there.
        /// </summary>
        [Fact]
        public void SignInWithAWrongPasswordIsRefused()
        {
            var screens = Phone.Use("tap Profile", "tap Log in", "type Email demo@example.com", "type Password wrong999", "tap Sign in");

            Assert.Contains("== ConnectionPage", screens[5]);
            Assert.Contains("Invalid credentials.", screens[5]);
        }

        /// <summary>
        /// The new member's Country picker shows France after step 7, and the profile after step 9
        /// shows the member-only "My travel book".
        /// </summary>
        [Fact]
        public void CreateAccountSignsInAsProgrammeMember()
        {
            var screens = Phone.Use(NewMember());

            Assert.Contains("[Picker] Country: France", screens[7]);
            Assert.Contains("== ProfilePage", screens[9]);
            Assert.Contains("Jane Tester", screens[9]);
            Assert.Contains("My travel book", screens[9]);
        }

        /// <summary>
        /// The modal opens at step 3, the address is typed at step 4 and the confirmation appears
        /// after Send at step 5.
        /// </summary>
        [Fact]
        public void ForgottenPasswordSendsTheResetMail()
        {
            var screens = Phone.Use("tap Profile", "tap Log in", "tap Forgot your password", "type entry demo@example.com", "tap Send");

            Assert.Contains("== ForgotPasswordModal", screens[3]);
            Assert.Contains("An e-mail to reset the password has been sent to demo@example.com.", screens[5]);
        }

        /// <summary>
        /// Screen 6 follows Log out. Screen 7 shows that tapping Profile goes back to the
        /// logged-out landing page, not the profile.
        /// </summary>
        [Fact]
        public void SignOutGoesHomeAndForgetsTheUser()
        {
            var screens = Phone.Use(Then(Phone.SignIn, "tap Log out", "tap Profile"));

            Assert.Contains("== HomePage", screens[6]);
            Assert.Contains("== HomeConnectionPage", screens[7]);
        }

        /// <summary>
        /// Screen 5 is the signed-in dashboard, and screen 6 follows the "My information" tile.
        /// </summary>
        [Fact]
        public void ProfileDashboardShowsTheMemberAndOpensItsTiles()
        {
            var screens = Phone.Use(Then(Phone.SignIn, "tap My information"));

            Assert.Contains("Mr Alex Demo", screens[5]);
            Assert.Contains("My digital passport", screens[5]);
            Assert.Contains("== InformationsPage", screens[6]);
        }

        [Fact]
        public void ChangedProfilePhotoIsUploadedAndShown()
        {
            // Uses a fresh directory for each run, so the picture and app data do not mix with
            // other tests.
            string phone = Path.Combine(Path.GetTempPath(), "elsanor-phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(phone, "Pictures"));
            File.WriteAllBytes(Path.Combine(phone, "Pictures", "me.png"), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));

            // The overridden XDG_DATA_HOME points the app run at the directory holding
            // Pictures/me.png. Screen 9 shows the photo before any upload, and screen 10 shows it
            // after tapping PhotoUrl.
            var screens = Phone.Use(new Dictionary<string, string> { ["XDG_DATA_HOME"] = phone }, NewMember("tap PhotoUrl"));

            Assert.Contains("[Image] PhotoUrl: resource://", screens[9]);
            Assert.Contains($"[Image] PhotoUrl: {Launcher.Program.ServerUrl}/avatars/", screens[10]);
        }

        /// <summary>
        /// Screen 5 still shows the default French concierge. After the country is picked at step
        /// 6, the contacts at step 7 belong to the United States, and steps 8 and 9 open the phone
        /// number and the mail link.
        /// </summary>
        [Fact]
        public void ConciergeContactFollowsTheChosenCountry()
        {
            var screens = Phone.Use(Then(Phone.SignIn, "pick Your country United States", "tap Show the contacts", "tap +1 212", "tap concierge-us"));

            Assert.Contains("concierge-fr@example.com", screens[5]);
            Assert.Contains("Toll free", screens[7]);
            Assert.Contains("(opened: tel:+1 212 000 0200)", screens[8]);
            Assert.Contains("(opened: mailto:concierge-us@example.com)", screens[9]);
        }

        /// <summary>
        /// Creates the account straight through the server's /users endpoint rather than through
        /// the screens. The server is started first so the request has a target, and
        /// EnsureSuccessStatusCode stops the test if registration fails.
        /// </summary>
        [Fact]
        public void JoiningTheProgrammeUpgradesAStandardAccount()
        {
            string email = $"sam-{Guid.NewGuid():N}@example.com";
            Launcher.Program.StartServer();
            using (var client = new HttpClient())
            {
                var body = $"{{\"firstName\":\"Sam\",\"lastName\":\"Standard\",\"email\":\"{email}\",\"password\":\"secret123\",\"country\":\"FR\"}}";
                client.PostAsync(Launcher.Program.ServerUrl + "/users", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            }

            // Signs in with the seeded account. Screen 5 lacks "My travel book", so this account
            // is not yet a member. Join then reaches the information page, which shows STAY
            // PREFERENCES.
            var screens = Phone.Use("tap Profile", "tap Log in", $"type Email {email}", "type Password secret123", "tap Sign in",
                "tap Tell us more", "tap [ ]", "tap Join");

            Assert.DoesNotContain("My travel book", screens[5]);
            Assert.Contains("== BeSpokePage", screens[6]);
            Assert.Contains("== InformationsPage", screens[8]);
            Assert.Contains("STAY PREFERENCES", screens[8]);
        }

        /// <summary>
        /// Uses the signed-in demo account. Step 7 shows personal details and the address, and step
        /// 8 shows the family.
        /// </summary>
        [Fact]
        public void MyDetailsAndFamilyShowTheServersData()
        {
            var screens = Phone.Use(Then(Phone.SignIn, "tap My information", "tap PERSONAL DETAILS", "tap MY FAMILY"));

            Assert.Contains("== AboutMeAndMyFamilyPage", screens[7]);
            Assert.Contains("Client number : PR000001", screens[7]);
            Assert.Contains("1 rue des Essais", screens[7]);
            Assert.Contains("Mrs Sam Demo", screens[8]);
            Assert.Contains("Lou", screens[8]);
        }

        /// <summary>
        /// After the nine NewMember steps, the edit page is step 12. Save at step 15 returns to the
        /// details with the new title and name.
        /// </summary>
        [Fact]
        public void EditPersonalDetailsSavesThem()
        {
            var screens = Phone.Use(NewMember("tap My information", "tap PERSONAL DETAILS", "tap Edit my details",
                "pick CivilityPicker Mrs", "type First name Janet", "tap Save"));

            Assert.Contains("== AboutMeEditPage", screens[12]);
            Assert.Contains("== AboutMeAndMyFamilyPage", screens[15]);
            Assert.Contains("Mrs Janet Tester", screens[15]);
        }

        /// <summary>
        /// Step 11 shows the new member has no address yet. The three typed fields appear on screen
        /// 16, after Save.
        /// </summary>
        [Fact]
        public void EditAddressSavesIt()
        {
            var screens = Phone.Use(NewMember("tap My information", "tap PERSONAL DETAILS", "tap Add an address",
                "type Address 5 Test Street", "type Postcode 75002", "type City Lyon", "tap Save"));

            Assert.Contains("No address registered yet.", screens[11]);
            Assert.Contains("5 Test Street", screens[16]);
            Assert.Contains("Lyon, 75002", screens[16]);
        }

        /// <summary>
        /// The partner is saved at step 18 and the child at step 22. Delete at step 23 removes the
        /// partner and keeps the child.
        /// </summary>
        [Fact]
        public void FamilyTakesAPartnerAndAChildAndLetsOneGo()
        {
            var screens = Phone.Use(NewMember("tap My information", "tap PERSONAL DETAILS", "tap MY FAMILY",
                "tap ADD", "pick Title Mr", "type First name Paul", "type Last name Tester", "tap I agree", "tap Save",
                "tap ADD", "type First name Lea", "tap I agree", "tap Save", "tap Delete"));

            Assert.Contains("Mr Paul Tester", screens[18]);
            Assert.Contains("== AboutMeAndMyFamilyPage", screens[22]);
            Assert.Contains("Lea", screens[22]);
            Assert.DoesNotContain("Mr Paul Tester", screens[23]);
            Assert.Contains("Lea", screens[23]);
        }

        [Fact]
        public void ChildIsSavedWhenItsNameIsTypedAfterAgreeing()
        {
            var screens = Phone.Use(NewMember("tap My information", "tap PERSONAL DETAILS", "tap MY FAMILY",
                "tap ADD", "tap CHILDREN", "tap I agree", "type First name Lea", "tap Save"));

            Assert.Contains("== AboutMeAndMyFamilyPage", screens[17]);
            Assert.Contains("My child", screens[17]);
        }

        /// <summary>
        /// Step 11 shows no checked box. The confirmation appears after Save at step 14. Reopening
        /// the page and typing "show" at step 17 checks that the choices persisted.
        /// </summary>
        [Fact]
        public void StayPreferencesAreSaved()
        {
            var screens = Phone.Use(NewMember("tap My information", "tap STAY PREFERENCES", "tap All", "tap I agree", "tap Save",
                "back", "tap STAY PREFERENCES", "show"));

            Assert.DoesNotContain("[x]", screens[11]);
            Assert.Contains("Your changes have been saved.", screens[14]);
            Assert.Contains("[CheckBox] [x]", screens[17]);
        }

        /// <summary>
        /// Three boxes are ticked at steps 12–14 and saved at step 16. The page is reopened and
        /// shown again at step 19.
        /// </summary>
        [Fact]
        public void DesiresAreSaved()
        {
            var screens = Phone.Use(NewMember("tap My information", "tap MY WISHES", "tap [ ]", "tap [ ]", "tap [ ]",
                "tap I agree", "tap Save", "back", "tap MY WISHES", "show"));

            Assert.DoesNotContain("[x]", screens[11]);
            Assert.Contains("Your changes have been saved.", screens[16]);
            Assert.Contains("[CheckBox] [x]", screens[19]);
        }

        /// <summary>
        /// The subscriptions page opens unchecked at step 11 and is saved at step 13. Screen 16
        /// shows the switch still on after reopening.
        /// </summary>
        [Fact]
        public void SubscriptionsOpenAndAreSaved()
        {
            var screens = Phone.Use(NewMember("tap My information", "tap SUBSCRIPTIONS", "tap [ ]", "tap Save",
                "back", "tap SUBSCRIPTIONS", "show"));

            Assert.Contains("== SubscriptionPage", screens[11]);
            Assert.DoesNotContain("[x]", screens[11]);
            Assert.Contains("Your subscriptions have been updated.", screens[13]);
            Assert.Contains("[Switch] [x]", screens[16]);
        }

        [Fact]
        public void ChangedPasswordSignsIn()
        {
            // The sign-up steps are written out rather than taken from NewMember, because the same
            // e-mail is needed again to sign in. Save at step 14 changes the password. After
            // logging out, the new password reaches the profile at step 22.
            string email = $"jane-{Guid.NewGuid():N}@example.com";
            var screens = Phone.Use("tap Profile", "tap Create an account", "type First name Jane", "type Last name Tester",
                $"type Email {email}", "type Password secret123", "pick Country France", "tap [ ]", "tap Create my account",
                "tap My information", "tap Change your password", "type Current password secret123", "type New password Newpass123",
                "tap Save", "back", "back", "tap Log out", "tap Profile", "tap Log in", $"type Email {email}",
                "type Password Newpass123", "tap Sign in");

            Assert.Contains("Your password has been changed.", screens[14]);
            Assert.Contains("== ProfilePage", screens[22]);
        }
    }
}
