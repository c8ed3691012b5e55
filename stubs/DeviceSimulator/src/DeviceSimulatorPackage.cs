// Stand-in for the device driver plug-ins (not in the repo): registers the simulated devices'
// enumerator, the in-memory device feature resolvers and the simulated mouse's configurator. The
// host loads it from the runtime Bin folder like any other package.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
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
            // every caller of Plug/Unplug sees the same devices.
            container.Register<SimulatedDeviceMemory>(Lifestyle.Singleton);
            var managerRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedDeviceDetectionManager>(container);
            container.AddRegistration(typeof(SimulatedDeviceDetectionManager), managerRegistration);
            container.AddRegistration(typeof(IDeviceDetectionManager), managerRegistration);

            RegisterDeviceFeatureResolvers(container);

            // The keyboard's other device-side modules (334 DeviceCharlotteFeatureImpl).
            var mappingsRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedMappingsResolver>(container);
            container.AppendToCollection(typeof(Common.MappingsLib.IDeviceMappingsResolver), mappingsRegistration);
            container.AppendToCollection(typeof(Common.MappingsLib.IDeviceMappingsFunctionLock), mappingsRegistration);
            var systemRegistration = Lifestyle.Singleton.CreateRegistration<SimulatedSystemResolver>(container);
            container.AddRegistration(typeof(ISystemPerformanceResolver), systemRegistration);
            container.AddRegistration(typeof(IDisplayChangedResolver), systemRegistration);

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
            container.Register<SimulatedMouseFeatureImpl>(Lifestyle.Singleton);
            container.AppendToCollection(typeof(BaseConfigurator), Lifestyle.Singleton.CreateRegistration<SimulatedMouse>(container));
        }

        /// <summary>
        /// One SimulatedFeatureResolver&lt;T&gt; singleton per feature type serves both ways the
        /// code asks for device resolvers: a direct IDeviceFeatureResolver&lt;T&gt; (130, 030, 171,
        /// 126, 320, 165) gets it only when no package registered one, and every
        /// IEnumerable&lt;IDeviceFeatureResolver&lt;T&gt;&gt; (334 and the simulated mouse) gets it
        /// appended after the registered ones. Consumers pick the first resolver whose Id is the
        /// device's Product_ID, else the first with Id 0, so a real resolver (such as 023's
        /// LightingStateResolver) always wins over this one, whatever order the packages load in.
        /// </summary>
        private static void RegisterDeviceFeatureResolvers(Container container)
        {
            // SimpleInjector resolves IEnumerable<X<T>> only once some collection of X<> exists; these
            // empty ones make the device and storage resolver collections resolvable (the packages'
            // AppendToCollection calls add to them) even when no package brings one of that kind.
            container.RegisterCollection(typeof(IDeviceFeatureResolver<>), Type.EmptyTypes);
            container.RegisterCollection(typeof(IDataFeatureResolver<>), Type.EmptyTypes);

            var registrations = new ConcurrentDictionary<Type, Registration>();
            Func<Type, Registration> simulated = featureType => registrations.GetOrAdd(featureType, t =>
                Lifestyle.Singleton.CreateRegistration(typeof(SimulatedFeatureResolver<>).MakeGenericType(t), container));

            container.ResolveUnregisteredType += (sender, e) =>
            {
                var featureType = FeatureTypeOf(e.UnregisteredServiceType);
                if (featureType != null && !e.Handled)
                {
                    e.Register(simulated(featureType));
                }
            };

            container.ExpressionBuilt += (sender, e) =>
            {
                var serviceType = e.RegisteredServiceType;
                if (!serviceType.IsGenericType || serviceType.GetGenericTypeDefinition() != typeof(IEnumerable<>))
                {
                    return;
                }

                var featureType = FeatureTypeOf(serviceType.GetGenericArguments()[0]);
                if (featureType != null)
                {
                    var resolverType = typeof(IDeviceFeatureResolver<>).MakeGenericType(featureType);
                    var resolver = new InstanceProducer(resolverType, simulated(featureType)).BuildExpression();
                    var append = typeof(DeviceSimulatorPackage).GetMethod(nameof(AppendSimulated), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .MakeGenericMethod(featureType);
                    e.Expression = Expression.Call(append, e.Expression, Expression.Convert(resolver, resolverType));
                }
            };
        }

        private static Type FeatureTypeOf(Type serviceType)
        {
            return serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(IDeviceFeatureResolver<>)
                ? serviceType.GetGenericArguments()[0]
                : null;
        }

        private static IEnumerable<IDeviceFeatureResolver<TFeature>> AppendSimulated<TFeature>(
            IEnumerable<IDeviceFeatureResolver<TFeature>> registered, IDeviceFeatureResolver<TFeature> simulated)
            where TFeature : Contract.Common.IFeature
        {
            return registered.Concat(new[] { simulated });
        }
    }
}
