/*
 * Hands out increasing long IDs starting at long.MinValue, raising the counter under a lock so
 * concurrent callers get distinct values.
 */
namespace WeltaVan
{
    public class IDGenerator
    {
        long CurrentID = long.MinValue;
        Lock Locker = new Lock();

        public long Next()
        {
            Locker.Enter();
            try
            {
                return CurrentID++;
            }
            finally
            {
                Locker.Exit();
            }
        }
    }
}
