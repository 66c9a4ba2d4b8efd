// Stand-in for Origin.Threading.ObjectId of the maker's Origin library, which is not served.
using System;
using System.Security.Cryptography;
using System.Threading;

namespace Origin.Threading
{
    /// <summary>
    /// A 12-byte id: seconds since 1970, five random bytes fixed for the process, and a counter.
    /// </summary>
    public class ObjectId
    {
        private static readonly byte[] processBytes = new byte[5];
        private static int counter;
        private readonly byte[] bytes = new byte[12];

        static ObjectId()
        {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(processBytes);
                byte[] start = new byte[4];
                rng.GetBytes(start);
                counter = BitConverter.ToInt32(start, 0);
            }
        }

        public static ObjectId NewId()
        {
            ObjectId id = new ObjectId();
            int seconds = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            int count = Interlocked.Increment(ref counter);
            id.bytes[0] = (byte)(seconds >> 24);
            id.bytes[1] = (byte)(seconds >> 16);
            id.bytes[2] = (byte)(seconds >> 8);
            id.bytes[3] = (byte)seconds;
            Buffer.BlockCopy(processBytes, 0, id.bytes, 4, 5);
            id.bytes[9] = (byte)(count >> 16);
            id.bytes[10] = (byte)(count >> 8);
            id.bytes[11] = (byte)count;
            return id;
        }

        public override string ToString()
        {
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }
    }
}
