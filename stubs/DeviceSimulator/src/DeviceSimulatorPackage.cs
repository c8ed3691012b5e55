// Stand-in for the device driver plug-ins (not in the repo): registers the simulated devices'
// enumerator (also the host's device detection service), the in-memory device feature resolvers
// and the simulated mouse's and headset's configurators. The host loads it from the runtime Bin
// folder like any other package.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
using Common.Storage;
using Common.ZentevikSensorCalibrationDataLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace DeviceSimulator
{
    public class DeviceSimulatorPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Device memory and the native enumerator are single instances, so every resolver and
            // every caller of Plug/Unplug sees the same devices. The enumerator is also the device
            // service the host's detection thread (326) hands its plug and unplug notifications to.
            container.Register<SimulatedDeviceMemory>(Lifestyle.Singleton);
            var managerRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedDeviceDetectionManager>(container);
            container.AddRegistration(typeof(SimulatedDeviceDetectionManager), managerRegistration);
            container.AddRegistration(typeof(IDeviceDetectionManager), managerRegistration);
            container.AddRegistration(typeof(Common.Host.IDeviceDetectionService), managerRegistration);

            // The device modules. Every one is a fallback, so a package bringing a real one wins
            // whatever order the packages load in: a single service is served only when no package
            // registered one, and in a collection the simulated module comes after the registered
            // ones. Collection consumers pick the first entry whose Id is the device's Product_ID,
            // else the first with Id 0; the simulated modules have Id 0.
            var lastInCollection = new Dictionary<Type, Registration>();
            var mappingsRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedMappingsResolver>(container);
            lastInCollection[typeof(Common.MappingsLib.IDeviceMappingsResolver)] = mappingsRegistration;
            lastInCollection[typeof(Common.MappingsLib.IDeviceMappingsFunctionLock)] = mappingsRegistration;
            var systemRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedSystemResolver>(container);
            var fallbacks = new Dictionary<Type, Registration>
            {
                { typeof(ISystemPerformanceResolver), systemRegistration },
                { typeof(IDisplayChangedResolver), systemRegistration },
                { typeof(Common.MacroLib.IDeviceMacroResolver), Lifestyle.Singleton.CreateRegistration<SimulatedMacroResolver>(container) },
            };
            RegisterFallbacks(container, fallbacks, lastInCollection);

            // The simulated mouse, registered the way 334 registers Charlotte.
            var instanceRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedMouseDeviceInstance>(container);
            container.AddRegistration(typeof(SimulatedMouseDeviceInstance), instanceRegistration);
            container.AppendToCollection(typeof(IDeviceInstance), instanceRegistration);

            var featureListRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedMouseFeatureList>(container);
            container.AddRegistration(typeof(SimulatedMouseFeatureList), featureListRegistration);
            container.AppendToCollection(typeof(IConfiguratorFeatures), featureListRegistration);

            // The mouse's profiles come from the storage profile resolvers (140); the empty
            // collection keeps the mouse constructible when no such package is loaded.
            container.RegisterCollection(typeof(Common.ProfileLib.IDataProfileResolver), Type.EmptyTypes);
            container.Register(typeof(SimulatedMouseFeature<>), typeof(SimulatedMouseFeature<>), Lifestyle.Singleton);
            // Its sensor calibration forwards to 247's Zentevik resolver when that package is
            // loaded (the empty collection keeps it constructible otherwise), and 247 loads the
            // mouse from the defaults file the package ships.
            container.RegisterCollection(typeof(IDataSensorCalibrationResolver_Zentevik<ZentevikCalibrationData, ZentevikCalibration>), Type.EmptyTypes);
            ShipDefaults();
            container.Register<SimulatedSensorCalibration>(Lifestyle.Singleton);
            container.Register<SimulatedKeymaps>(Lifestyle.Singleton);
            container.Register<SimulatedOnBoardMem>(Lifestyle.Singleton);
            container.Register<SimulatedPower>(Lifestyle.Singleton);
            container.Register<SimulatedMouseFeatureImpl>(Lifestyle.Singleton);
            container.AppendToCollection(typeof(BaseConfigurator), Lifestyle.Singleton.CreateRegistration<SimulatedMouse>(container));

            // The simulated headset, registered as the mouse is. Its audio modules are the device
            // feature resolvers with its Product_ID as Id, so its features pick them.
            var headsetRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedHeadsetDeviceInstance>(container);
            container.AddRegistration(typeof(SimulatedHeadsetDeviceInstance), headsetRegistration);
            container.AppendToCollection(typeof(IDeviceInstance), headsetRegistration);

            var headsetFeaturesRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedHeadsetFeatureList>(container);
            container.AddRegistration(typeof(SimulatedHeadsetFeatureList), headsetFeaturesRegistration);
            container.AppendToCollection(typeof(IConfiguratorFeatures), headsetFeaturesRegistration);

            container.Register<SimulatedDeviceFlash>(Lifestyle.Singleton);
            var audioRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedHeadsetAudio>(container);
            container.AddRegistration(typeof(SimulatedHeadsetAudio), audioRegistration);
            foreach (var resolverType in typeof(SimulatedHeadsetAudio).GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDeviceFeatureResolver<>)))
            {
                container.AppendToCollection(resolverType, audioRegistration);
            }
            container.Register(typeof(SimulatedHeadsetFeature<>), typeof(SimulatedHeadsetFeature<>), Lifestyle.Singleton);
            container.Register<SimulatedHeadsetFeatureImpl>(Lifestyle.Singleton);
            container.AppendToCollection(typeof(BaseConfigurator), Lifestyle.Singleton.CreateRegistration<SimulatedHeadset>(container));
        }

        /// <summary>
        /// Writes the defaults files the package carries (Defaults/&lt;storage id&gt;/&lt;feature&gt;.xml,
        /// e.g. the mouse's SensorCalibration) into the runtime Bin folder's Devices/Defaults, where
        /// Common.Storage's Utility looks for them, as a device plug-in's installer puts them there.
        /// A file that is there already is kept; one that can't be written leaves the feature
        /// unloaded, which its resolver reports.
        /// </summary>
        private static void ShipDefaults()
        {
            var assembly = typeof(DeviceSimulatorPackage).Assembly;
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Defaults/")))
            {
                var path = Path.Combine(new[] { Utility._DEFAULTS }.Concat(name.Substring("Defaults/".Length).Split('/', '\\')).ToArray());
                try
                {
                    if (!File.Exists(path))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (var source = assembly.GetManifestResourceStream(name))
                        using (var target = File.Create(path))
                        {
                            source.CopyTo(target);
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// Serves the fallbacks, and one SimulatedFeatureResolver&lt;T&gt; singleton per feature
        /// type for both ways the code asks for device feature resolvers: a direct
        /// IDeviceFeatureResolver&lt;T&gt; (130, 030, 171, 126, 320, 165) and
        /// IEnumerable&lt;IDeviceFeatureResolver&lt;T&gt;&gt; (334 and the simulated mouse).
        /// </summary>
        private static void RegisterFallbacks(Container container, IDictionary<Type, Registration> fallbacks, IDictionary<Type, Registration> lastInCollection)
        {
            // SimpleInjector resolves IEnumerable<X> only once some collection of X exists; these
            // empty ones make the collections resolvable (the packages' AppendToCollection calls
            // add to them) even when no package brings one of that kind.
            container.RegisterCollection(typeof(IDeviceFeatureResolver<>), Type.EmptyTypes);
            container.RegisterCollection(typeof(IDataFeatureResolver<>), Type.EmptyTypes);
            foreach (var serviceType in lastInCollection.Keys)
            {
                container.RegisterCollection(serviceType, Type.EmptyTypes);
            }

            var featureResolvers = new ConcurrentDictionary<Type, Registration>();
            Func<Type, Registration> simulated = serviceType =>
            {
                Registration registration;
                if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(IDeviceFeatureResolver<>))
                {
                    return featureResolvers.GetOrAdd(serviceType, t => Lifestyle.Singleton.CreateRegistration(
                        typeof(SimulatedFeatureResolver<>).MakeGenericType(t.GetGenericArguments()), container));
                }
                return lastInCollection.TryGetValue(serviceType, out registration) ? registration : null;
            };

            container.ResolveUnregisteredType += (sender, e) =>
            {
                Registration registration;
                if (e.Handled)
                {
                    return;
                }
                if (fallbacks.TryGetValue(e.UnregisteredServiceType, out registration) ||
                    (registration = simulated(e.UnregisteredServiceType)) != null)
                {
                    e.Register(registration);
                }
            };

            container.ExpressionBuilt += (sender, e) =>
            {
                var serviceType = e.RegisteredServiceType;
                if (!serviceType.IsGenericType || serviceType.GetGenericTypeDefinition() != typeof(IEnumerable<>))
                {
                    return;
                }

                var elementType = serviceType.GetGenericArguments()[0];
                var registration = simulated(elementType);
                if (registration != null)
                {
                    var last = new InstanceProducer(elementType, registration).BuildExpression();
                    var append = typeof(DeviceSimulatorPackage).GetMethod(nameof(AppendLast), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .MakeGenericMethod(elementType);
                    e.Expression = Expression.Call(append, e.Expression, Expression.Convert(last, elementType));
                }
            };
        }

        private static IEnumerable<TService> AppendLast<TService>(IEnumerable<TService> registered, TService simulated)
        {
            return registered.Concat(new[] { simulated });
        }
    }
}
