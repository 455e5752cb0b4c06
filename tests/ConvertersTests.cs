/*
 * Checks each picture converter by building a blank file with a few bytes set, then comparing the
 * first row of pixels with the expected palette colours.
 */
using System.Drawing;
using Tap_Studio;
using Xunit;

namespace Tests
{
    public class ConvertersTests
    {
        const int White = 0xffffff, Red = 0x68372b, Cyan = 0x70a4b2, Blue = 0x352879;

        static void AssertFirstRow(Bitmap bitmap, params int[] colours)
        {
            for (int x = 0; x < colours.Length; x++)
            {
                // Both sides are compared at full alpha, because the constants carry only RGB.
                Assert.Equal(Color.FromArgb(255, Color.FromArgb(colours[x])).ToArgb(), bitmap.GetPixel(x, 0).ToArgb());
            }
        }

        [Fact]
        public void ArtStudioDrawsSetBitsInHighNibbleAndClearBitsInLowNibble()
        {
            byte[] file = new byte[9000];
            file[0] = 0x80;
            file[8000] = 0x21;

            AssertFirstRow(new Converters().CreateBitmapFromArtStudio(file), Red, White);
        }

        [Fact]
        public void KoalaDrawsEachBitPairTwoPixelsWide()
        {
            byte[] file = new byte[10001];
            // 0x1B holds the bit pairs 00, 01, 10 and 11, so the row should show Blue, White, Red
            // and Cyan, each two pixels wide. Byte 8000 supplies White and Red as its two nibbles.
            file[0] = 0x1B;
            file[8000] = 0x12;
            file[9000] = 3;
            file[10000] = 6;

            AssertFirstRow(new Converters().CreateBitmapFromKoala(file), Blue, Blue, White, White, Red, Red, Cyan, Cyan);
        }

        [Fact]
        public void ArtStudioMultiDrawsBitPair11InTheColourByteFrom9016()
        {
            byte[] file = new byte[10016];
            file[0] = 0x1B;
            file[8000] = 0x12;
            file[9001] = 0xF6;
            file[9016] = 3;

            AssertFirstRow(new Converters().CreateBitmapFromArtStudioMulti(file), Blue, Blue, White, White, Red, Red, Cyan, Cyan);
        }
    }
}
