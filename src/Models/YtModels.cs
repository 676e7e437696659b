using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelteTec.Models
{
    // Linhas JSON do motor do YouTube (KF_YtEngine)
    public class YtInfo
    {
        public string title { get; set; }
        public string duration { get; set; }
        public string thumb { get; set; }
        public List<YtFormat> formats { get; set; } = new List<YtFormat>();
    }

    public class YtFormat
    {
        public string id { get; set; }
        public int height { get; set; }
        public long size { get; set; }
        public string res { get; set; }
        public string ext { get; set; }
        public string type { get; set; } // "video_only" ou vídeo+áudio
        public string display_text { get; set; }
        public bool is_video_only { get; set; }
    }

    public class YtProgress
    {
        public string type { get; set; } // progress, finished, error
        public long? total { get; set; }
        public long? downloaded { get; set; }
        public string state { get; set; }
        public string message { get; set; }
    }

    public class KFYtEngineVersionResponse
    {
        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
