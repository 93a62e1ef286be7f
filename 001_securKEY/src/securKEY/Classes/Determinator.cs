/*
 * Classifies a file by its last three bytes. Setting File opens the file read-only, reads those
 * bytes and stores the result in FileStatus. Three fixed byte patterns, which differ only in their
 * first byte, each give a protected status. Any other bytes give isDecrypted, an empty file gives
 * isNull, and any exception gives isOccupied.
 */
using System;
using System.Linq;
using System.IO;

namespace securKEY.Classes
{
    class Determinator
    {
        protected FileInfo FFile;

        public SYRIVO.securKEY.Classes.FileStatus FileStatus;

        public FileInfo File
        {
            get 
            {
                return FFile;
            }
            set 
            { 
                FFile = value;
                // The status is read only here, so a file changed afterwards keeps its old
                // FileStatus until File is set again.
                FileStatus = ReadStatus();
            }
        }


        private SYRIVO.securKEY.Classes.FileStatus ReadStatus()
        {
            try
            {

                byte[] EncryptInd = new byte[3];
                BinaryReader br;
                // Only read, sharing reading, so a read-only file or one another process reads
                // is looked at too. One that another process writes throws and reports isOccupied.
                using (br = new BinaryReader(System.IO.File.Open(File.FullName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // Seeks to three bytes before the end, or to 0 for shorter files, so a 10-byte
                    // file yields bytes 7 to 9.
                    br.BaseStream.Seek(Math.Max(0, br.BaseStream.Length - 3), SeekOrigin.Begin);
                    EncryptInd = br.ReadBytes(3);
                }
                br.Close();

                // Only a 0-byte file is empty here. A 1- or 2-byte file passes on, and its missing
                // index throws below.
                if (EncryptInd.Length == 0)
                {
                    return SYRIVO.securKEY.Classes.FileStatus.isNull;
                }
                else
                {
                    if (EncryptInd[0] == 75 && EncryptInd[1] == 69 && EncryptInd[2] == 89)
                    {
                        return SYRIVO.securKEY.Classes.FileStatus.isEncrypted;
                    }
                    else 
                    {
                        if (EncryptInd[0] == 80 && EncryptInd[1] == 69 && EncryptInd[2] == 89)
                        {
                            return SYRIVO.securKEY.Classes.FileStatus.isWebbed;
                        }
                        else
                        {
                            if (EncryptInd[0] == 77 && EncryptInd[1] == 69 && EncryptInd[2] == 89)
                            {
                                return SYRIVO.securKEY.Classes.FileStatus.isbyMailed;
                            }
                            else
                            {
                                return SYRIVO.securKEY.Classes.FileStatus.isDecrypted;
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                // Reached on any exception: a missing file, a null File, another process writing
                // the file, or the short-file index above.
                return SYRIVO.securKEY.Classes.FileStatus.isOccupied;
            }
        }

    }//class
}
