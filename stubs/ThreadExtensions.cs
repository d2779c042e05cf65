// Stand-in for the Xbox 360 .NET Compact Framework call Thread.SetProcessorAffinity: does nothing on the desktop.
namespace System.Threading
{
    /// <summary>Xbox-only thread calls, as extension methods.</summary>
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
