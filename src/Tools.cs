/*
 * Helpers for the download dialog: a byte count scaled to a readable unit and a streamed SHA-256
 * of a file with progress and cancellation.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace Jalbeno.Update.Core
{
    static class Tools
    {
        /// <summary>
        /// Switches unit only above ten units: 15,728,640 bytes gives 15 MB, 20,480 gives 20 KB,
        /// and exactly 10,240 stays 10240 Byte.
        /// </summary>
        public static double ConvertByteSize(long bytes, out string unit)
        {
            double result;
            if (bytes > 10L * 1024 * 1024)
            {
                result = bytes / 1024.0 / 1024;
                unit = "MB";
            }
            else if (bytes > 10L * 1024)
            {
                result = bytes / 1024.0;
                unit = "KB";
            }
            else
            {
                result = bytes;
                unit = "Byte";
            }
            return result;
        }

        /// <summary>
        /// Reads 1 MB blocks one block ahead, so that the last non-empty block can go to
        /// TransformFinalBlock instead of TransformBlock.
        /// </summary>
        public static string CalculateSha256Hash(string filename, IProgress<HashState> progress, CancellationToken ct)
        {
            int blocksize = 1024 * 1024;
            using (Stream source = File.OpenRead(filename))
            using (var sha = SHA256.Create())
            {
                var totalBytes = source.Length;
                progress.Report(new HashState
                {
                    BytesHashed = 0,
                    TotalBytesToHash = totalBytes
                });
                byte[] buffer = new byte[blocksize];
                // For an empty file this read returns 0. The loop then runs once and finalizes
                // zero bytes, which yields the hash of empty input.
                int bytesRead = source.Read(buffer, 0, buffer.Length);
                long processedBytes = bytesRead;
                do
                {
                    var previousBytesRead = bytesRead;
                    var previousBuffer = buffer;
                    buffer = new byte[blocksize];
                    bytesRead = source.Read(buffer, 0, buffer.Length);
                    // processedBytes includes the look-ahead block, so reported progress runs up
                    // to one block ahead of the data actually hashed.
                    processedBytes += bytesRead;
                    if (bytesRead > 0)
                    {
                        sha.TransformBlock(previousBuffer, 0, previousBytesRead, previousBuffer, 0);
                        progress.Report(new HashState
                        {
                            BytesHashed = processedBytes,
                            TotalBytesToHash = totalBytes
                        });
                    }
                    else
                    {
                        sha.TransformFinalBlock(previousBuffer, 0, previousBytesRead);
                        progress.Report(new HashState
                        {
                            BytesHashed = totalBytes,
                            TotalBytesToHash = totalBytes
                        });
                    }

                    if (ct.IsCancellationRequested)
                    {
                        // Cancellation returns an empty string, which InternalVerifySha256Hash
                        // checks for via the token before comparing.
                        return string.Empty;
                    }
                }
                while (bytesRead > 0);
                // Produces 64 uppercase hex characters with the dashes of BitConverter removed.
                return BitConverter.ToString(sha.Hash).Replace("-", "");
            }
        }
    }
}
