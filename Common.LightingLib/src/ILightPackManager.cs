namespace Common.LightingLib
{
    using System;
    using System.Collections.Generic;

    using Contract.LightingEffectsLib;

    /// <summary>
    ///  interface for Light Pack Manager
    /// </summary>
    public interface ILightPackManager
    {
        /// <summary>
        /// Import light pack file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>return flase in case of exception or error</returns>
        bool ImportLightPack(string filePath);

        /// <summary>
        /// Export Lightpac.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="exportPath">The export path</param>
        /// <returns>return flase in case of exception or error</returns>
        bool ExportLightPac(Guid id, string exportPath);

        /// <summary>
        /// Export all light pac.
        /// </summary>
        /// <param name="exportPath">The export path</param>
        /// <returns>return flase in case of exception or error</returns>
        bool ExportAllLightPac(string exportPath);

        /// <summary>
        /// Export multiple light pac.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <param name="exportFilePath">The file path.</param>
        /// <returns>return flase in case of exception or error</returns>
        bool ExportMultipleLightPac(List<Guid> files, string exportFilePath);

        /// <summary>
        /// Import multiple light pac.
        /// </summary>
        /// <param name="lightingPacs">The lighting pac.</param>
        /// <returns>return flase in case of exception or error</returns>
        bool ImportMultipleLightPac(List<Guid> lightingPacs);

        /// <summary>
        /// Gets all lighting pac.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>return list of lightpac in case of exception or error</returns>
        List<LightingEffects> GetAllLightingPac(string filePath);
    }
}
