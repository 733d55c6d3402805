/*
 * Base class for the plug-in tests. Each test gets a fresh temporary working folder, a new Host
 * with its player, and console output captured into a buffer. Dispose stops the host and restores
 * the console.
 */
using Example;
using NortaZo.Database;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test: an empty working folder, the plug-in loaded by the example's host with its player, the console read back.
    public abstract class HostTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();
        protected readonly Host Host;

        protected HostTest()
        {
            // A random folder under the system temp path becomes the current directory, so files
            // written relative to it start empty for every test.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Console.SetOut(output);
            Host = new Host();
        }

        protected string Type(string line)
        {
            // Clearing the buffer first makes the return value only this command's output.
            output.GetStringBuilder().Clear();
            Host.Type(line);
            return output.ToString();
        }

        protected static VehicleDatabase Reread()
        {
            var database = new VehicleDatabase();
            database.Reload();
            return database;
        }

        public void Dispose()
        {
            Host.Stop();
            Console.SetOut(console);
        }
    }
}
