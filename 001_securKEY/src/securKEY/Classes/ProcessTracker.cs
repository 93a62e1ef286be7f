using SYRIVO.securKEY.Classes;

namespace securKEY.Classes
{
    class ProcessTracker
    {
        public void P_Start(string path, string rawKey, IslemTipi type, string source)
        {
        }
    }
}
