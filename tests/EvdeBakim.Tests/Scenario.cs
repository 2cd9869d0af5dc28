using System;
using System.IO;
using Xunit;

// The program reads and writes relative to the working directory, which the whole process shares
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvdeBakim.Tests
{
    static class Scenario
    {
        // Enters a fresh working folder holding the shipped scenario file, edited if asked, and
        // the empty output folders
        public static void Enter(Func<string, string> edit = null)
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Docs", "Inputs", "P3_data.txt")))
                root = Path.GetDirectoryName(root);
            string text = File.ReadAllText(Path.Combine(root, "Docs", "Inputs", "P3_data.txt"));

            string dir = Path.Combine(Path.GetTempPath(), "evdebakim_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Docs", "Inputs"));
            Directory.CreateDirectory(Path.Combine(dir, "Docs", "Outputs"));
            Directory.CreateDirectory(Path.Combine(dir, "models_solutions"));
            File.WriteAllText(Path.Combine(dir, "Docs", "Inputs", "P3_data.txt"), edit == null ? text : edit(text));
            Directory.SetCurrentDirectory(dir);
        }
    }
}
