/*
 * Newtonsoft.Json maps the snake_case fields of one account in the user_lookup reply onto this
 * record. Any field the reply lacks keeps its default value.
 */
using Newtonsoft.Json;

namespace CommonService
{
    public class AccountInfo
    {
        [JsonProperty(PropertyName = "account_id")]
        public int AccountId { get; set; }

        [JsonProperty(PropertyName = "contact_api_key")]
        public string ContactAPIKey { get; set; }

        [JsonProperty(PropertyName = "login_url")]
        public string LoginUrl { get; set; }

        [JsonProperty(PropertyName = "is_active")]
        public bool IsActive { get; set; }
    }
}
