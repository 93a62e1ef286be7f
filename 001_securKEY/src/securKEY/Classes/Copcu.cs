/*
 * A timer started by the constructor fires every second. Each tick lists the files at the top of
 * the temp folder named tmp* and then *.tmp, and shreds each one with Killer.SafeDelete.
 * SafeDelete returns false on failure instead of throwing.
 */
using System;
using System.Timers;

namespace securKEY.Classes
{
    class Copcu
    {
        public Copcu()
        {
            System.Timers.Timer myTimer = new System.Timers.Timer(interval: 1000);
            myTimer.Elapsed += new ElapsedEventHandler(Calis);
            myTimer.Enabled = true;
        }

        public void Calis(Object source, System.Timers.ElapsedEventArgs e)
        {
            Killer k = new Killer();

            var filesTmp = System.IO.Directory.GetFiles(System.IO.Path.GetTempPath(), "tmp*.*",
                                                     System.IO.SearchOption.TopDirectoryOnly);

            foreach (string x in filesTmp)
            {
                k.SafeDelete(x);
            }

            // This list is taken after the first loop, so a file like tmp1.tmp that was already
            // deleted there is not found again.
            var filesTmp2 = System.IO.Directory.GetFiles(System.IO.Path.GetTempPath(), "*.tmp",
                                                     System.IO.SearchOption.TopDirectoryOnly);

            foreach (string x in filesTmp2)
            {
                k.SafeDelete(x);
            }

        }
    }
}
