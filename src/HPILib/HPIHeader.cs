/*
 * Reads and checks the fixed header of an HPI stream: a signature, a version, then the offsets and
 * byte counts of a JPEG and a PNG section, in that order.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Windows;
using MidpointRounding = System.MidpointRounding;

namespace HPILib
{
    internal struct HPIHeader
    {
        public byte[] headerID;
        public uint version;
        public uint jpgOffset;
        public uint jpgByteCount;
        public uint pngOffset;
        public uint pngByteCount;
        public uint reserved;
        static public readonly byte[] kHPIHeaderID = {137, 72, 80, 73, 13, 10, 26, 10};

        /// <summary>
        /// Reads the fields in file order from the reader's current position and returns true only
        /// when the signature matches. An IOException, including a stream that ends early, yields
        /// false and leaves the fields partly filled.
        /// </summary>
        public bool ReadHeader(BinaryReader reader)
        {
            bool isSuccess = false;
            try
            {
                headerID = reader.ReadBytes(kHPIHeaderID.Length);
                version = reader.ReadUInt32();
                jpgOffset = reader.ReadUInt32();
                jpgByteCount = reader.ReadUInt32();
                pngOffset = reader.ReadUInt32();
                pngByteCount = reader.ReadUInt32();
                reserved = reader.ReadUInt32();
                isSuccess = IsValid();
            }
            catch (IOException)
            {
            }
            return isSuccess;
        }

        public bool IsValid()
        {
            // A short read gives fewer bytes than the signature, so SequenceEqual fails.
            bool isSuccess = headerID != null && kHPIHeaderID.SequenceEqual(headerID);
            return isSuccess;
        }
    }
}
