using System;
using System.IO;
using SYRIVO.securKEY.Classes;

namespace securKEY
{
    class Worker : IDisposable
    {
        public FileInfo File;
        public DestLocation DestLocation;
        public IslemTipi IslemTipi;
        public string RawKey = "";

        public string DoAction()
        {
            return "Error";
        }

        public void Dispose()
        {
        }
    }
}
