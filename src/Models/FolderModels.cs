using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelteTec.Models
{
    public class CreateFolderRequest
    {
        [JsonProperty("register_group_id")]
        public int RegisterGroupId { get; set; }

        [JsonProperty("bot_id")]
        public string BotId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("parent_folder_id")]
        public string ParentFolderId { get; set; } // "group_<id>" na raiz do grupo
    }

    public class FolderResponse
    {
        [JsonProperty("id")]
        public int Id { get; set; }
    }

    // folders/{id}/recursive-content e folders/is-empty/{id}
    public class FolderPropertiesResponse
    {
        [JsonProperty("total_size_bytes")]
        public long TotalSizeBytes { get; set; }

        [JsonProperty("folder_details")]
        public FolderDetails FolderDetails { get; set; }

        [JsonProperty("is_empty")]
        public bool IsEmpty { get; set; }
    }

    public class FolderDetails
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    // contents?parent_folder_id=
    public class DriveContentResponse
    {
        [JsonProperty("files")]
        public DriveList<DriveFileItem> Files { get; set; } = new DriveList<DriveFileItem>();

        [JsonProperty("folders")]
        public DriveList<DriveFolderItem> Folders { get; set; } = new DriveList<DriveFolderItem>();
    }

    public class DriveList<T>
    {
        [JsonProperty("data")]
        public List<T> Data { get; set; } = new List<T>();
    }

    public class DriveFileItem
    {
        public int id { get; set; }
        public string name { get; set; }
        public long? file_size { get; set; }
    }

    public class DriveFolderItem
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
