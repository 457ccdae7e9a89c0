/*
 * Names three progress states: none, processing and completed.
 */
namespace MiveZa.Database.Cache
{
    public enum CacheState
    {
        None,
        Processing,
        Completed
    }
}
