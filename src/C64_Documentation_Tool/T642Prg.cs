/*
 * Reads a T64 tape container and turns each directory record into a T64Entry holding its raw data
 * and a PRG-style copy. readT64 loads the whole file and reads header fields at fixed offsets. For
 * each counted record it slices the data at the record's offset, puts the load address in front,
 * and adds the entry to FilesInT64. It then lists every collected name in the list box.
 * OriginalFileName and FilesInT64 must be set before the call, and readT64 does not clear the
 * list.
 */
using System;
using System.Buffers.Binary;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace C64_Documentation_Tool
{
    class T642Prg
    {
        public String OriginalFileName { get; set; }

        /// <summary>
        /// Raw slices of the first 64 bytes at readT64's offsets: Header is bytes 0–31,
        /// TotalOfEntries bytes 36–37 and TapeContainerName bytes 40–63.
        /// </summary>
        byte[] Header { get; set; }
        byte[] signature { get; set; }
        byte[] version { get; set; }
        byte[] MaxNumberOfEntries { get; set; }
        byte[] TotalOfEntries { get; set; }
        byte[] TapeContainerName { get; set; }

        public ArrayList FilesInT64 { get; set; }

        public class T64Entry
        {
            public byte[] FileType { get; set; }
            public byte[] FileType1541 { get; set; }
            public byte[] StartAdress { get; set; }
            public byte[] EndAdress { get; set; }

            public byte[] OffsetInContainer { get; set; }
            public int OffsetInContainerEnd { get; set; }
            public String C64FileName { get; set; }

            public byte[] C64RawFileData { get; set; }

            public byte[] C64SaveFile { get; set; }
        }


        public void readT64(RichTextBox outBox, ListBox listBox)
        {
            // Later slices use Skip/Take, so an offset or length past the end gives a short or
            // empty array rather than an exception.
            Byte[] T64 = File.ReadAllBytes(this.OriginalFileName);

            Header = T64.Skip(0).Take(32).ToArray();
            version = T64.Skip(32).Take(2).ToArray();
            MaxNumberOfEntries = T64.Skip(34).Take(2).ToArray();
            TotalOfEntries = T64.Skip(36).Take(2).ToArray();
            TapeContainerName = T64.Skip(40).Take(24).ToArray();

            outBox.AppendText("Open T64: " + System.Text.Encoding.Default.GetString(TapeContainerName));
            outBox.AppendText("\n");
            // The count is shown unsigned here but compared signed below, where a value of 0x8000
            // or more reads negative and so no entries are built.
            outBox.AppendText("Found " + Convert.ToString(BitConverter.ToUInt16(TotalOfEntries, 0)) + " files.");
            outBox.AppendText("\n");
            outBox.ScrollToCaret();
            // This branch uses the same offsets as the loop's first pass with i = 0, so both paths
            // build the same entry.
            if (BitConverter.ToInt16(TotalOfEntries, 0) == 1)
            {
                T642Prg.T64Entry e = new T642Prg.T64Entry();
                e.FileType = T64.Skip(64).Take(1).ToArray();
                e.FileType1541 = T64.Skip(65).Take(1).ToArray();
                e.StartAdress = T64.Skip(66).Take(2).ToArray();
                e.EndAdress = T64.Skip(68).Take(2).ToArray();
                e.OffsetInContainer = T64.Skip(72).Take(4).ToArray();
                UInt16 endAdress = BitConverter.ToUInt16(e.EndAdress, 0);
                UInt16 startAdress = BitConverter.ToUInt16(e.StartAdress, 0);
                // Size is end minus start, wrapped to 16 bits: start 0x0801 and end 0x0C00 give
                // 1023 bytes, while an end below the start wraps to a large value that Take cuts
                // at the file's end.
                ushort FilesizeInBytes = (ushort)(endAdress - startAdress);
                // The offset's low 16 bits plus the size, cut to 16 bits, then plus one: offset
                // 1024 and size 1023 give 2048.
                e.OffsetInContainerEnd = (ushort)(BitConverter.ToUInt16(e.OffsetInContainer, 0) + FilesizeInBytes) + 1;
                // The 16-byte name field is decoded, trimmed of whitespace, lowercased and given
                // .prg, so "GAME" padded with spaces becomes game.prg.
                e.C64FileName = System.Text.Encoding.Default.GetString(T64.Skip(80).Take(16).ToArray()).Trim().ToLower()+".prg";
                e.C64RawFileData = T64.Skip(GetLittleEndianIntegerFromByteArray(e.OffsetInContainer, 0)).Take(FilesizeInBytes).ToArray();
                // The saved file is the raw data with the entry's two-byte little-endian load
                // address in front.
                e.C64SaveFile = new Byte[e.C64RawFileData.Length + 2];
                e.C64SaveFile[0] = e.StartAdress[0];
                e.C64SaveFile[1] = e.StartAdress[1];
                e.C64RawFileData.CopyTo(e.C64SaveFile, 2);
                FilesInT64.Add(e);
            }
            else
            {
                // Record i starts at 64 + 32*i, and a count of zero adds nothing.
                for (int i = 0; i < BitConverter.ToInt16(TotalOfEntries, 0); i++)
                {
                    T642Prg.T64Entry e = new T642Prg.T64Entry();
                    e.FileType = T64.Skip(64 + 32 * i).Take(1).ToArray();
                    e.FileType1541 = T64.Skip(65 + 32 * i).Take(1).ToArray();
                    e.StartAdress = T64.Skip(66 + 32 * i).Take(2).ToArray();
                    e.EndAdress = T64.Skip(68 + 32 * i).Take(2).ToArray();
                    e.OffsetInContainer = T64.Skip(72 + 32 * i).Take(4).ToArray();

                    int firstByteOfFile = GetLittleEndianIntegerFromByteArray(e.OffsetInContainer, 0);

                    UInt16 endAdress = BitConverter.ToUInt16(e.EndAdress, 0);
                    UInt16 startAdress = BitConverter.ToUInt16(e.StartAdress, 0);
                    ushort FilesizeInBytes = (ushort)(endAdress - startAdress);

                    e.OffsetInContainerEnd = (UInt16)(BitConverter.ToUInt16(e.OffsetInContainer, 0) + FilesizeInBytes) + 1;
                    e.C64FileName = System.Text.Encoding.Default.GetString(T64.Skip(80 + 32 * i).Take(16).ToArray()).Trim().ToLower()+".prg";
                    
                    e.C64RawFileData = T64.Skip(firstByteOfFile).Take(FilesizeInBytes).ToArray();
                    e.C64SaveFile = new Byte[e.C64RawFileData.Length + 2];
                    e.C64SaveFile[0] = e.StartAdress[0];
                    e.C64SaveFile[1] = e.StartAdress[1];
                    e.C64RawFileData.CopyTo(e.C64SaveFile, 2);

                    FilesInT64.Add(e);
                }
            }

            foreach (T642Prg.T64Entry item in FilesInT64)
            {
                listBox.Items.Add(item.C64FileName);
            }
        }


        /// <summary>
        /// Reads four bytes at offset as a little-endian signed int whatever the host byte order,
        /// and throws ArgumentOutOfRangeException if fewer than four remain.
        /// </summary>
        private int GetLittleEndianIntegerFromByteArray(ReadOnlySpan<byte> span, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(span.Slice(offset));
        }
    }
}
