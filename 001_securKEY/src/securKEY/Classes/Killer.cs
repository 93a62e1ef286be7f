using System;
using System.IO;

namespace securKEY.Classes
{
    /// <summary>
    /// Wipes a file by overwriting its contents several times with random text before deleting it.
    /// </summary>
    class Killer
    {
        public FileInfo File;

        /// <summary>
        /// Wipes the file set in the File field. A null File throws inside the try and returns
        /// false.
        /// </summary>
        public bool SafeDelete()
        {
            try
            {
                // Seven passes. Each pass writes 15 GUIDs of 36 characters over the whole file,
                // again and again, so the file keeps its length and no byte of it is left.
                for (int i = 0; i < 7; i++)
                {
                    string src = "";
                    for (int j = 0; j < 15; j++)
                    {
                        src += Guid.NewGuid().ToString();
                    }

                    Overwrite(File.FullName, src);
                }

                // Reached only if all seven writes succeeded. If a write throws, the file stays in
                // place, partly overwritten, and false is returned.
                File.Delete();

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Same wipe for a path. The local variable hides the File field, which is neither read nor
        /// changed.
        /// </summary>
        public bool SafeDelete(string fileName)
        {
            FileInfo File = new FileInfo(fileName);

            try
            {
                for (int i = 0; i < 7; i++)
                {
                    string src = "";
                    for (int j = 0; j < 15; j++)
                    {
                        src += Guid.NewGuid().ToString();
                    }

                    Overwrite(File.FullName, src);
                }

                File.Delete();

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Writes text over the file from its start to its end, repeating it as often as needed,
        /// without truncating it. The open shares nothing, so a file that another program holds
        /// open throws and is left alone.
        /// </summary>
        private static void Overwrite(string path, string text)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.None))
            {
                for (long done = 0; done < fs.Length; done += data.Length)
                    fs.Write(data, 0, (int)Math.Min(data.Length, fs.Length - done));
            }
        }
    }//class
}
