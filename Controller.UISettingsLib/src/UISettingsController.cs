using Contract.Common;
using Controller.BaseController;
using Controller.UISettingsLib.Commands;
using Common.Configurator;
using Common.Internal;
using Contract.UISettingsLib;
using System.Web.Http;
using Common.MacroLib;

namespace Controller.UISettingsLib
{
    /// <summary>
    /// A UISettingsController class to handle request for UISettings feature.
    /// </summary>
    public class UISettingsController : BaseBasicFeatureController<UISettingsCommandFactory>
    {
        #region private field

        /// <summary>
        /// MacroManager reference used to read and change the macro scripts for UISettings
        /// </summary>
        private readonly IMacroManager _macroManager;

        #endregion

        /// <summary>
        /// UISettings Controller 
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="manager"></param>
        /// <param name="macroManager"></param>
        /// <param name="factory"></param>
        public UISettingsController(ITextLogger logger, IConfiguratorManager manager, IMacroManager macroManager, ICommandFactory<UISettingsCommandFactory> factory)
            : base(logger, manager, factory)
        {
            _macroManager = macroManager;
        }


        /// <summary>
        /// Gets the collection of all UISettings available in the current
        /// deployment
        /// </summary>
        /// <returns></returns>
        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            // The first type argument is the feature and the second is the result shape, matching
            // the factory's GetAllUISettingsCommand.
            return DoGetAll<Contract.UISettingsLib.UISettings, System.Collections.Generic.List<Contract.UISettingsLib.UISettings>>();
        }

        /// <summary>
        /// Gets the UISettings for the given device.
        /// </summary>
        /// <param name="handle"> </param>
        /// <returns></returns>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // Whatever FindDevice returns, including no match, is passed on unchanged. The base
            // class decides the response for an unknown handle.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<Contract.UISettingsLib.UISettings, Contract.UISettingsLib.UISettings>(device);
        }

        /// <summary>
        /// Updates the UISettings for the given device.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]Contract.UISettingsLib.UISettings item)
        {
            return DoPutByFeature<Contract.UISettingsLib.UISettings, bool>(item);
        }

        /// <summary>
        /// Adds a new UISettings for given device.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [ActionName("addbyfeature")]
        public IHttpActionResult Post([FromBody]Contract.UISettingsLib.UISettings item)
        {
            return AddByFeature<Contract.UISettingsLib.UISettings, bool>(item);
        }

        /// <summary>
        /// Removes the UISettings for the given device.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [ActionName("deletebyfeature")]
        public IHttpActionResult PostDeleteUISettings([FromBody]Contract.UISettingsLib.UISettings item)
        {
            return DeleteByFeature<Contract.UISettingsLib.UISettings, bool>(item);
        }

        /// <summary>
		/// Gets the Macro UISettings
		/// </summary>
		/// <returns></returns>
        [ActionName("getmacrouisettings")]
        public IHttpActionResult GetMacro()
        {
            var item = new Contract.UISettingsLib.UISettings();
            // Get fills the item through ref. A missing macro manager or a false result both give
            // 500, never an empty 200.
            if (_macroManager != null && _macroManager.Get(ref item))
                return Ok(item);
            return InternalServerError();
        }

        /// <summary>
        /// Updates the Macro script for UISettings.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [ActionName("putmacrouisettings")]
        public IHttpActionResult PutMacro([FromBody]Contract.UISettingsLib.UISettings item)
        {
            // A missing or unparsable body binds to null and is reported as 500, not as a bad
            // request.
            if (item != null && _macroManager.Set(item))            
                return Ok(true);            
            return InternalServerError();
        }

        /// <summary>
		/// Adds a new Macro script for UISettings.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		[ActionName("addmacrouisettings")]
        public IHttpActionResult PostAddMacro([FromBody]Contract.UISettingsLib.UISettings item)
        {
            // Add may replace the item through ref, but the replaced item is not returned. The
            // client only receives true.
            if (item != null && _macroManager.Add(ref item))  
                return Ok(true);            
            return InternalServerError();
        }

        /// <summary>
        /// Removes the Macro script for UISettings.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [ActionName("deletemacrouisettings")]
        public IHttpActionResult PostDeleteMacro([FromBody]Contract.UISettingsLib.UISettings item)
        {
            // Delete uses the same failure rule as the other macro actions: any false result gives
            // 500.
            if (item != null && _macroManager.Delete(item))          
                return Ok(true);            
            return InternalServerError();
}
    }
}
