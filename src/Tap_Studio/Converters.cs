/*
 * Converts raw C64 picture files into 320x200 Bitmaps, one method per format: hires Art Studio,
 * Koala and multicolour Art Studio. The methods share no state. Each copies fixed-offset blocks
 * out of the input, taking index 0 as the first bitmap byte. It then walks the 1000 8x8 cells row
 * by row, picks the cell's colours from nibbles, and sets every pixel. Input shorter than the
 * highest offset read throws IndexOutOfRangeException during the copy.
 */
using System.Drawing;

namespace Tap_Studio
{
    class Converters
    {
        /// <summary>
        /// Hires layout: 8000 bitmap bytes, then 1000 colour bytes at 8000, so the file needs at
        /// least 9000 bytes.
        /// </summary>
        public Bitmap CreateBitmapFromArtStudio(byte[] file)
        {
            byte[] bitmapdata = new byte[8000];
            byte[] colorram = new byte[1000];
            // Sixteen RGB entries indexed by a 4-bit colour number, and every lookup is masked
            // with & 15, so the index stays in range.
            int[] PALLETE = new[] { 0x000000, 0xffffff, 0x68372b, 0x70a4b2, 0x6f3d86, 0x588d43, 0x352879, 0xb8c76f, 0x6f4f25, 0x433900, 0x9a6759, 0x444444, 0x6c6c6c, 0x9ad284, 0x6c5eb5, 0x959595 };
            int width = 320;
            int height = 200;
            for (int i = 0; i < 8000; i++)
            {
                bitmapdata[i] = file[i];
            }

            for (int i = 0; i < 1000; i++)
            {
                colorram[i] = file[8000 + i];
            }

            Bitmap theBitmap = new Bitmap(width, height);
            int[] COL = new int[2];
            int charcnt = 0;
            int bitmapcnt = 0;
            int PixelColor = 0;

            // There are 25 rows of 40 cells, and each cell takes one colour byte and the next 8
            // bitmap bytes, one per pixel row. For example, cell x=1, y=0 uses colour byte 1 and
            // bitmap bytes 8–15.
            for (int y = 0; y < height / 8; y++)
            {
                for (int x = 0; x < width / 8; x++)
                {
                    // A 0 bit takes the low nibble's colour and a 1 bit the high nibble's.
                    COL[0] = colorram[charcnt] & 15;
                    COL[1] = colorram[charcnt] >> 4 & 15;
                    charcnt++;

                    for (int blockY = 0; blockY < 8; blockY++)
                    {
                        byte thebyte = bitmapdata[bitmapcnt];
                        bitmapcnt++;
                        for (int Block = 0; Block < 8; Block++)
                        {
                            // Block 0 reads bit 7, so the leftmost pixel is the most significant
                            // bit; here shift binds looser than minus and & looser than shift.
                            PixelColor = thebyte >> 7 - Block & 1;
                            // Subtracting 0x1000000 from a 24-bit RGB value sets the alpha byte to
                            // 0xFF: 0xFFFFFF becomes -1, which is opaque white, and 0x000000
                            // becomes opaque black.
                            theBitmap.SetPixel(8 * x + Block, 8 * y + blockY, Color.FromArgb(PALLETE[COL[PixelColor]] - 16777216));
                        }
                    }
                }
            }
            return theBitmap;
        }

        /// <summary>
        /// Koala layout: bitmap at 0, screen bytes at 8000, colour bytes at 9000 and the background
        /// in the last byte, so the file needs at least 10000 bytes.
        /// </summary>
        public Bitmap CreateBitmapFromKoala(byte[] file)
        {
            byte[] bitmapdata = new byte[8000];
            byte[] screenram = new byte[1000];
            byte[] colorram = new byte[1000];
            int[] PALLETE = new[] { 0x000000, 0xffffff, 0x68372b, 0x70a4b2, 0x6f3d86, 0x588d43, 0x352879, 0xb8c76f, 0x6f4f25, 0x433900, 0x9a6759, 0x444444, 0x6c6c6c, 0x9ad284, 0x6c5eb5, 0x959595 };
            int width = 320;
            int height = 200;
            for (int i = 0; i < 8000; i++)
            {
                bitmapdata[i] = file[i];
            }

            for (int i = 0; i < 1000; i++)
            {
                screenram[i] = file[8000 + i];
            }

            for (int i = 0; i < 1000; i++)
            {
                colorram[i] = file[9000 + i];
            }


            Bitmap theBitmap = new Bitmap(width, height);
            int[] COL = new int[4];
            int bitmapcnt = 0;
            int charcnt = 0;
            int PixelColor = 0;

            for (int y = 0; y < height / 8; y++)
            {
                for (int x = 0; x < width / 8; x++)
                {
                    // A last byte above 15 is no colour number, so index 0 is used instead, and
                    // the result is the same for every cell.
                    if (file[file.Length - 1] > 15)
                    {
                        COL[0] = 0;
                    }
                    else
                    {
                        COL[0] = file[file.Length - 1];
                    }

                    // Bit pairs pick 00 background, 01 screen high nibble, 10 screen low nibble
                    // and 11 colour byte low nibble.
                    COL[1] = screenram[charcnt] >> 4 & 15;
                    COL[2] = screenram[charcnt] & 15;
                    COL[3] = colorram[charcnt] & 15;

                    charcnt++;

                    for (int blockY = 0; blockY < 8; blockY++)
                    {
                        byte thebyte = bitmapdata[bitmapcnt++];

                        // Four 2-bit pixels per byte, each drawn two pixels wide: byte 0b01101100
                        // gives pairs 01, 10, 11 and 00, that is COL[1], COL[2], COL[3] and
                        // COL[0].
                        for (int Block = 0; Block < 8; Block += 2)
                        {
                            PixelColor = thebyte >> 6 - Block & 3;
                            theBitmap.SetPixel(8 * x + Block, 8 * y + blockY, Color.FromArgb(PALLETE[COL[PixelColor]] - 16777216));
                            theBitmap.SetPixel(8 * x + Block + 1, 8 * y + blockY, Color.FromArgb(PALLETE[COL[PixelColor]] - 16777216));
                        }
                    }
                }
            }
            return theBitmap;
        }

        /// <summary>
        /// Reads screen data from 8000, the background byte from 9001 and colour data from 9016,
        /// so the file needs at least 10016 bytes.
        /// </summary>
        public Bitmap CreateBitmapFromArtStudioMulti(byte[] file)
        {
            byte[] bitmapdata = new byte[8000];
            byte[] screenram = new byte[1000];
            byte[] colorram = new byte[1000];

            int[] PALLETE = new[] { 0x000000, 0xffffff, 0x68372b, 0x70a4b2, 0x6f3d86, 0x588d43, 0x352879, 0xb8c76f, 0x6f4f25, 0x433900, 0x9a6759, 0x444444, 0x6c6c6c, 0x9ad284, 0x6c5eb5, 0x959595 };
            int width = 320;
            int height = 200;
            byte ScreenDisplayColor = 0;

            for (int i = 0; i < 8000; i++)
            {
                bitmapdata[i] = file[i];
            }

            for (int i = 0; i < 1000; i++)
            {
                screenram[i] = file[8000 + i];
            }

            // Unlike Koala, the background comes from one fixed offset rather than from the file's
            // last byte.
            ScreenDisplayColor = file[9001];

            for (int i = 0; i < 1000; i++)
            {
                colorram[i] = file[9016 + i];
            }


            Bitmap theBitmap = new Bitmap(width, height);
            int[] COL = new int[4];
            int bitmapcnt = 0;
            int charcnt = 0;
            int PixelColor = 0;

            for (int y = 0; y < height / 8; y++)
            {
                for (int x = 0; x < width / 8; x++)
                {
                    // Only the low nibble of the background byte is a colour; saved register
                    // values often have the upper bits set.
                    COL[0] = ScreenDisplayColor & 15;
                    COL[1] = screenram[charcnt] >> 4 & 15;
                    COL[2] = screenram[charcnt] & 15;
                    COL[3] = colorram[charcnt] & 15;
                    charcnt++;

                    for (int blockY = 0; blockY < 8; blockY++)
                    {
                        byte thebyte = bitmapdata[bitmapcnt];
                        bitmapcnt++;

                        // Same 2-bit decoding and double-width drawing as the Koala method, with
                        // bits 7-6 taken first.
                        for (int Block = 0; Block < 8; Block += 2)
                        {
                            PixelColor = thebyte >> 6 - Block & 3;
                            theBitmap.SetPixel(8 * x + Block, 8 * y + blockY, Color.FromArgb(PALLETE[COL[PixelColor]] - 16777216));
                            theBitmap.SetPixel(8 * x + Block + 1, 8 * y + blockY, Color.FromArgb(PALLETE[COL[PixelColor]] - 16777216));
                        }
                    }
                }
            }
            return theBitmap;
        }
    }
}
