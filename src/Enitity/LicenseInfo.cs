/*
 * Receives the trial_status.json reply parsed by GetLicenseValidationinfo. When the download or
 * parse throws, that method returns a fresh instance, so every flag reads false and DaysLeft reads
 * zero.
 */
using Newtonsoft.Json;

namespace CommonService.Enitity
{
    public class LicenseInfo
    {
        /// <summary>
        /// Bound to the JSON key trial.
        /// </summary>
        [JsonProperty(PropertyName = "trial")]
        public bool Trail { get; set; }

        [JsonProperty(PropertyName = "active")]
        public bool Active { get; set; }

        [JsonProperty(PropertyName = "expired_trial")]
        public bool ExpiredTrial { get; set; }

        [JsonProperty(PropertyName = "days_left")]
        public int DaysLeft { get; set; }

        [JsonProperty(PropertyName = "over_due")]
        public bool OverDues { get; set; }

        [JsonProperty(PropertyName = "billing_access")]
        public bool BillingAccess { get; set; }
    }
}
