/*
 * Checks three behaviours of the shared contract types: a SerializableDictionary of Profiles
 * survives an XmlSerializer round trip, Clone and Copy of a Profile give equal values whose Device
 * is a separate object, and reading LightingEffects.SupportedEffects twice gives the same effect
 * names.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Contract.Common;
using Xunit;

namespace Program.Tests
{
    public class ContractCommonTests
    {
        [Fact]
        public void SerializableDictionaryRoundTripsThroughXml()
        {
            var dict = new SerializableDictionary<uint, Profile>();
            // Assert.Equal at the end compares a freshly deserialized Profile with this one, so it
            // passes only if Profile's Equals compares values rather than references.
            dict.Add(7u, new Profile { Name = "Game", Device = new Device { Handle = 3, Product_ID = 0x233 } });

            var serializer = new XmlSerializer(typeof(SerializableDictionary<uint, Profile>));
            var writer = new StringWriter();
            serializer.Serialize(writer, dict);
            var back = (SerializableDictionary<uint, Profile>)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Single(back);
            Assert.Equal(dict[7u], back[7u]);
        }

        [Fact]
        public void CloneAndCopyAreEqualButNotShared()
        {
            var profile = new Profile { Name = "P", Device = new Device { Handle = 9, Product_ID = 0x233, Name = "Blade" } };

            var clone = profile.Clone();
            var copy = profile.Copy();

            Assert.Equal(profile, clone);
            Assert.Equal(profile, copy);
            Assert.NotSame(profile.Device, clone.Device);
            Assert.NotSame(profile.Device, copy.Device);

            // Setting the copy's handle from 9 to 10 must make it unequal to the original while
            // the original stays at 9, which shows that equality covers Device.Handle and that the
            // Device is not shared.
            copy.Device.Handle = 10;
            Assert.NotEqual(profile, copy);
            Assert.Equal(9, profile.Device.Handle);
        }

        [Fact]
        public void LightingEffectsSupportedEffectsLeavesAnEarlierListAlone()
        {
            var effects = new Contract.LightingEffectsLib.LightingEffects();
            // A device with Product_ID 0x301 is expected to yield exactly static, breathing and
            // spectrum, in that order.
            effects.Devices.Add(new Device { Product_ID = 0x301 });

            var first = effects.SupportedEffects;
            var second = effects.SupportedEffects;

            Assert.Equal(new[] { "static", "breathing", "spectrum" }, first);
            Assert.Equal(first, second);
        }
    }
}
