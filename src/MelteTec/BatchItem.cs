/*
 * Pairs an integer identifier with a path string; both properties are publicly settable.
 */
namespace MelteTec
{
    public class BatchItem
    {
        public int Id { get; set; }
        public string Path { get; set; }

    }
}
