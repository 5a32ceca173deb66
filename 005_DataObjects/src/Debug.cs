/*
 * Blocks the calling thread, checking once a second, until the named file no longer exists.
 */
using System.IO;
using System.Threading;

namespace DataObjects
{
    public static class Debug
    {
        public static void WaitOnFile(string filename)
        {
            while (File.Exists(filename))
                Thread.Sleep(1000);
        }

    }
}
