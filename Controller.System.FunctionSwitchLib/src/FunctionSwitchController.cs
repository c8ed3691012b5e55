/*
 * Exposes function switches over HTTP. The package registers the command factory with
 * SimpleInjector so the controller can be constructed with it. Each controller action calls a
 * generic base helper with fixed FunctionSwitch type arguments. The factory given to the base maps
 * get-all, get and put to the matching command classes and throws for post and delete.
 */
using Common.Configurator;
using Common.Internal;
using System.Collections.Generic;
using System.Web.Http;
using SimpleInjector;
using SimpleInjector.Packaging;

using Contract.Common;
using Contract.System.FunctionSwitchLib;
using Controller.BaseController;
using Controller.System.FunctionSwitchLib.Commands;

namespace Controller.System.FunctionSwitchLib
{
    public class FunctionSwitchControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // The interface is closed over the factory's own type, which is exactly what the
            // controller constructor asks for.
            container.Register<ICommandFactory<FunctionSwitchCommandFactory>, FunctionSwitchCommandFactory>();
        }
    }

    public class FunctionSwitchCommandFactory : ICommandFactory<FunctionSwitchCommandFactory>
    {
        private readonly ITextLogger _logger;

        public FunctionSwitchCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature
        {
            // The `as` cast yields null rather than throwing when TFeature or TResult differ from
            // FunctionSwitch and List<FunctionSwitch>.
            return new GetAllActiveFunctionSwitchCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // A parameter that is not a Device becomes null here and is passed on as the command's
            // device.
            return new GetActiveFunctionSwitchCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new global::System.NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // The cast to FunctionSwitch gives null for any other parameter type, and the result
            // cast needs TResult to be bool.
            return new PutActiveFunctionSwitchCommand(_logger, parameter as Contract.System.FunctionSwitchLib.FunctionSwitch) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new global::System.NotSupportedException();
        }
    }

    public class FunctionSwitchController : BaseAdvancedFeatureController<FunctionSwitchCommandFactory>
    {
        public FunctionSwitchController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<FunctionSwitchCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<Contract.System.FunctionSwitchLib.FunctionSwitch, List<Contract.System.FunctionSwitchLib.FunctionSwitch>>();
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The handle is resolved to a device first, because the get command is built from a
            // Device, not a handle.
            var device = _manager.FindDevice(handle);

            return DoGetByDevice<Contract.System.FunctionSwitchLib.FunctionSwitch,
                                 Contract.System.FunctionSwitchLib.FunctionSwitch>(device);
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]Contract.System.FunctionSwitchLib.FunctionSwitch item)
        {
            // bool matches the put command's result type, so the factory's cast does not return
            // null.
            return DoPutByFeature<Contract.System.FunctionSwitchLib.FunctionSwitch, bool>(item);
        }
    }
}
