namespace MelteTec.Services
{
    // Estado de uma transferência (upload ou download), enviado à página do Drive a cada progresso
    public class TransferStatus
    {
        public string Type { get; set; }      // "upload" | "download"
        public string Status { get; set; }    // starting, hashing, uploading, folder_created, completed, error
        public string Name { get; set; }
        public string Message { get; set; }
        public int? FileId { get; set; }

        public long TotalSize { get; set; }
        public long BytesTransferred { get; set; }
        public int TotalParts { get; set; }
        public int CurrentPart; // campo: passado por ref ao Interlocked
        public int Percent { get; set; }

        public int GlobalTotalFiles { get; set; }
        public int GlobalFilesCompleted { get; set; }
        public long GlobalTotalSize { get; set; }
        public long GlobalBytesTransferred { get; set; }
        public int GlobalPercent { get; set; }

        public bool IsFolderUpload { get; set; }
        public bool IsFolderDownload { get; set; }
        public object CreatedFolder { get; set; }
    }
}
