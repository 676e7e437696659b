// Stand-in for the product's server: the drive's state (accounts, groups, files and parts, folders, firmware keys)
// and the documents that the Telegram bots keep. Member names are the JSON names the client's models read.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace StandIn
{
    public class Plan
    {
        public string name { get; set; }
        public bool is_unlimited { get; set; }
        public long storage_limit_bytes { get; set; }
        public int file_limit_count { get; set; }
        public long max_single_size_bytes { get; set; }
    }

    public class Account
    {
        public int id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public Plan plan { get; set; } = new Plan { name = "Free", storage_limit_bytes = 1L << 30, file_limit_count = 100, max_single_size_bytes = 1L << 29 };
    }

    // Grupo = chat do Telegram onde o bot do grupo guarda as partes
    public class Group
    {
        public int id { get; set; }
        public int account_id { get; set; }
        public string name { get; set; }
        public string bot_token { get; set; }
        public string bot_username { get; set; }
        public string telegram_chat_id { get; set; }
    }

    public class Firmware
    {
        public string logic { get; set; }
        public string crc32 { get; set; }
        public string crypto_type { get; set; }
    }

    public class DataFile
    {
        public List<Account> accounts { get; set; } = new List<Account>();
        public List<Group> groups { get; set; } = new List<Group>();
        public Dictionary<string, Firmware> firmware { get; set; } = new Dictionary<string, Firmware>();
    }

    public class FilePart
    {
        public int position { get; set; }
        public long part_size { get; set; }
        public string file_id_telegram { get; set; }
        public string hash_md5 { get; set; }
        public DateTime created_at { get; set; }
    }

    public class DriveFile
    {
        public int id { get; set; }
        [JsonIgnore] public int account_id { get; set; }
        public int group_id { get; set; }
        public int? folder_id { get; set; } // null = raiz do grupo
        public string name { get; set; }
        public long file_size { get; set; }
        public string mime_type { get; set; }
        public int q_parts { get; set; }
        public string bot_id { get; set; }
        public string hash { get; set; } // SHA-256
        public string hash_md5 { get; set; }
        public string status { get; set; } // pending, success
        public string thumbnail_id { get; set; } // file_id (Telegram) do ícone enviado
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        public DateTime? deleted_at { get; set; } // na lixeira
        public List<FilePart> file_parts { get; set; } = new List<FilePart>(); // sempre ordenadas por position
    }

    public class Folder
    {
        public int id { get; set; }
        [JsonIgnore] public int account_id { get; set; }
        public int group_id { get; set; }
        [JsonIgnore] public int? parent_id { get; set; }
        public string parent_folder_id => parent_id?.ToString() ?? "group_" + group_id;
        public string name { get; set; }
        public string bot_id { get; set; }
        public DateTime created_at { get; set; }
    }

    // Documento guardado por um bot (sendDocument); file_id só vale para o bot que o recebeu
    public class TgDocument
    {
        public string file_id { get; set; }
        public string file_unique_id { get; set; }
        public string bot_token { get; set; }
        public string chat_id { get; set; }
        public int message_id { get; set; }
        public string file_name { get; set; }
        public string mime_type { get; set; }
        public string file_path { get; set; }
        [JsonIgnore] public byte[] data { get; set; }
    }
}
