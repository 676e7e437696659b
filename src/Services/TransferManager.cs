/*
 * Tracks the progress of one upload session and one download session, and raises OnProgressChanged
 * after each change. A caller resets a session with its global file and byte totals. Then, for
 * each file, it calls the Start method, repeated progress updates with byte deltas, and the Finish
 * method. Per-file counters reset at each start, while global counters keep adding up across
 * files. Each direction keeps one mutable TransferStatus object per session, so subscribers get
 * that same live instance every time. FormatBytes turns byte counts into short human-readable
 * sizes.
 */
using System;
using System.Collections.Generic;

namespace MelteTec.Services
{
    public class TransferManager
    {
        private static TransferManager _instance;
        /// <summary>
        /// Created on first access, and every caller shares this one instance, along with its
        /// upload and download state.
        /// </summary>
        public static TransferManager Instance => _instance ?? (_instance = new TransferManager());

        /// <summary>
        /// Raised on the calling thread after each change, and handlers receive the live status
        /// object rather than a copy.
        /// </summary>
        public event Action<TransferStatus> OnProgressChanged;

        public TransferStatus CurrentUpload { get; private set; }
        public TransferStatus CurrentDownload { get; private set; }
        public List<TransferStatus> History { get; private set; } = new List<TransferStatus>();

        /// <summary>
        /// Replaces the upload status with a new object, dropping any earlier session and its
        /// per-file fields. Call it before a batch so that GlobalPercent has a real total to divide
        /// by.
        /// </summary>
        public void ResetSession(int totalFiles, long totalSize)
        {
            CurrentUpload = new TransferStatus
            {
                GlobalTotalFiles = totalFiles,
                GlobalTotalSize = totalSize,
                GlobalFilesCompleted = 0,
                GlobalBytesTransferred = 0,
                GlobalPercent = 0,
                Status = "starting",
                Type = "upload",
                Name = null,
                Message = "Preparando arquivos..."
            };
            Notify(CurrentUpload);
        }

        public void StartUpload(string name, long totalSize, int totalParts = 0, int? fileId = null)
        {
            // With no prior reset, this creates a one-file session whose global total equals this
            // file's size, so the global and per-file percentages move together.
            if (CurrentUpload == null) ResetSession(1, totalSize);
            
            CurrentUpload.Name = name;
            CurrentUpload.FileId = fileId;
            CurrentUpload.TotalSize = totalSize;
            CurrentUpload.TotalParts = totalParts;
            CurrentUpload.BytesTransferred = 0;
            CurrentUpload.CurrentPart = 0;
            CurrentUpload.Status = "uploading";
            CurrentUpload.Type = "upload";
            Notify(CurrentUpload);
        }

        public void UpdateProgress(long bytesAdded, int fileId)
        {
            if (CurrentUpload == null) return;

            // Locks on the status object itself, and advances the per-file and global byte counts
            // by the same delta.
            lock (CurrentUpload)
            {
                CurrentUpload.BytesTransferred += bytesAdded;
                CurrentUpload.GlobalBytesTransferred += bytesAdded;
                CurrentUpload.FileId = fileId; // Keep tracking current file being processed
                
                if (CurrentUpload.TotalSize > 0)
                {
                    // The result is truncated to an int, e.g. 1,500 of 4,000 bytes gives 37.5,
                    // stored as 37. When TotalSize is zero this is skipped and Percent keeps its
                    // previous value.
                    CurrentUpload.Percent = (int)((double)CurrentUpload.BytesTransferred / CurrentUpload.TotalSize * 100.0);
                }
                
                if (CurrentUpload.GlobalTotalSize > 0)
                {
                    CurrentUpload.GlobalPercent = (int)((double)CurrentUpload.GlobalBytesTransferred / CurrentUpload.GlobalTotalSize * 100.0);
                }
            }
            Notify(CurrentUpload);
        }

        public void FinishUpload(bool success, string message = "", int? fileId = null)
        {
            if (CurrentUpload == null) return;

            lock (CurrentUpload)
            {
                // Failed files are counted too, so they still count toward reaching
                // GlobalTotalFiles.
                CurrentUpload.GlobalFilesCompleted++;
                CurrentUpload.Status = success ? "completed" : "error";
                CurrentUpload.Message = message;
                CurrentUpload.FileId = fileId;
                
                if (success) {
                    CurrentUpload.Percent = 100;
                    
                    // Ensure we don't show > 100% or < 100% incorrectly when all done
                    if (CurrentUpload.GlobalFilesCompleted >= CurrentUpload.GlobalTotalFiles)
                    {
                        // Once the completed count reaches the total, global bytes snap to the
                        // total even if the reported deltas fell short. For example, 3 of 3 files
                        // with 9,990 of 10,000 bytes reported shows 100%.
                        CurrentUpload.GlobalBytesTransferred = CurrentUpload.GlobalTotalSize;
                        CurrentUpload.GlobalPercent = 100;
                    }
                }
            }
            Notify(CurrentUpload);
        }

        /// <summary>
        /// initialBytes lets a download begin with bytes already counted, e.g. 2,048 of 8,192 gives
        /// a starting GlobalPercent of 25. isFolder is only stored for subscribers to read.
        /// </summary>
        public void ResetDownloadSession(int totalFiles, long totalSize, long initialBytes = 0, bool isFolder = false)
        {
            CurrentDownload = new TransferStatus
            {
                GlobalTotalFiles = totalFiles,
                GlobalTotalSize = totalSize,
                GlobalFilesCompleted = 0,
                GlobalBytesTransferred = initialBytes,
                GlobalPercent = totalSize > 0 ? (int)((double)initialBytes / totalSize * 100.0) : 0,
                IsFolderDownload = isFolder,
                Status = "starting",
                Type = "download",
                Message = "Iniciando downloads..."
            };
            Notify(CurrentDownload);
        }

        public void StartDownload(string name, long totalSize, int totalParts, int fileId)
        {
            // Same fallback as uploads: a one-file session sized to this file when no download
            // session exists yet.
            if (CurrentDownload == null) ResetDownloadSession(1, totalSize);

            CurrentDownload.Name = name;
            CurrentDownload.FileId = fileId;
            CurrentDownload.TotalSize = totalSize;
            CurrentDownload.TotalParts = totalParts;
            CurrentDownload.BytesTransferred = 0;
            CurrentDownload.CurrentPart = 0;
            CurrentDownload.Status = "uploading";
            CurrentDownload.Type = "download";
            Notify(CurrentDownload);
        }

        /// <summary>
        /// Unlike UpdateProgress, this takes no file id, so FileId keeps the value set by
        /// StartDownload.
        /// </summary>
        public void UpdateDownloadProgress(long bytesAdded)
        {
            if (CurrentDownload == null) return;

            lock (CurrentDownload)
            {
                CurrentDownload.BytesTransferred += bytesAdded;
                CurrentDownload.GlobalBytesTransferred += bytesAdded;
                
                if (CurrentDownload.TotalSize > 0)
                    CurrentDownload.Percent = (int)((double)CurrentDownload.BytesTransferred / CurrentDownload.TotalSize * 100.0);
                
                if (CurrentDownload.GlobalTotalSize > 0)
                    CurrentDownload.GlobalPercent = (int)((double)CurrentDownload.GlobalBytesTransferred / CurrentDownload.GlobalTotalSize * 100.0);
            }
            Notify(CurrentDownload);
        }

        public void FinishDownload(bool success, string message = "")
        {
            if (CurrentDownload == null) return;

            lock (CurrentDownload)
            {
                // As with uploads, the completed count rises for failed files as well, and only a
                // successful finish forces Percent to 100.
                CurrentDownload.GlobalFilesCompleted++;
                CurrentDownload.Status = success ? "completed" : "error";
                CurrentDownload.Message = message;
                
                if (success) {
                    CurrentDownload.Percent = 100;
                    if (CurrentDownload.GlobalFilesCompleted >= CurrentDownload.GlobalTotalFiles) {
                        CurrentDownload.GlobalBytesTransferred = CurrentDownload.GlobalTotalSize;
                        CurrentDownload.GlobalPercent = 100;
                    }
                }
            }
            Notify(CurrentDownload);
        }

        /// <summary>
        /// During this synchronous notification, subscribers see the status folder_created with the
        /// folder object attached. The status goes back to uploading only after every handler
        /// returns, and CreatedFolder stays set afterwards.
        /// </summary>
        public void NotifyFolderCreated(object folder)
        {
            if (CurrentUpload == null) return;
            
            // Temporary status to signal folder creation
            CurrentUpload.Status = "folder_created";
            CurrentUpload.CreatedFolder = folder;
            Notify(CurrentUpload);
            
            // Revert to uploading for subsequent files
            CurrentUpload.Status = "uploading";
        }

        private void Notify(TransferStatus status)
        {
            OnProgressChanged?.Invoke(status);
        }

        /// <summary>
        /// With no argument it re-sends the current upload status, and it does nothing when no
        /// status is given and no upload session exists.
        /// </summary>
        public void NotifyForce(TransferStatus status = null)
        {
            status = status ?? CurrentUpload;
            if (status != null) Notify(status);
        }

        public static string FormatBytes(long bytes)
        {
            // Zero and negative counts both return 0 B, which also keeps non-positive input away
            // from Math.Log.
            if (bytes <= 0) return "0 B";
            string[] suffix = { "B", "KB", "MB", "GB", "TB" };
            // The exponent picks the unit. For 1,536 bytes, log base 1024 is about 1.06, so i is
            // 1, the value is 1.5, and the output is 1.5 KB.
            int i = (int)Math.Floor(Math.Log(bytes, 1024));
            double val = bytes / Math.Pow(1024, i);
            return string.Format("{0:0.##} {1}", val, suffix[i]);
        }
    }
}
