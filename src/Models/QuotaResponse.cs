using Newtonsoft.Json;

namespace MelteTec.Models
{
    // GET quota: plano e limites da conta
    public class QuotaResponse
    {
        [JsonProperty("plan")]
        public QuotaPlan Plan { get; set; }

        [JsonProperty("storage")]
        public QuotaStorage Storage { get; set; }

        [JsonProperty("files")]
        public QuotaFiles Files { get; set; }
    }

    public class QuotaPlan
    {
        [JsonProperty("is_unlimited")]
        public bool Is_Unlimited { get; set; }
    }

    public class QuotaStorage
    {
        [JsonProperty("used_bytes")]
        public long UsedBytes { get; set; }

        [JsonProperty("limit_bytes")]
        public long LimitBytes { get; set; }

        [JsonProperty("remaining_bytes")]
        public long RemainingBytes { get; set; }
    }

    public class QuotaFiles
    {
        [JsonProperty("max_single_size_bytes")]
        public long MaxSingleSizeBytes { get; set; }

        [JsonProperty("human_max_single_size")]
        public string HumanMaxSingleSize { get; set; }

        [JsonProperty("used_count")]
        public long UsedCount { get; set; }

        [JsonProperty("limit_count")]
        public int LimitCount { get; set; }
    }
}
