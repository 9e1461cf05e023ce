// Stand-in for the Xbox 360 build of XNA 3.1: Thread.SetProcessorAffinity, which has nothing to pin here.
namespace System.Threading
{
    public static class XboxThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
