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
                // Seven passes. Each pass writes 15 GUIDs of 36 characters, 540 characters, plus a
                // line break. WriteAllLines truncates first, so the file ends up the same small
                // size whatever its original length.
                for (int i = 0; i < 7; i++)
                {
                    string src = "";
                    for (int j = 0; j < 15; j++)
                    {
                        src += Guid.NewGuid().ToString();
                    }

                    System.IO.File.WriteAllLines(File.FullName, new string[] { src });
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

                    System.IO.File.WriteAllLines(File.FullName, new string[] { src });
                }

                File.Delete();

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
    }//class
}
