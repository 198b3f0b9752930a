/*
 * An immutable pair of a custom user-agent string and the replacement mode to apply with it.
 */
using ElsaNor.Enum;

namespace ElsaNor.ViewModels
{
    public class WebViewUserAgent
    {
        public WebViewUserAgent(string customUserAgent, UserAgentReplacementMode mode)
        {
            ReplacementMode = mode;
            UserAgent = customUserAgent;
        }
        public UserAgentReplacementMode ReplacementMode { get; private set;}
        public string UserAgent { get; private set; }
    }
}
