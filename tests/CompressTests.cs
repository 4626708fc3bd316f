/*
 * Checks that constructing Compress writes default encoder settings when they are missing and
 * reads stored values back into its fields.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace YoToPng.Tests
{
    public class CompressTests
    {
        [Fact]
        public void WritesDefaultsThenReadsStoredSettings()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\YoTuPng\\Activate");
            // Removing all four values forces the defaults to be written; false avoids an
            // exception for a missing value.
            foreach (string name in new[] { "png_speed", "jpg_speed", "webp_bool", "webp_path" })
            {
                key.DeleteValue(name, false);
            }

            new Compress();
            Assert.Equal("3", key.GetValue("png_speed"));
            Assert.Equal("70", key.GetValue("jpg_speed"));
            Assert.Equal("False", key.GetValue("webp_bool"));
            Assert.Equal("", key.GetValue("webp_path"));

            // Stored as the settings window stores them.
            key.SetValue("jpg_speed", Convert.ToString(55.0));
            // Whole doubles format without a fraction, so 55.0 and 12 - 8.0 are stored as "55" and
            // "4".
            key.SetValue("png_speed", Convert.ToString(12 - 8.0));
            // SetValue stores a bool as the text True, the same form as the "False" default.
            key.SetValue("webp_bool", true);
            key.SetValue("webp_path", "webp" + "\\");
            Compress compress = new Compress();
            Assert.Equal("55", compress.jpg_speed);
            Assert.Equal("4", compress.png_speed);
            Assert.True(compress.webp_bool);
            Assert.Equal("webp\\", compress.webp_path);

            key.SetValue("webp_bool", false);
            Assert.False(new Compress().webp_bool);
        }
    }
}
