/*
 * Tests that settings load with defaults when no file exists, and that Save followed by Load gives
 * back every value. Each test instance gets its own temporary folder with a GUID in its name, and
 * Dispose deletes that folder and everything in it. xUnit creates a new instance for each test and
 * disposes it afterwards, so no test sees another test's file.
 */
using System;
using System.IO;
using ValbeLia.GalvoTor.Settings;
using Xunit;

namespace GalvoTor.Tests.Program
{
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// The "N" format writes the GUID as 32 hex digits with no hyphens, so the folder name is
        /// unique and works as a path.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "GalvoTorConfig" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Load alone writes nothing, so the folder may not exist when Dispose runs.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadWithNoFileGivesTheDefaults()
        {
            // Neither the folder nor the file exists, so every value is its default: false for the
            // switches and null for the port names.
            var configuration = Configuration.Load(Path.Combine(folder, "Configuration.xml"));

            Assert.False(configuration.AutoUpdateDateTime);
            Assert.False(configuration.EnableIxtador61DataPort);
            Assert.False(configuration.Ixtador61ManualPortSetting);
            Assert.Null(configuration.Ixtador61LastComPort);
            Assert.False(configuration.EnableTympStarDataPort);
            Assert.False(configuration.TympStarManualPortSetting);
            Assert.Null(configuration.TympStarLastComPort);
        }

        [Fact]
        public void SaveThenLoadGivesBackEveryValue()
        {
            // The file's folder does not exist yet: Save creates it.
            var path = Path.Combine(folder, "GalvoTor", "Configuration.xml");
            var configuration = Configuration.Load(path);
            configuration.AutoUpdateDateTime = true;
            configuration.EnableIxtador61DataPort = true;
            configuration.Ixtador61ManualPortSetting = true;
            configuration.Ixtador61LastComPort = "COM5";
            configuration.EnableTympStarDataPort = true;
            configuration.TympStarManualPortSetting = true;
            configuration.TympStarLastComPort = "COM7";
            configuration.Save();

            // A second Load on the same path reads the values from the saved file, not from the
            // object set above.
            var loaded = Configuration.Load(path);

            Assert.True(loaded.AutoUpdateDateTime);
            Assert.True(loaded.EnableIxtador61DataPort);
            Assert.True(loaded.Ixtador61ManualPortSetting);
            Assert.Equal("COM5", loaded.Ixtador61LastComPort);
            Assert.True(loaded.EnableTympStarDataPort);
            Assert.True(loaded.TympStarManualPortSetting);
            Assert.Equal("COM7", loaded.TympStarLastComPort);
        }
    }
}
