/*
 * Runs a game scan end to end. The client config gets the host's GameScannerFolder setting, and
 * the host starts in its own app domain. Two executables are written under that folder in
 * CommonApplicationData, the scan is started over HTTP, and the local games list is polled until
 * both names appear. Cleanup stops the host, removes the files, removes the folder only if the
 * test made it, and deletes the temp root.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The game scan with the folder the host's own config (326 App.config) names, through the host
    /// with the game parts (WindowsHostSide) in an app domain of its own.
    /// </summary>
    [Collection("Lighting engine")]
    public class GameScanTests
    {
        [Fact]
        public void StartScanListsTheExecutablesOfTheFolderTheHostConfigNames()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GameScanTests-" + Guid.NewGuid().ToString("N"))).FullName;
            var uri = "http://127.0.0.1:" + ClientTests.FreePort();
            var config = ClientTests.ClientConfig(root, uri);
            // The setting is read from the .config file next to the host assembly and copied
            // unchanged into the client config, so both sides name the same folder.
            var hostConfig = XDocument.Load(typeof(Welbevia.Host.BootStrapper).Assembly.Location + ".config");
            var setting = hostConfig.Root.Element("appSettings").Elements("add").Single(x => (string)x.Attribute("key") == "GameScannerFolder");
            var doc = XDocument.Load(config);
            doc.Root.Element("appSettings").Add(setting);
            doc.Save(config);
            var games = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), (string)setting.Attribute("value"));
            // This is checked before the folder is created, so cleanup removes only a folder that
            // this test made.
            var made = !Directory.Exists(games);
            var exes = new[] { Path.Combine(games, "ScanArena.exe"), Path.Combine(games, "ScanPuzzle.exe") };

            var host = ClientTests.InDomain<WindowsHostSide>(config, "Host");
            host.Start(root);
            try
            {
                Directory.CreateDirectory(games);
                foreach (var exe in exes)
                    File.WriteAllBytes(exe, new byte[] { 0x4D, 0x5A });

                using (var http = new HttpClient())
                {
                    Assert.Equal("true", http.GetStringAsync(uri + "/api/GameManager/startscan").Result);
                    var listed = "";
                    // Polls at most 100 times at 50 ms, about five seconds in all, and stops early
                    // once both quoted names are in the list.
                    for (int i = 0; i < 100 && !(listed.Contains("\"ScanArena\"") && listed.Contains("\"ScanPuzzle\"")); i++)
                    {
                        Thread.Sleep(50);
                        listed = http.GetStringAsync(uri + "/api/GameManager/getalllocalgames").Result;
                    }
                    Assert.Contains("\"DisplayName\":\"ScanArena\"", listed);
                    Assert.Contains("\"DisplayName\":\"ScanPuzzle\"", listed);
                }
            }
            finally
            {
                host.Stop();
                foreach (var exe in exes.Where(File.Exists))
                    File.Delete(exe);
                if (made && Directory.Exists(games))
                    Directory.Delete(games);
                Directory.Delete(root, true);
            }
        }
    }
}
