using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Tests
{
    /// <summary>
    /// A fresh device for one test: OKEY_DEVICE points at a new empty file in a scratch folder.
    /// </summary>
    public sealed class Device : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "sk" + Guid.NewGuid().ToString("N"));

        public Device()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "device"), "");
            Environment.SetEnvironmentVariable("OKEY_DEVICE", Path.Combine(Folder, "device"));
            securKEY.Program.lang = "en-US";
        }

        public Device Write(string slot, string value)
        {
            Oky.OD_WriteProtectedMemory("", slot, value, "", "", "RW");
            return this;
        }

        public string Read(string slot)
        {
            return Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory("", slot, "", ""));
        }

        /// <summary>
        /// Master key (slots 1-2), MKA (3-4) and slot 10, as a device in use holds them.
        /// </summary>
        public Device WithKeys()
        {
            return Write("1", "0123456789ABCDEF").Write("2", "FEDCBA9876543210").Write("3", "1111222233334444")
                .Write("4", "5555666677778888").Write("10", "A1B2C3D4E5F60718");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("OKEY_DEVICE", null);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
