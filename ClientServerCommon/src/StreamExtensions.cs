using System;
using System.IO;

namespace ClientServerCommon
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream to its end, chunkSize bytes at a time, and throws when it holds more than
        /// maxLength bytes.
        /// </summary>
        public static byte[] ReadBytesByChunks(this Stream stream, int chunkSize, int maxLength)
        {
            using (var result = new MemoryStream())
            {
                var chunk = new byte[chunkSize];
                int read;
                while ((read = stream.Read(chunk, 0, chunkSize)) > 0)
                {
                    if (result.Length + read > maxLength)
                        throw new InvalidDataException("The stream is longer than " + maxLength + " bytes.");
                    result.Write(chunk, 0, read);
                }
                return result.ToArray();
            }
        }
    }
}
