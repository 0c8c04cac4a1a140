/*
 * A dialog for the device's file system that lists files with their size and stamp, shows space
 * usage, and runs download, upload and delete through the device interface. All five buttons share
 * one click handler that dispatches on the button text and relists the files after most actions,
 * so the list and usage line follow each change.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZALLETO;

namespace DorroBex
{
    /// <summary>
    /// The device's file system: lists FSDirectory with FSUsage, and downloads, uploads and
    /// deletes files through the device's file calls.
    /// </summary>
    public class FileManager : Form
    {
        private readonly DriveOrControllerUI ui;
        private readonly ListView files = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly Label usage = new Label { Dock = DockStyle.Bottom, Height = 20 };

        public FileManager(Main main)
        {
            // Main serves as the DriveOrControllerUI through which every device call goes.
            ui = main;
            Text = "File Manager";
            Size = new System.Drawing.Size(520, 400);
            StartPosition = FormStartPosition.CenterParent;
            files.Columns.Add("Name", 220);
            files.Columns.Add("Size", 80);
            files.Columns.Add("Date", 180);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            foreach (string s in new string[] { "Refresh", "Download", "Upload", "Delete", "Close" })
            {
                Button b = new Button { Text = s };
                b.Click += Button_Click;
                buttons.Controls.Add(b);
            }
            Controls.Add(files);
            Controls.Add(usage);
            Controls.Add(buttons);
            // The first listing happens on Load, once the form is about to be shown.
            Load += (sender, e) => Refresh_Files();
        }

        private void Refresh_Files()
        {
            files.Items.Clear();
            foreach (FSDIR d in ui.DriveOrController.FSDirectory())
            {
                files.Items.Add(new ListViewItem(new string[] { d.FileName, d.LengthInBytes.ToString(), d.Stamp.ToString() }));
            }
            FSUSE use = ui.DriveOrController.FSUsage();
            // With 3 files, 120K free and 512K total this reads "3 file(s), 120K free of 512K".
            usage.Text = files.Items.Count + " file(s), " + use.FreeInK + "K free of " + use.TotalInK + "K";
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item is selected; null means none.
            string selected = files.SelectedItems.Count == 1 ? files.SelectedItems[0].Text : null;
            switch ((sender as Button).Text)
            {
                case "Download":
                    if (selected == null) return;
                    using (SaveFileDialog save = new SaveFileDialog { FileName = selected })
                    {
                        if (save.ShowDialog(this) == DialogResult.OK)
                        {
                            // The file's bytes come back from the device in one call and are
                            // written whole to the chosen path.
                            File.WriteAllBytes(save.FileName, ui.DriveOrController.DownloadFile(selected));
                        }
                    }
                    break;
                case "Upload":
                    using (OpenFileDialog open = new OpenFileDialog())
                    {
                        if (open.ShowDialog(this) == DialogResult.OK
                            && ui.DriveOrController.UploadFile(Path.GetFileName(open.FileName), File.ReadAllBytes(open.FileName)))
                        {
                            DorroBexUtil.Error("Could not upload " + open.FileName);
                        }
                    }
                    break;
                case "Delete":
                    // Delete needs a selection and a Yes answer before the device call.
                    if (selected == null) return;
                    if (DorroBexUtil.getYesNo("Delete " + selected + "?") == DialogResult.Yes && !ui.DriveOrController.DeleteFile(selected))
                    {
                        DorroBexUtil.Error("Could not delete " + selected);
                    }
                    break;
                case "Close":
                    Close();
                    // Close returns before the relist; Refresh has no case of its own and reaches
                    // the relist below.
                    return;
            }
            // Download, Upload and Delete relist even after a cancelled dialog.
            Refresh_Files();
        }
    }
}
