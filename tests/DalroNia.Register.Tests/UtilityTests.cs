/*
 * Runs the Utility executable under mono in a child process with MONO_REGISTRY_PATH pointing at a
 * temp folder, then reads back what it wrote from the values.xml files that mono's file-based
 * registry keeps under LocalMachine. Each test calls Run, checks the exit code, then checks stored
 * values through Value, and Dispose deletes the folder afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalroNia.Register.Tests
{
    /// <summary>
    /// Runs the Utility as the installer does, in its own process, against a registry folder of
    /// the test's own (MONO_REGISTRY_PATH).
    /// </summary>
    public class UtilityTests : IDisposable
    {
        private const string StationKey = "software/dalronia/register";
        /// <summary>
        /// A new Guid per instance, and xUnit builds a new instance for each test, so no test sees
        /// another's registry values.
        /// </summary>
        private readonly string registry = Path.Combine(Path.GetTempPath(), "dalronia-reg-" + Guid.NewGuid());

        public void Dispose()
        {
            if (Directory.Exists(registry))
                Directory.Delete(registry, true);
        }

        private int Run(params string[] args)
        {
            string dir = Path.GetDirectoryName(typeof(UtilityTests).Assembly.Location);
            // Arguments are joined with plain spaces and no quoting, so a value with spaces or
            // quotes must be passed already quoted, as the browser emulation test does.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "DalroNia.Register.Utility.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (var process = Process.Start(start))
            {
                // Closing stdin and draining stdout before WaitForExit keeps the child from
                // waiting for input or stalling on a full output pipe.
                process.StandardInput.Close();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private string Value(string key, string name)
        {
            // The key path becomes nested folders under LocalMachine, and Value returns null when
            // the key was never written.
            string file = Path.Combine(registry, "LocalMachine", key, "values.xml");
            if (!File.Exists(file))
                return null;
            // Takes the first value element whose name attribute matches, or null when none does.
            return XDocument.Load(file).Root.Elements("value").FirstOrDefault(o => (string)o.Attribute("name") == name)?.Value;
        }

        [Fact]
        public void CreateStationID_StoresANewGuid_AndRefusesToOverwriteIt()
        {
            Assert.Equal(0, Run("/createStationID"));
            string stationId = Value(StationKey, "POSStationID");
            Assert.True(Guid.TryParse(stationId, out _));

            // 5000, as a Unix exit status keeps it (its low byte).
            Assert.Equal(5000 & 0xFF, Run("/createStationID"));
            Assert.Equal(stationId, Value(StationKey, "POSStationID"));
        }

        [Fact]
        public void MigrateStationID_StoresTheGivenGuid_AndFailsOnAMalformedOne()
        {
            // A malformed Guid fails with the same exit code as a refused overwrite and stores
            // nothing.
            Assert.Equal(5000 & 0xFF, Run("/migrateStationID", "not-a-guid"));
            Assert.Null(Value(StationKey, "POSStationID"));

            const string legacy = "0f8fad5b-d9cb-469f-a165-70867728950e";
            Assert.Equal(0, Run("/migrateStationID", legacy));
            Assert.Equal(legacy, Value(StationKey, "POSStationID"));
        }

        [Fact]
        public void EnsureStationID_CreatesOneOnlyWhenNoneExists()
        {
            Assert.Equal(0, Run("/ensureStationID"));
            string stationId = Value(StationKey, "POSStationID");
            Assert.NotNull(stationId);

            // A second run still exits with 0 and keeps the first id instead of replacing it.
            Assert.Equal(0, Run("/ensureStationID"));
            Assert.Equal(stationId, Value(StationKey, "POSStationID"));
        }

        [Fact]
        public void IeFeatureBrowserEmulation_WritesTheMajorVersionFollowedBy001()
        {
            string ieKey = Path.Combine(registry, "LocalMachine", "software", "microsoft", "internet explorer");
            Directory.CreateDirectory(ieKey);
            // Seeds svcVersion 11.0.9600.19036, so the expected 11001 is the major version 11
            // followed by 001.
            File.WriteAllText(Path.Combine(ieKey, "values.xml"), "<values><value name=\"svcVersion\" type=\"string\">11.0.9600.19036</value></values>");

            Assert.Equal(0, Run("/ieFeatureBrowserEmulation", "\"DalroNia.Register.exe\""));
            Assert.Equal("11001", Value("software/microsoft/internet explorer/main/featurecontrol/feature_browser_emulation", "DalroNia.Register.exe"));
        }

        [Fact]
        public void SetupPosForDotNetLogging_EnablesLoggingToThePath()
        {
            Assert.Equal(0, Run("/setupPosForDotNetLogging", "/var/log/pos"));
            // Enabled is stored as the string "1", and Location keeps the path exactly as given.
            Assert.Equal("1", Value("software/posfor.net/logging", "Enabled"));
            Assert.Equal("/var/log/pos", Value("software/posfor.net/logging", "Location"));
        }
    }
}
