/*
 * Turns a deep-link string into an action object that names the view model to open and the page
 * parameters to pass to it. Create takes either an "app:KEY:..." link, whose key picks a
 * registered action type, or any other string, which becomes a web view of that string. Unknown
 * keys give null. construct appends the caller's title and connected flag as extra trailing
 * parameters when the chosen type carries the matching marker attribute, then calls its (string[],
 * IConfigurationService) constructor by reflection. Each action constructor reads its parameters
 * by position.
 */
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ElsaNor.Utils
{
    /// <summary>
    /// Marker read by construct: for a type that carries it, the caller's title is appended as an
    /// extra last parameter.
    /// </summary>
    class ContainsTitleAttribute : Attribute { }

    /// <summary>
    /// Marker read by construct: for a type that carries it, the connected flag is appended as
    /// "True" or "False" text, after any title.
    /// </summary>
    class ContainsConnectedAttribute : Attribute { }

    /// <summary>
    /// Utilities method to convert a URL to an action.
    /// </summary>
    public static class DeepUrlToAction
    {
        /// <summary>
        /// Supported application URLS.
        /// </summary>
        private static Dictionary<string, Type> SUPPORTED_URLS = new Dictionary<string, Type>
        {
            { "thematic", typeof(ThematicDeepUrlAction) },
            { "destination", typeof(DestinationDeepUrlAction) },
            { "inspiration", typeof(InspirationDeepUrlAction) },
            { "offer", typeof(OfferDeepUrlAction) },
            { "register", typeof(RegisterDeepUrlAction) },
            { "webview", typeof(WebviewDeepUrlAction) },
            { "gift", typeof(GiftDeepUrlAction) },
            { "rdb", typeof(RdBDeepUrlAction) }
        };

        /// <summary>
        /// Create a Deep URL action.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="title">Optional, the title as indicated in the deeplink cta name</param>
        /// <param name="isConnected">Optional, whether the user is connected</param>
        /// <param name="configurationService">optional, the configuration service, required only for some deeplinks</param>
        /// <returns>The Deep URL action if specified, null otherwise.</returns>
        public static ADeepUrlAction Create(string url, string title = "", bool isConnected = false, IConfigurationService configurationService = null)
        {
            // Nothing is swallowed here. A null url fails at StartsWith, and an error thrown
            // inside an action constructor comes out wrapped in a TargetInvocationException from
            // the reflective call.
            try
            {
                /*
                * We transform a deeplink to an action only if is has th following pattern :
                *   app:SUPPORTED_ACTION:ACTION_PARAMETER_1:ACTION_PARAMETER_1
                */
                if (url.StartsWith("app:"))
                {
                    var splU = url.Split(':');
                    // A webview target is a full URL, so its own colons are kept.
                    if (splU.Length > 2 && splU[1] == "webview")
                        splU = new string[] { splU[0], splU[1], string.Join(":", splU.Skip(2)) };

                    // The key lookup is ordinal and case-sensitive. So "app:Thematic", or a bare
                    // "app:" (key ""), returns null instead of falling back to a web view.
                    if (splU.Length >= 2 && SUPPORTED_URLS.ContainsKey(splU[1]))
                    {
                        // The action has the same name as the URL prefix
                        return construct(splU[1], splU.Skip(2).ToArray(), title, isConnected, configurationService);
                    }
                    else
                        return null;
                }
                /*
                 * If not URI is a simple web URL
                 */
                else
                {
                    // Any string without the lowercase "app:" prefix opens as a web page, an empty
                    // string included. The title is then appended, so the webview constructor sees
                    // [url, title].
                    return construct("webview", new string[] { url }, title, isConnected, configurationService);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Precondition: key must be in SUPPORTED_URLS, since the indexer throws
        /// KeyNotFoundException otherwise; Create checks this. The title goes in before the flag,
        /// so a type with both markers would get [..., title, flag].
        /// </summary>
        private static ADeepUrlAction construct(string key, string[] urlParameters, string title, bool isConnected, IConfigurationService configurationService)
        {
            // GetCustomAttribute returns null when the type lacks the marker. The title marker
            // sits on the destination and webview actions, and the connected marker sits on the
            // register action.
            var containsTitleAttributes = Attribute.GetCustomAttribute(SUPPORTED_URLS[key], typeof(ContainsTitleAttribute)) as ContainsTitleAttribute;
            var containsConnectedAttributes = Attribute.GetCustomAttribute(SUPPORTED_URLS[key], typeof(ContainsConnectedAttribute)) as ContainsConnectedAttribute;

            if (containsTitleAttributes != null)
            {
                // For "app:destination:TAB:5", this turns ["TAB", "5"] into ["TAB", "5", title].
                urlParameters = urlParameters.Concat(new string[] { title }).ToArray();
            }

            if (containsConnectedAttributes != null)
            {
                urlParameters = urlParameters.Concat(new string[] { isConnected.ToString() }).ToArray();
            }

            // Every registered type needs a public constructor with exactly these two parameter
            // types; otherwise GetConstructor returns null.
            var constructor = SUPPORTED_URLS[key].GetConstructor(new Type[] { typeof(string[]), typeof(IConfigurationService) });
            object instance = constructor.Invoke(new object[] { urlParameters, configurationService });
            return (instance as ADeepUrlAction);
        }
    }

    /// <summary>
    /// Result of a deep link: the page parameters and the view model types to navigate to. Both
    /// stay null unless a subclass constructor assigns them, and Create still returns the object in
    /// that case.
    /// </summary>
    public abstract class ADeepUrlAction
    {
        public ElsaNor.ViewParameters.IPageParams parameter;

        public Type[] actionType;

        /// <summary>
        /// Splits on ';' and keeps, in order, each piece that parses as a long, dropping the rest.
        /// "12;x;34" gives [12, 34], and "" gives an empty list.
        /// </summary>
        internal static List<long> splitIds(string ids)
        {
            var idsStr = ids.Split(';');

            var idsLongList = new List<long>();
            idsStr.ToList().ForEach(id =>
            {
                try
                {
                    // Int64.Parse throws for non-numeric text or for values outside the long
                    // range, and the catch skips that piece.
                    idsLongList.Add(Int64.Parse(id));
                }
                catch (Exception)
                {
                }
            });

            return idsLongList;
        }

        /// <summary>
        /// Looks up the SearchTab member whose name matches the text after the Captitalize
        /// extension. Enum.Parse throws ArgumentException when no member matches, and that
        /// exception propagates out of Create.
        /// </summary>
        internal static ElsaNor.Enum.SearchTab getSearchTab(string type)
        {
            return (ElsaNor.Enum.SearchTab)System.Enum.Parse(typeof(ElsaNor.Enum.SearchTab), type.Captitalize());
        }
    }

    /// <summary>
    /// Ignores the link's parameters, since the target page comes entirely from configuration.
    /// Without a service, both fields stay null.
    /// </summary>
    public class RdBDeepUrlAction : ADeepUrlAction
    {
        public RdBDeepUrlAction(string[] url, IConfigurationService configurationService)
        {

            if (configurationService != null)
            {
                // The configuration key uses the language's api_value, while the base URL below
                // uses its value.
                var currentLanguageDefinition = configurationService.CurrentLanguageDefinition.api_value;
                // Falls back to the en_US key, then to an empty string. With an empty string, the
                // page URL is just the base URL plus "/".
                var url2Load = configurationService.GetValue<string>($"HappinessRoads-{currentLanguageDefinition}", null) ?? configurationService.GetValue<string>("HappinessRoads-en_US", string.Empty);

                url2Load = configurationService.GetBaseUrl(configurationService.CurrentLanguageDefinition.value) + "/" + url2Load.TrimStart('/');

                this.actionType = new Type[] { typeof(ElsaNor.ViewModels.WebViewViewModel) };

                this.parameter = new ElsaNor.ViewParameters.WebViewPageParams()
                {
                    Url = url2Load,
                    PageTitle = AppResources.RDBEtablissementPageTitleBloc,
                    SelectedTabbedBar = Enum.TabbedBarItems.Gifts,
                    UserAgent = new ViewModels.WebViewUserAgent(Constants.WebviewUserAgent, Enum.UserAgentReplacementMode.Concat)
                };
            }
        }
    }

    /// <summary>
    /// Expects [tab, ids]. The ';'-separated ids fill the first id list of the search parameters,
    /// and the second list stays empty. Extra parameters are ignored, and fewer than two leave both
    /// fields null.
    /// </summary>
    public class ThematicDeepUrlAction : ADeepUrlAction
    {
        public ThematicDeepUrlAction(string[] url, IConfigurationService configurationService)
        {
            if (url.Length >= 2)
            {
                this.parameter = new ElsaNor.ViewParameters.InspireMeSearchParams(Enum.SearchType.Experiences, getSearchTab(url[0]), splitIds(url[1]), new List<long>());
                this.actionType = new Type[] { typeof(ElsaNor.ViewModels.SearchResultViewModel) };
            }
        }
    }

    /// <summary>
    /// Same shape as the thematic action, except that the ids fill the second id list and the first
    /// list stays empty.
    /// </summary>
    public class InspirationDeepUrlAction : ADeepUrlAction
    {
        public InspirationDeepUrlAction(string[] url, IConfigurationService configurationService)
        {
            if (url.Length >= 2)
            {
                this.parameter = new ElsaNor.ViewParameters.InspireMeSearchParams(Enum.SearchType.Experiences, getSearchTab(url[0]), new List<long>(), splitIds(url[1]));
                this.actionType = new Type[] { typeof(ElsaNor.ViewModels.SearchResultViewModel) };
            }
        }
    }

    /// <summary>
    /// Expects [tab, ids, title], with the title appended by construct. If the link itself has a
    /// third segment, that segment lands at url[2] and the appended title is ignored:
    /// "app:destination:T:1:x" gives the title "x".
    /// </summary>
    [ContainsTitle]
    public class DestinationDeepUrlAction : ADeepUrlAction
    {
        public DestinationDeepUrlAction(string[] url, IConfigurationService configurationService)
        {
            if (url.Length >= 3)
            {
                var title = url[2];
                this.parameter = new ElsaNor.ViewParameters.DestinationsSearchParams(Enum.SearchType.Destinations, getSearchTab(url[0]), title, splitIds(url[1]).ToArray());
                this.actionType = new Type[] { typeof(ElsaNor.ViewModels.SearchResultViewModel) };
            }
        }
    }

    /// <summary>
    /// Always opens the offers view with no parameters, whatever the link holds.
    /// </summary>
    public class OfferDeepUrlAction : ADeepUrlAction
    {
        public OfferDeepUrlAction(string[] url, IConfigurationService configurationService)
        {
            this.parameter = null;
            this.actionType = new Type[] { typeof(ElsaNor.ViewModels.OffersViewModel) };
        }
    }

    /// <summary>
    /// url[0] is the appended flag only for a bare "app:register". With "app:register:x", the array
    /// is ["x", "False"] and bool.Parse("x") throws FormatException.
    /// </summary>
    [ContainsConnected]
    public class RegisterDeepUrlAction : ADeepUrlAction
    {
        public RegisterDeepUrlAction(string[] url, IConfigurationService configurationService)
        {
            if (url.Length >= 1)
            {
                // A connected user goes to the profile; otherwise the connection page opens on its
                // Create tab.
                if (bool.Parse(url[0]))
                {
                    this.actionType = new Type[] { typeof(ElsaNor.ViewModels.ProfileViewModel) };
                    this.parameter = null;
                }
                else
                {
                    this.parameter = new ElsaNor.ViewParameters.ConnectionParams(Enum.ConnectionTab.Create, null, false);
                    this.actionType = new Type[] { typeof(ElsaNor.ViewModels.ConnectionViewModel) };
                }
            }
        }
    }

    /// <summary>
    /// Expects [target URL, title]. Create keeps a colon-containing target in one segment, so a
    /// link with a target gives exactly two items. A bare "app:webview" yields only [title], which
    /// leaves both fields null.
    /// </summary>
    [ContainsTitle]
    public class WebviewDeepUrlAction : ADeepUrlAction
    {
        public WebviewDeepUrlAction(string[] url, IConfigurationService configurationService)
        {
            if (url.Length >= 2)
            {
                var title = url[1];
                this.parameter = new ElsaNor.ViewParameters.WebViewPageParams() { Url = url[0], PageTitle = title, UserAgent = new ViewModels.WebViewUserAgent(Constants.WebviewUserAgent, Enum.UserAgentReplacementMode.Concat) };
                this.actionType = new Type[] { typeof(ElsaNor.ViewModels.WebViewViewModel) };
            }
        }
    }


    /// <summary>
    /// Built like the RdB action, but from gift keys. Here the key uses the language's value, the
    /// same field the base URL uses, and the fallback key is "GiftUrl-en-US".
    /// </summary>
    public class GiftDeepUrlAction : ADeepUrlAction
    {
        public GiftDeepUrlAction(string[] url, IConfigurationService configurationService)
        {
            if (configurationService != null)
            {
                var currentLanguageDefinition = configurationService.CurrentLanguageDefinition.value;
                var url2Load = configurationService.GetValue<string>($"GiftUrl-{currentLanguageDefinition}", null) ?? configurationService.GetValue<string>($"GiftUrl-en-US", string.Empty);
                var baseUrl = configurationService.GetBaseUrl(configurationService.CurrentLanguageDefinition.value);

                this.actionType = new Type[] { typeof(ElsaNor.ViewModels.WebViewViewModel) };
                // TrimStart keeps a single slash between the base URL and the configured path, and
                // the page opens with the gifts tab selected.
                this.parameter = new ElsaNor.ViewParameters.WebViewPageParams()
                {

                    Url = baseUrl + "/" + url2Load.TrimStart('/'),
                    PageTitle = AppResources.BaseTabGiftsText,
                    SelectedTabbedBar = Enum.TabbedBarItems.Gifts,
                    UserAgent = new ViewModels.WebViewUserAgent(Constants.WebviewUserAgent, Enum.UserAgentReplacementMode.Concat)
                };
            }
        }
    }
}
