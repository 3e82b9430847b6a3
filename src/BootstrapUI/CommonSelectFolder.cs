using System.Windows.Forms;

namespace BrareTra.Common.WPF
{
    /// <summary>
    /// Lets the user pick a folder with the common folder dialog.
    /// </summary>
    public class CommonSelectFolder
    {
        #region Methods

        /// <summary>
        /// Asks the user for a folder.
        /// </summary>
        /// <param name="folder">The folder that the dialog starts at.</param>
        /// <returns>The folder chosen, or null when the user cancels.</returns>
        public string SelectFolder(string folder)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = folder;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        #endregion
    }
}
