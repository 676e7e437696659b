using System.Collections.Generic;

namespace MelteTec.Models
{
    // Job de upload de pasta salvo em disco (upload_state.json) para retomar após reiniciar
    public class FolderUploadState
    {
        public bool IsActive { get; set; }
        public int GroupId { get; set; }
        public string BotToken { get; set; }
        public string RootParentId { get; set; }
        public string TelegramChatId { get; set; }
        public string RootLocalPath { get; set; }
        public List<MappedItem> Items { get; set; } = new List<MappedItem>();
    }

    public class MappedItem
    {
        public string LocalPath { get; set; }
        public string ParentLocalPath { get; set; }
        public string Name { get; set; }
        public bool IsFolder { get; set; }
        public int Depth { get; set; }
        public bool IsCreated { get; set; }
        public string RemoteId { get; set; }
    }
}
