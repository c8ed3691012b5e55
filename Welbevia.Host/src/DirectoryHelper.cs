/*
 * File-system helpers. They cover depth-first directory deletion that traces errors, a mirror copy
 * of a whole tree, and two routines that copy into a single target folder and return how many
 * files were copied. CopyDirToBin and CopyFileToBin check or create their folders, then share
 * CopyDirectoryTreeBinaries. That routine copies a file only when it is newer than the target
 * copy, the target copy is missing, or copying is forced.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Welbevia.Host
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Subfolders are deleted depth-first before the recursive Delete of the path itself.
        /// Delete errors are only traced, but a missing path makes GetDirectories throw to the
        /// caller.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            // this is to delete a directory using recursive calling
            foreach (string d in Directory.GetDirectories(path))
            {
                DeleteDirectory(d);
            }

            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
            }
        }

        public static void Copy(string source, string target)
        {
            // Create every directories
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
            {
                // Paths are mapped by replacing the source text with the target text. For example,
                // source C:\a and target C:\b turn C:\a\x into C:\b\x.
                Directory.CreateDirectory(dir.Replace(source, target));
            }

            // Copy all files and replaces any files with the same name
            foreach (string file_name in Directory.GetFiles(source, "*.*", SearchOption.AllDirectories))
            {
                // Files of the same name already in the target are overwritten.
                File.Copy(file_name, file_name.Replace(source, target), true);
            }
        }

        /// <summary>
        /// Returns 0 when the source is missing or the target cannot be created. Otherwise it
        /// returns the number of files copied.
        /// </summary>
        public static uint CopyDirToBin(string source, string target)
        {
            if (!Directory.Exists(source))
                return 0;
            var sourceDir = new DirectoryInfo(source);
            if (!Directory.Exists(target))
                Directory.CreateDirectory(target);
            if (!Directory.Exists(target))
                return 0;
            var targetDir = new DirectoryInfo(target);

            return CopyDirectoryTreeBinaries(sourceDir, targetDir);
        }

        /// <summary>
        /// Takes a file path. Its directory is scanned with the file name as the filter and forcing
        /// on, so every match is copied regardless of timestamps, including same-named files in
        /// subfolders.
        /// </summary>
        public static uint CopyFileToBin(string source, string target)
        {
            string directory = Path.GetDirectoryName(source);
            if (!Directory.Exists(directory))
                return 0;

            var sourceDir = new DirectoryInfo(directory);
            if (!Directory.Exists(target))
                Directory.CreateDirectory(target);
            if (!Directory.Exists(target))
                return 0;
            var targetDir = new DirectoryInfo(target);

            return CopyDirectoryTreeBinaries(sourceDir, targetDir, Path.GetFileName(source), true);
        }

        private static uint CopyDirectoryTreeBinaries(DirectoryInfo source, DirectoryInfo target, string filter = "*.*", bool bForce = false)
        {
            uint count = 0;

            FileInfo[] files = null;
            try
            {
                // On UnauthorizedAccessException, files stays null, so this folder and all its
                // subfolders are skipped and add 0 to the count.
                files = source.GetFiles(filter);
            }
            catch (UnauthorizedAccessException e)
            {
                Trace.TraceError(e.Message);
            }
            if (files != null)
            {
                foreach (var file in files)
                {
                    var overwrite = true;
                    if (File.Exists(Path.Combine(target.FullName, file.Name)))
                    {
                        var targetFile = new FileInfo(Path.Combine(target.FullName, file.Name));
                        // Example: a source written at 10:00 is not copied over a target copy
                        // written at 10:00 or 10:05, unless bForce is set.
                        if (file.LastWriteTime <= targetFile.LastWriteTime)
                        {
                            overwrite = false;
                        }
                    }
                    if (overwrite | bForce)
                    {
                        file.CopyTo(Path.Combine(target.FullName, file.Name), true);
                        count++;
                    }
                }

                foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
                {
                    // The same target is passed down, so files from subfolders land directly in
                    // the target folder instead of in matching subfolders.
                    count += CopyDirectoryTreeBinaries(diSourceSubDir, target, filter, bForce);
                }
            }

            return count;
        }
    }
}
