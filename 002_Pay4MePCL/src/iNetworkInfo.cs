/*
 * Lets shared code ask the platform whether a network connection is available before it calls the
 * service.
 */
namespace Pay4MePCL
{
    public interface iNetworkInfo
    {
        bool IsNetworkAvailable();
    }
}
