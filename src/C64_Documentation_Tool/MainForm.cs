/*
 * Lets the user open a T64 tape archive, see the files it holds and write the selected one out as
 * a PRG file. OpenT64 replaces the shared t64 object, and its readT64 call fills both the log box
 * and the list. SavePrg later uses the list's selected index to pick the entry from FilesInT64, so
 * the list and that collection must stay in the same order.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace C64_Documentation_Tool
{
    class MainForm : Form
    {
        RichTextBox outBox = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
        ListBox listBox = new ListBox { Dock = DockStyle.Left, Width = 200 };
        T642Prg t64;

        public MainForm()
        {
            Text = "C64 Documentation Tool";
            ClientSize = new System.Drawing.Size(600, 400);
            Button openButton = new Button { Text = "&Open T64...", Dock = DockStyle.Top };
            Button saveButton = new Button { Text = "&Save PRG...", Dock = DockStyle.Top };
            openButton.Click += OpenT64;
            saveButton.Click += SavePrg;
            // The Fill box is added first and the open button last; docking starts from the last
            // added control, so open sits above save, the list takes the left edge and the log
            // fills what is left.
            Controls.Add(outBox);
            Controls.Add(listBox);
            Controls.Add(saveButton);
            Controls.Add(openButton);
        }

        void OpenT64(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "T64 archives (*.t64)|*.t64" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    t64 = new T642Prg { OriginalFileName = dialog.FileName, FilesInT64 = new ArrayList() };
                    listBox.Items.Clear();
                    t64.readT64(outBox, listBox);
                }
            }
        }

        void SavePrg(object sender, EventArgs e)
        {
            if (t64 == null || listBox.SelectedIndex < 0)
            {
                outBox.AppendText("No file selected, nothing saved.\n");
                return;
            }
            T642Prg.T64Entry entry = (T642Prg.T64Entry)t64.FilesInT64[listBox.SelectedIndex];
            using (SaveFileDialog dialog = new SaveFileDialog { FileName = entry.C64FileName, Filter = "PRG files (*.prg)|*.prg" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    File.WriteAllBytes(dialog.FileName, entry.C64SaveFile);
                    outBox.AppendText("Saved " + dialog.FileName + "\n");
                }
            }
        }
    }
}
