/*
 * Shows a C64 picture file in a window after decoding it with one of three converters, each chosen
 * by its own button. A button's click hands its converter to ShowPicture. ShowPicture asks for a
 * file, strips the load address and displays the bitmap the converter returns.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Tap_Studio
{
    class MainForm : Form
    {
        Converters converters = new Converters();
        PictureBox pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage };
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };

        public MainForm()
        {
            Text = "Tap Studio";
            ClientSize = new Size(340, 250);
            AddButton("Art &Studio...", converters.CreateBitmapFromArtStudio);
            AddButton("&Koala...", converters.CreateBitmapFromKoala);
            AddButton("Art Studio &Multi...", converters.CreateBitmapFromArtStudioMulti);
            // The picture box is added before the button panel, so docking leaves it the space
            // below the panel.
            Controls.Add(pictureBox);
            Controls.Add(buttons);
        }

        void AddButton(string text, Func<byte[], Bitmap> convert)
        {
            Button button = new Button { Text = text, AutoSize = true };
            // The lambda captures this button's own converter, so each button keeps decoding the
            // format it was made for.
            button.Click += (sender, e) => ShowPicture(convert);
            buttons.Controls.Add(button);
        }

        // Every C64 picture file starts with its two-byte load address; the converters expect
        // the data from the first bitmap byte on.
        void ShowPicture(Func<byte[], Bitmap> convert)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    pictureBox.Image = convert(File.ReadAllBytes(dialog.FileName).Skip(2).ToArray());
                }
            }
        }
    }
}
