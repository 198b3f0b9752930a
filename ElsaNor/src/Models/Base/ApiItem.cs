using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ElsaNor.Models.Base
{
    /// <summary>
    /// Base of the API's resources and plain answers. Besides its own fields, a body may carry the
    /// API Platform error shape: "violations" ([{propertyPath, message}]) for rejected fields and
    /// "hydra:description" for any other failure. Plain answers (password mails, upgrades) may also
    /// send "success" and "message".
    /// </summary>
    public class ApiItem
    {
        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        private bool? _success;

        [JsonProperty("hydra:description", NullValueHandling = NullValueHandling.Ignore)]
        private string _errorDescription;

        [JsonProperty("violations", NullValueHandling = NullValueHandling.Ignore)]
        private List<ApiViolation> _violations;

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        /// <summary>
        /// The body's "success" when it sends one; otherwise true unless the body reports errors.
        /// </summary>
        [JsonIgnore]
        public bool Success => _success ?? GetErrorMessages() == null;

        /// <summary>
        /// One message per violation, else the error description alone, else null (no error).
        /// </summary>
        public string[] GetErrorMessages()
        {
            if (_violations != null && _violations.Count > 0)
            {
                return _violations.Select(violation => violation.Message).ToArray();
            }

            return string.IsNullOrEmpty(_errorDescription) ? null : new[] { _errorDescription };
        }

        /// <summary>
        /// True when a violation names this API field, e.g. "firstName" or "mobile".
        /// </summary>
        public bool HasPropertyInViolations(string propertyName)
        {
            return _violations != null && _violations.Any(violation => string.Equals(violation.PropertyPath, propertyName, StringComparison.Ordinal));
        }
    }

    public class ApiViolation
    {
        [JsonProperty("propertyPath")]
        public string PropertyPath { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
