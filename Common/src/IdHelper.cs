using System.Threading;

namespace Common
{
    public static class IdHelper
    {
        private static int lastId;

        /// <summary>
        /// A number not given before in this process.
        /// </summary>
        public static int GenerateUniqueId()
        {
            return Interlocked.Increment(ref lastId);
        }
    }
}
