/*
 * For each command-line argument, reads an uninstaller path and an install directory from a
 * per-product subkey under HKEY_LOCAL_MACHINE, copies the uninstaller into the current working
 * directory, runs that copy with a silent switch against the install directory, waits for it to
 * exit and deletes the copy. Arguments whose key or either value is missing are skipped, and any
 * exception moves on to the next argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Common.Uninstaller
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            foreach(var x in args)
                {
                    var keyPath = @"SOFTWARE\Ixtelin\Welbevia\" + x;                
                    var uninstallerPathKeyName = "UninstallerPath";
                    var installDirKeyName = "InstallDir";
                    RegistryKey key = null;
                    try
                    {
                        key = Registry.LocalMachine.OpenSubKey(keyPath);
                        // Both values must exist; a product with only one of them is skipped
                        // rather than partly handled.
                        if (key == null)
                            continue;
                        if (key.GetValue(uninstallerPathKeyName) == null)
                            continue;
                        if (key.GetValue(installDirKeyName) == null)
                            continue;

                        string uninstallerPath = key.GetValue(uninstallerPathKeyName) as string;
                        string installDirectory = key.GetValue(installDirKeyName) as string;

                        //We need to run the uninstaller from an external location so
                        //any child process we call doesn't get killed when the uninstaller cleans up.
                        string tempPath = Path.Combine(Environment.CurrentDirectory, Path.GetFileName(uninstallerPath));
                        // Overwrite is true, so a copy left by an earlier run does not make
                        // File.Copy throw.
                        File.Copy(uninstallerPath, tempPath, true);

                        var startInfo = new ProcessStartInfo();

                        startInfo.CreateNoWindow = false;
                        startInfo.UseShellExecute = false;
                        // Only the file name is given, so the process is found by search, which
                        // includes the current directory holding the copy.
                        startInfo.FileName = Path.GetFileName(uninstallerPath);
                        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        // With installDirectory C:\App this yields "/S _?=C:\App"; the path is not
                        // quoted.
                        startInfo.Arguments = string.Format("/S _?={0}", installDirectory);

                        try
                        {
                            using (var exeProcess = Process.Start(startInfo))
                            {
                                exeProcess.WaitForExit();
                            }

                            // Reached only if the uninstaller started and exited; a failure in
                            // starting skips the delete and is swallowed by the empty catch.
                            File.Delete(tempPath);
                        }
                        catch { }
                    }
                    catch
                    {
                        continue;
                    }
                    finally
                    {
                        // Runs on every path, including the continue branches, so each opened key
                        // is closed.
                        if (key != null)
                            key.Close();
                    }
                }
            }
    }
}
