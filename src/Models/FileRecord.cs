using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelteTec.Models
{
    // Registro de arquivo do drive (files/{id}, trash/{id}, check-status.file_data)
    public class FileRecord
    {
        public int id { get; set; }
        public string name { get; set; }
        public int q_parts { get; set; }
        public string bot_id { get; set; } // token do bot que guardou as partes

        [JsonProperty("file_size")]
        public long FileSize { get; set; }

        [JsonProperty("mime_type")]
        public string MimeType { get; set; }

        [JsonProperty("file_parts")]
        public List<FilePart> FileParts { get; set; } = new List<FilePart>();
    }

    public class FilePart
    {
        public int position { get; set; } // 1-based
        public long part_size { get; set; }
        public string file_id_telegram { get; set; }
        public string hash_md5 { get; set; } // hex minúsculo
    }

    // O que uma parte enviada ao Telegram informa à API (POST file-parts)
    public class FilePartPayload
    {
        public int file_id { get; set; } // id do arquivo no drive
        public int position { get; set; }
        public long part_size { get; set; }
        public string hash_md5 { get; set; }
        public string file_id_telegram { get; set; }
    }
}
