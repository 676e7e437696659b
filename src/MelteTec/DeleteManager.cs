using Newtonsoft.Json;
using System.Collections.Generic;

public class DeleteTask
{
    public int FileId { get; set; }

    public string Name { get; set; }

    public List<int> PendingMessageIds { get; set; } = new List<int>();

    public bool IsFolder { get; set; }

    public bool CanBotDelete { get; set; }
}

public class PermanentDeleteState
{
    public bool IsActive { get; set; }

    public List<DeleteTask> Queue { get; set; } = new List<DeleteTask>();
}
