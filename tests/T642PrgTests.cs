/*
 * Tests readT64 by writing a made-up T64 archive to a temporary file and reading it through the
 * same call the main form makes. The checks cover the log text, the names put in the list box and
 * the PRG bytes kept for each entry.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using C64_Documentation_Tool;
using Xunit;

namespace Tests
{
    public class T642PrgTests
    {
        RichTextBox outBox = new RichTextBox();
        ListBox listBox = new ListBox();

        // Reads a T64 archive made of a 64-byte header, a directory of 32-byte records with
        // room for slots entries, then the data of each file, as the main form reads it.
        T642Prg ReadArchive(int slots, params (ushort start, string name, byte[] data)[] files)
        {
            byte[] t64 = new byte[64 + 32 * slots + files.Sum(f => f.data.Length)];
            Encoding.ASCII.GetBytes("C64 tape image file").CopyTo(t64, 0);
            // Byte 34 holds the directory size in records and byte 36 the number of files used.
            // The tape name is padded to 24 characters at offset 40.
            t64[34] = (byte)slots;
            t64[36] = (byte)files.Length;
            Encoding.ASCII.GetBytes("TEST TAPE".PadRight(24)).CopyTo(t64, 40);
            // File data begins after all slots, not just the used ones, so each file can only be
            // found through its stored offset.
            int offset = 64 + 32 * slots;
            for (int i = 0; i < files.Length; i++)
            {
                int record = 64 + 32 * i;
                t64[record] = 1;
                t64[record + 1] = 0x82;
                BitConverter.GetBytes(files[i].start).CopyTo(t64, record + 2);
                // The end address is start plus length, wrapped to 16 bits; for 0x0801 and five
                // bytes it is 0x0806.
                BitConverter.GetBytes((ushort)(files[i].start + files[i].data.Length)).CopyTo(t64, record + 4);
                BitConverter.GetBytes(offset).CopyTo(t64, record + 8);
                Encoding.ASCII.GetBytes(files[i].name.PadRight(16)).CopyTo(t64, record + 16);
                files[i].data.CopyTo(t64, offset);
                offset += files[i].data.Length;
            }
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, t64);
            T642Prg archive = new T642Prg { OriginalFileName = path, FilesInT64 = new ArrayList() };
            archive.readT64(outBox, listBox);
            // The file is deleted right after reading, so readT64 must take everything it needs
            // during the call.
            File.Delete(path);
            return archive;
        }

        [Fact]
        public void SingleFileIsTakenFromItsStoredOffset()
        {
            T642Prg archive = ReadArchive(30, (0x0801, "HELLO", new byte[] { 0x0B, 0x08, 0x0A, 0x00, 0x99 }));

            Assert.Equal(new[] { "hello.prg" }, listBox.Items.Cast<string>());
            // The saved PRG is the load address 0x0801, low byte first, followed by the five data
            // bytes. The list shows the padded name lowercased with .prg added.
            Assert.Equal(new byte[] { 0x01, 0x08, 0x0B, 0x08, 0x0A, 0x00, 0x99 }, ((T642Prg.T64Entry)archive.FilesInT64[0]).C64SaveFile);
        }

        [Fact]
        public void EachFileIsSavedBehindItsOwnLoadAddress()
        {
            T642Prg archive = ReadArchive(2, (0x0801, "FIRST", new byte[] { 1, 2, 3 }), (0xC000, "SECOND", new byte[] { 4, 5 }));

            Assert.Contains("Open T64: TEST TAPE", outBox.Text);
            Assert.Contains("Found 2 files.", outBox.Text);
            Assert.Equal(new[] { "first.prg", "second.prg" }, listBox.Items.Cast<string>());
            Assert.Equal(new byte[] { 0x01, 0x08, 1, 2, 3 }, ((T642Prg.T64Entry)archive.FilesInT64[0]).C64SaveFile);
            Assert.Equal(new byte[] { 0x00, 0xC0, 4, 5 }, ((T642Prg.T64Entry)archive.FilesInT64[1]).C64SaveFile);
        }
    }
}
