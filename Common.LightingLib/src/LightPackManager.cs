/*
 * Moves lighting packs between the resolver with Id 0 and zip archives ending in ".ChromaEffects",
 * using one temp folder as the staging area. Export methods clear that folder, write each chosen
 * pack into it through the server writer under the pack's Guid, then zip the folder. Import
 * methods clear it, extract an archive into it and read each file back through the same writer.
 * ImportLightPack saves every readable pack at once, while GetAllLightingPac only lists them and
 * leaves the extracted files for ImportMultipleLightPac to save chosen ones by Guid;
 * ImportLightPack and each export method wipe the folder, so none of them may run between that
 * pair. Most failures are logged and reported as false or an empty list.
 */
namespace Common.LightingLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;

    using Common.Internal;
    using Common.Storage;

    using Contract.LightingEffectsLib;

    /// <summary>
    /// Light pack manager class.
    /// </summary>
    public class LightPackManager : ILightPackManager
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ITextLogger _logger = null;

        /// <summary>
        /// server data writer reader.
        /// </summary>
        private readonly IServerWriter _server = null;

        /// <summary>
        /// resolver.
        /// </summary>
        private readonly IDataLightingResolver _resolver = null;

        /// <summary>
        /// The wxtension.
        /// </summary>
        private const string _extension = ".ChromaEffects";

        /// <summary>
        /// The output directory.
        /// </summary>
        private readonly string _outputDirectory = Path.Combine(Path.GetTempPath(), "LightPac");

        /// <summary>
        /// Initializes a new instance of the <see cref="LightPackManager"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="server">The server.</param>
        /// <param name="resolvers">The resolvers.</param>
        public LightPackManager(ITextLogger logger, IServerWriter server, IEnumerable<IDataLightingResolver> resolvers)
        {
            this._logger = logger;
            this._server = server;
            // Every method works through this one resolver; if no resolver with Id 0 is injected,
            // the field stays null and any call that reaches it throws.
            this._resolver = resolvers.FirstOrDefault(resolver => resolver.Id == 0);
        }

        /// <summary>
        /// Import light pack file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>Flag of success.</returns>
        public bool ImportLightPack(string filePath)
        {
            var fileInfo = new FileInfo(filePath);

            // FileInfo is built before this check only to supply Name and Extension for messages,
            // so a missing file reports the missing-file error rather than the extension error.
            if (!File.Exists(filePath))
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"{fileInfo.Name} file does not exist"}");
                return false;
            }

            // The comparison is ordinal and case-sensitive, so "pack.chromaeffects" is rejected
            // while "pack.ChromaEffects" passes.
            if (fileInfo.Extension != _extension)
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Please select only {_extension} file"}");
                return false;
            }

            try
            {
                // Clearing the folder first keeps files from earlier calls out of this import, and
                // ExtractToDirectory would throw if a file it extracts already exists there.
                if (Directory.Exists(this._outputDirectory))
                {
                    Directory.Delete(this._outputDirectory, true);
                }

                // ExtractToDirectory creates the folder again and throws if the archive is unreadable;
                // the exception is logged and false is returned.
                ZipFile.ExtractToDirectory(filePath, this._outputDirectory);
            }
            catch (Exception ex)
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex}");
                return false;
            }

            var directoryInfo = new DirectoryInfo(this._outputDirectory);

            // GetFiles lists only the top level of the folder, so files in subfolders of the
            // archive are ignored.
            foreach (var file in directoryInfo.GetFiles())
            {
                var item = new LightingEffects();

                // The name up to the first dot is passed as the key, so "abc.xml" is read as "abc"
                // and "a.b.xml" as "a". Files the writer cannot read are skipped without a log
                // entry.
                if (this._server.Read(file.DirectoryName, file.Name.Split('.')[0], ref item))
                {
                    // The pack is saved with its Guid cleared to Guid.Empty instead of the Guid
                    // stored in the archive.
                    item.Guid = Guid.Empty;
                    var isSaved = this._resolver.SaveLightPac(item);

                    // The loop stops at the first failed save; packs saved before it stay saved,
                    // so false can follow a partial import.
                    if (!isSaved)
                    {
                        this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Error while importing lightpac {item.Name} in zip file"}");
                        return false;
                    }
                }
            }
            
            // This is also returned when the archive held no readable pack.
            return true;
        }

        /// <summary>
        /// Export Lightpac.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="exportPath">The export path</param>
        /// <returns>Flag of success.</returns>
        public bool ExportLightPac(Guid id, string exportPath)
        {
            try
            {
                // Any comes before Single so a missing id gets its own message; Single still
                // throws if two packs share the id, and the catch turns that into false.
                if (!this._resolver.LightPacks.Any(x => x.Guid.Equals(id)))
                {
                    this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Lightpac {id} does not exist"}");
                    return false;
                }

                var lightPac = this._resolver.LightPacks.Single(x => x.Guid.Equals(id));

                // Clearing the folder keeps packs staged by earlier calls out of this archive,
                // which should hold only this pack.
                if (Directory.Exists(this._outputDirectory))
                {
                    Directory.Delete(this._outputDirectory, true);
                }

                var isSaved = this._server.Write(this._outputDirectory, lightPac.Guid.ToString(), lightPac);

                if (!isSaved)
                {
                    this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {"write lighting pack to temp folder failed"}");
                    return false;
                }

                // The archive is placed inside exportPath and named with the current tick count,
                // as in "LightPac_<ticks>.ChromaEffects", so repeated exports rarely meet an
                // existing file, which CreateFromDirectory would refuse.
                ZipFile.CreateFromDirectory(this._outputDirectory, Path.Combine(exportPath, "LightPac_" + DateTime.Now.Ticks + _extension));
                return true;
            }
            catch (Exception ex)
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex}");
                return false;
            }
        }

        /// <summary>
        /// Export all light pac.
        /// </summary>
        /// <param name="exportPath">The export path</param>
        /// <returns>Flag of success.</returns>
        public bool ExportAllLightPac(string exportPath)
        {
            var retVal = true;

            if (Directory.Exists(this._outputDirectory))
            {
                Directory.Delete(this._outputDirectory, true);
            }

            // Any exception from deleting or writing reaches the caller.
            foreach (var item in this._resolver.LightPacks)
            {
                // If another pack shares this Guid, Single below throws, and that exception also
                // reaches the caller.
                if (!this._resolver.LightPacks.Any(x => x.Guid.Equals(item.Guid)))
                {
                    this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Lightpac {item.Guid} does not exist"}");
                    return false;
                }

                var lightPac = this._resolver.LightPacks.Single(x => x.Guid.Equals(item.Guid));

                // All packs go into the one temp folder, so the archive holds one file per pack.
                var isSaved = this._server.Write(this._outputDirectory, lightPac.Guid.ToString(), lightPac);

                if (!isSaved)
                {
                    this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {"write lighting pack to temp folder failed"}");
                    return false;
                }
            }

            // If there are no packs nothing is written, and CreateFromDirectory throws when the
            // temp folder does not exist; that is logged and false is returned.
            try
            {
                ZipFile.CreateFromDirectory(this._outputDirectory, Path.Combine(exportPath, "LightPac_" + DateTime.Now.Ticks + _extension));
                retVal = true;
            }
            catch (Exception ex)
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex}");
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Export multiple light pac.
        /// </summary>
        /// <param name="lightingPacs">The files.</param>
        /// <param name="exportFilePath">The file path.</param>
        /// <returns>Flag of success of method.</returns>
        public bool ExportMultipleLightPac(List<Guid> lightingPacs, string exportFilePath)
        {
            var retVal = true;

            // Unlike the other exports, exportFilePath is the full archive path, and only its
            // extension is checked.
            var fileInfo = new FileInfo(exportFilePath);

            if (fileInfo.Extension != _extension)
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Please select only {_extension} file"}");
                return false;
            }

            try
            {
                if (Directory.Exists(this._outputDirectory))
                {
                    Directory.Delete(this._outputDirectory, true);
                }

                // With an empty list nothing is written and the folder does not exist, so
                // CreateFromDirectory throws and false is returned.
                foreach (var id in lightingPacs)
                {
                    if (!this._resolver.LightPacks.Any(x => x.Guid.Equals(id)))
                    {
                        this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Lightpac {id} does not exist"}");
                        // Returning here leaves the packs written so far in the temp folder and
                        // creates no archive.
                        return false;
                    }

                    var lightPac = this._resolver.LightPacks.Single(x => x.Guid.Equals(id));

                    var isSaved = this._server.Write(this._outputDirectory, lightPac.Guid.ToString(), lightPac);

                    if (!isSaved)
                    {
                        this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {"write lighting pack to temp folder failed"}");
                        return false;
                    }
                }

                // An existing archive at the target is deleted first because CreateFromDirectory
                // throws when the destination file exists, so this export overwrites it.
                if (File.Exists(exportFilePath))
                {
                    File.Delete(exportFilePath);
                }

                ZipFile.CreateFromDirectory(this._outputDirectory, exportFilePath);
            }
            catch (Exception ex)
            {
                // Only the message is logged here, while the other methods log the whole
                // exception.
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Import multiple light pac.
        /// </summary>
        /// <param name="lightingPacs">The lighting packs.</param>
        /// <returns>return flase in case of exception or error.</returns>
        public bool ImportMultipleLightPac(List<Guid> lightingPacs)
        {
            // A null list returns false without a log entry; an empty list returns true having
            // saved nothing.
            if (lightingPacs == null)
            {
                return false;
            }

            foreach (var lightPac in lightingPacs)
            {
                // This reads from the folder GetAllLightingPac extracted and expects each pack as
                // "<guid>.xml", with the Guid in its default hyphenated form such as
                // "3f2504e0-4f89-11d3-9a0c-0305e82c3301.xml".
                var file = Path.Combine(this._outputDirectory, lightPac + ".xml");
                var fileInfo = new FileInfo(file);

                if (!File.Exists(file))
                {
                    this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"{fileInfo.Name} file does not exist"}");
                    return false;
                }

                var data = new LightingEffects();

                // As in ImportLightPack, an unreadable file is skipped silently and the saved pack
                // gets Guid.Empty.
                if (this._server.Read(fileInfo.DirectoryName, fileInfo.Name.Split('.')[0], ref data))
                {
                    data.Guid = Guid.Empty;
                    var isSaved = this._resolver.SaveLightPac(data);

                    // The first failed save ends the loop; packs saved before it remain saved.
                    if (!isSaved)
                    {
                        this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Error while importing lightpac {data.Name} in zip file"}");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets all lighting pac.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>return list of lightpac in case of exception or error.</returns>
        public List<LightingEffects> GetAllLightingPac(string filePath)
        {
            // Every early failure returns this list empty, so callers cannot tell a failure from
            // an archive without packs except through the log.
            var list = new List<LightingEffects>();

            var fileInfo = new FileInfo(filePath);

            if (!File.Exists(filePath))
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"{fileInfo.Name} file does not exist"}");
                return list;
            }

            if (fileInfo.Extension != _extension)
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Please select only {_extension} file"}");
                return list;
            }

            try
            {
                // The same clear-then-extract step as ImportLightPack; ExtractToDirectory would
                // throw on files left from an earlier call.
                if (Directory.Exists(this._outputDirectory))
                {
                    Directory.Delete(this._outputDirectory, true);
                }

                ZipFile.ExtractToDirectory(filePath, this._outputDirectory);
            }
            catch (Exception ex)
            {
                this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex}");
                return list;
            }

            var directoryInfo = new DirectoryInfo(this._outputDirectory);

            // The extracted files stay in the folder after this returns, which is what
            // ImportMultipleLightPac later reads.
            foreach (var file in directoryInfo.GetFiles())
            {
                var item = new LightingEffects();

                if (this._server.Read(file.DirectoryName, file.Name.Split('.')[0], ref item))
                {
                    // A pack with a null or empty Name is logged and left out of the list, so its
                    // message shows an empty name.
                    if (string.IsNullOrEmpty(item.Name))
                    {
                        this._logger.Error($"{MethodBase.GetCurrentMethod().Name}: {$"Error while get lightpac {item.Name} in zip file"}");
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
            }

            return list;
        }
    }
}
