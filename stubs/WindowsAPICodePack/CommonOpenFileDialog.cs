// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (Windows API Code Pack, Shell), which no
// package registry here serves. Only the members that Form1 calls; the folder picking itself is
// handed on to System.Windows.Forms.FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog : IDisposable
    {
        private readonly FolderBrowserDialog folderDialog = new FolderBrowserDialog();

        /// <summary>
        /// Ignored: this stub always picks folders, unlike the Code Pack.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        public bool EnsureFileExists { get; set; }

        public string FileName => folderDialog.SelectedPath;

        public CommonFileDialogResult ShowDialog()
        {
            return folderDialog.ShowDialog() == DialogResult.OK ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        public void Dispose()
        {
            folderDialog.Dispose();
        }
    }
}
