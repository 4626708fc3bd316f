/*
 * Writes string settings to the current user's Software\YoTuPng\Activate key, which is created or
 * opened when an instance is constructed.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.Win32;
namespace YoToPng.Setting
{
    class Registry
    {
        Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\YoTuPng\\Activate");

        public void WriteSetting(string Key,string Setting)
        {
            if (key1 == null)
            {
                return;
            }
            try
            {
                key1.SetValue(Key, Setting);
		
            }
            catch (Exception)
            {
                // A failed write is swallowed, so the caller is not told that nothing was stored.
                return;
            }
            finally
            {
                // The key is closed after the write whether or not it succeeded, and the instance
                // does not reopen it.
                key1.Close();
            }
        }
    }
}
