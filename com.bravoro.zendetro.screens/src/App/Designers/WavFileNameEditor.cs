/*
 * Sets up the file-picker editor for a file-name property so it lists WAV files first and also
 * accepts names of files that do not exist yet.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace App.Designers
{
    internal class WavFileNameEditor : FileNameEditor
    {
        protected override void InitializeDialog(OpenFileDialog ofd)
        {
            ofd.CheckFileExists = false;
            ofd.Filter = "Wav files (*.wav)|*.wav|All files (*.*)|*.*";
        }
    }
}
