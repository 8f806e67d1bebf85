using System;
using System.IO;
using RC;
using UnityEngine;
using Xunit;

namespace Tests {
    public class MenuTests : MenuTest {
        [Fact]
        public void Explore() {
            var f = Environment.GetEnvironmentVariable("EXPLORE");
            if (f == null) return;
            StartMenu(() => { var p = Environment.GetEnvironmentVariable("EXPLORE_PREFS"); if (p != null) foreach (var kv in p.Split(';')) PlayerPrefs.SetInt(kv.Split('=')[0], int.Parse(kv.Split('=')[1])); });
            foreach (var line in File.ReadAllLines(f)) {
                if (line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (line.StartsWith("cs ")) { continue; }
                Host.Program.Command(line);
            }
            foreach (var e in Errors) Console.WriteLine("ERR " + e);
        }
    }
}
