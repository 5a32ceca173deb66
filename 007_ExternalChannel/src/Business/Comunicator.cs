/*
 * Base type that exposes only Abort, for cancelling communication in progress.
 */
namespace ExternalChannel.Business
{
    public abstract class Comunicator
    {
        public abstract void Abort();
    }
}
