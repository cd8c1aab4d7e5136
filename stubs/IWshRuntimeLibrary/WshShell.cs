// Stand-in for IWshRuntimeLibrary's shortcut reader: written from the launcher's calls only.
// There is no COM here: the target is read from the .lnk file's Shell Link binary format.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// A shortcut whose target has been read.
    /// </summary>
    public interface IWshShortcut
    {
        /// <summary>
        /// The local path the shortcut points to, or "" when the file holds none.
        /// </summary>
        string TargetPath { get; }
    }

    /// <summary>
    /// Opens shortcut (.lnk) files.
    /// </summary>
    public class WshShell
    {
        /// <summary>
        /// Reads the shortcut at <paramref name="pathLink"/>; returns an <see cref="IWshShortcut"/>.
        /// Throws <see cref="FileNotFoundException"/> when the file does not exist.
        /// </summary>
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(ReadTarget(File.ReadAllBytes(pathLink)));
        }

        private static string ReadTarget(byte[] data)
        {
            const int HeaderSize = 0x4C, LinkFlagsOffset = 0x14;
            const uint HasLinkTargetIdList = 0x1, HasLinkInfo = 0x2, VolumeIdAndLocalBasePath = 0x1;
            if (data.Length < HeaderSize || BitConverter.ToUInt32(data, 0) != HeaderSize)
            {
                return string.Empty;
            }

            var flags = BitConverter.ToUInt32(data, LinkFlagsOffset);
            var pos = HeaderSize;
            if ((flags & HasLinkTargetIdList) != 0)
            {
                pos += pos + 2 <= data.Length ? 2 + BitConverter.ToUInt16(data, pos) : data.Length;
            }

            // LinkInfo: Size, HeaderSize, Flags, VolumeIDOffset, LocalBasePathOffset,
            // CommonNetworkRelativeLinkOffset, CommonPathSuffixOffset (UInt32 each).
            if ((flags & HasLinkInfo) == 0 || pos + 28 > data.Length)
            {
                return string.Empty;
            }

            var infoSize = (int)Math.Min(BitConverter.ToUInt32(data, pos), (uint)(data.Length - pos));
            var infoFlags = BitConverter.ToUInt32(data, pos + 8);
            if ((infoFlags & VolumeIdAndLocalBasePath) == 0)
            {
                return string.Empty;
            }

            return ReadAnsi(data, pos, infoSize, BitConverter.ToUInt32(data, pos + 16))
                + ReadAnsi(data, pos, infoSize, BitConverter.ToUInt32(data, pos + 24));
        }

        private static string ReadAnsi(byte[] data, int start, int size, uint offset)
        {
            if (offset >= (uint)size)
            {
                return string.Empty;
            }

            var begin = start + (int)offset;
            var end = Array.IndexOf(data, (byte)0, begin, start + size - begin);
            return Encoding.Default.GetString(data, begin, (end < 0 ? start + size : end) - begin);
        }

        private sealed class Shortcut : IWshShortcut
        {
            public Shortcut(string targetPath)
            {
                TargetPath = targetPath;
            }

            public string TargetPath { get; }
        }
    }
}
