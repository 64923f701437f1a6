/*
 * Schedules a silent install of DirectX\mdxredist.msi, under the folder given as the first
 * argument, by writing a value under the machine-wide RunOnce registry key.
 */
using System;
using Microsoft.Win32;

namespace mDxSetup
{
    class mDxSetup
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Quotes are stripped because the command wraps the path in its own quotes. A missing
            // argument throws here, outside the try.
            string path = args[0].Replace("\"", String.Empty);

            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true);
                // /qn hides all installer UI, and /L* logs everything to mdxredist.log in the same
                // folder.
                registryKey.SetValue("mDxSetup", string.Format("msiexec /qn /i \"{0}\\DirectX\\mdxredist.msi\" /L* \"{0}\\mdxredist.log\"", path));
            }
            catch 
            {
                // Any failure, such as no write access, ends the program quietly with nothing
                // written.
                return;
            }

        }
    }
}
