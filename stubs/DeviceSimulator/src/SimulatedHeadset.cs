// Stand-in for a device configurator plug-in (one per product, like 334 Configurator.Charlotte)
// for the simulated headset, with the headset's device-side audio modules (native firmware
// features, not in the repo). It gives the audio controllers (speaker channels 046, sound
// normalization 357, input source 310, calibration 362), the equalizer and Dolby speaker
// (Controller.AudioLib) a device that keeps what it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
using Contract.Audio.CalibrationLib;
using Contract.Audio.DolbySpeakerLib;
using Contract.Audio.EqualizerLib;
using Contract.Audio.InputSourceLib;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Audio.SpeakerSoundNormalizationLib;
using Contract.Common;

namespace DeviceSimulator
{
    /// <summary>
    /// Hardware description of the simulated headset (type 3 is audio on the UI side).
    /// </summary>
    public class SimulatedHeadsetDeviceInstance : IDeviceInstance
    {
        public const uint PID = 0xF91;

        public uint Edition_ID { get { return 0; } }
        public uint Product_ID { get { return PID; } }
        public string SKU_ID { get { return string.Empty; } }
        public uint Vendor_ID { get { return Constants.IXTELIN_VID; } }
        public uint Base_Product_ID { get { return 0; } }
        public string Name { get { return "Ixtelin Simulated Headset"; } }
        public uint Type { get { return 3; } }
        public bool IsWireless { get { return false; } }
    }

    /// <summary>
    /// Feature ids the simulated headset advertises: the audio features.
    /// </summary>
    public class SimulatedHeadsetFeatureList : List<Guid>, IConfiguratorFeatures
    {
        public SimulatedHeadsetFeatureList(SimulatedHeadsetDeviceInstance instance)
        {
            Add(SpeakerChannels._id);
            Add(SpeakerSoundNormalization._id);
            Add(InputSource._id);
            Add(Calibration._id);
            Add(Equalizer._id);
            Add(DolbySpeaker._id);

            DeviceInstance = instance;
            Features = this;
        }

        public IDeviceInstance DeviceInstance { get; set; }
        public IEnumerable<Guid> Features { get; set; }
    }

    /// <summary>
    /// One feature of the headset, joined as every simulated device joins its features: a storage
    /// resolver when a package brings one, and the headset's own module (Id = its Product_ID).
    /// </summary>
    public class SimulatedHeadsetFeature<TFeature> : SimulatedDeviceFeature<TFeature> where TFeature : IFeature
    {
        public SimulatedHeadsetFeature(ITextLogger logger, SimulatedHeadsetDeviceInstance device,
            IEnumerable<IDataFeatureResolver<TFeature>> dataResolvers,
            IEnumerable<IDeviceFeatureResolver<TFeature>> deviceResolvers)
            : base(logger, device, dataResolvers, deviceResolvers)
        {
        }
    }

    /// <summary>
    /// Device implementation for the simulated headset: the IFeatureResolver&lt;T&gt; that the audio
    /// commands run on.
    /// </summary>
    public class SimulatedHeadsetFeatureImpl : IConfiguratorImpl,
        IFeatureResolver<SpeakerChannels>, IFeatureResolver<SpeakerSoundNormalization>,
        IFeatureResolver<InputSource>, IFeatureResolver<Calibration>, IFeatureResolver<Equalizer>,
        IFeatureResolver<DolbySpeaker>
    {
        private readonly SimulatedHeadsetFeature<SpeakerChannels> _speakerChannels;
        private readonly SimulatedHeadsetFeature<SpeakerSoundNormalization> _speakerSoundNormalization;
        private readonly SimulatedHeadsetFeature<InputSource> _inputSource;
        private readonly SimulatedHeadsetFeature<Calibration> _calibration;
        private readonly SimulatedHeadsetFeature<Equalizer> _equalizer;
        private readonly SimulatedHeadsetFeature<DolbySpeaker> _dolbySpeaker;

        public SimulatedHeadsetFeatureImpl(SimulatedHeadsetFeature<SpeakerChannels> speakerChannels,
            SimulatedHeadsetFeature<SpeakerSoundNormalization> speakerSoundNormalization,
            SimulatedHeadsetFeature<InputSource> inputSource, SimulatedHeadsetFeature<Calibration> calibration,
            SimulatedHeadsetFeature<Equalizer> equalizer, SimulatedHeadsetFeature<DolbySpeaker> dolbySpeaker)
        {
            _speakerChannels = speakerChannels;
            _speakerSoundNormalization = speakerSoundNormalization;
            _inputSource = inputSource;
            _calibration = calibration;
            _equalizer = equalizer;
            _dolbySpeaker = dolbySpeaker;
        }

        public BaseConfigurator Configurator { get; set; }

        public bool Add(ref SpeakerChannels item) => _speakerChannels.Add(ref item);
        public bool Delete(SpeakerChannels item) => _speakerChannels.Delete(item);
        public bool Get(ref SpeakerChannels item) => _speakerChannels.Get(ref item);
        public bool Set(SpeakerChannels item) => _speakerChannels.Set(item);

        public bool Add(ref SpeakerSoundNormalization item) => _speakerSoundNormalization.Add(ref item);
        public bool Delete(SpeakerSoundNormalization item) => _speakerSoundNormalization.Delete(item);
        public bool Get(ref SpeakerSoundNormalization item) => _speakerSoundNormalization.Get(ref item);
        public bool Set(SpeakerSoundNormalization item) => _speakerSoundNormalization.Set(item);

        public bool Add(ref InputSource item) => _inputSource.Add(ref item);
        public bool Delete(InputSource item) => _inputSource.Delete(item);
        public bool Get(ref InputSource item) => _inputSource.Get(ref item);
        public bool Set(InputSource item) => _inputSource.Set(item);

        public bool Add(ref Calibration item) => _calibration.Add(ref item);
        public bool Delete(Calibration item) => _calibration.Delete(item);
        public bool Get(ref Calibration item) => _calibration.Get(ref item);
        public bool Set(Calibration item) => _calibration.Set(item);

        public bool Add(ref Equalizer item) => _equalizer.Add(ref item);
        public bool Delete(Equalizer item) => _equalizer.Delete(item);
        public bool Get(ref Equalizer item) => _equalizer.Get(ref item);
        public bool Set(Equalizer item) => _equalizer.Set(item);

        public bool Add(ref DolbySpeaker item) => _dolbySpeaker.Add(ref item);
        public bool Delete(DolbySpeaker item) => _dolbySpeaker.Delete(item);
        public bool Get(ref DolbySpeaker item) => _dolbySpeaker.Get(ref item);
        public bool Set(DolbySpeaker item) => _dolbySpeaker.Set(item);
    }

    /// <summary>
    /// The configurator of the simulated headset.
    /// </summary>
    public class SimulatedHeadset : SimulatedConfigurator<SimulatedHeadsetFeatureImpl>
    {
        public SimulatedHeadset(ITextLogger logger, IThreadSafeList<ConnectedDevice> connectedDevices, SimulatedHeadsetDeviceInstance instance,
            SimulatedHeadsetFeatureList features, SimulatedHeadsetFeatureImpl implementation)
            : base(logger, connectedDevices, instance, features, implementation)
        {
        }
    }
}
