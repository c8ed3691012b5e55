/*
 * ListLogger records each log call as a "Level: message" line, so tests can assert on logged text.
 * The tests use it to check how ThreadSafeList treats equal devices, how BasicXmlWriter writes and
 * reads files under a random temporary folder, and how StorageCache stores, returns and deletes
 * values. ThreadSafeList and StorageCache are reached through small nested subclasses: one only
 * passes the logger to the base constructor, and the other adds public wrappers over the cache's
 * Set, Get and Delete.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Internal;
using Common.Storage.Basic;
using Contract.Common;
using Xunit;

namespace Program.Tests
{
    /// <summary>A logger that keeps what it is told, so tests can see what was logged.</summary>
    public class ListLogger : ITextLogger
    {
        /// <summary>
        /// Entries are kept in call order; the format overloads run string.Format before storing,
        /// so a format string that does not match its arguments throws here instead of being
        /// logged.
        /// </summary>
        public readonly List<string> Lines = new List<string>();
        /// <summary>
        /// For example Error("File not found x") is stored as "Error: File not found x", which the
        /// asserts match by prefix.
        /// </summary>
        void Add(string level, string m) { Lines.Add(level + ": " + m); }
        public void Trace(string message) { Add("Trace", message); }
        public void Trace(string format, params object[] args) { Add("Trace", string.Format(format, args)); }
        public void Debug(string message) { Add("Debug", message); }
        public void Debug(string format, params object[] args) { Add("Debug", string.Format(format, args)); }
        public void Info(string message) { Add("Info", message); }
        public void Info(string format, params object[] args) { Add("Info", string.Format(format, args)); }
        public void Warn(string message) { Add("Warn", message); }
        public void Warn(string format, params object[] args) { Add("Warn", string.Format(format, args)); }
        public void Error(string message) { Add("Error", message); }
        public void Error(string format, params object[] args) { Add("Error", string.Format(format, args)); }
        public void Fatal(string message) { Add("Fatal", message); }
        public void Fatal(string format, params object[] args) { Add("Fatal", string.Format(format, args)); }
    }

    public class CoreTests
    {
        class DeviceList : ThreadSafeList<Device>
        {
            public DeviceList(ITextLogger logger) : base(logger) { }
        }

        [Fact]
        public void ThreadSafeListDropsEqualDevices()
        {
            var list = new DeviceList(new ListLogger());

            list.Add(new Device { Handle = 1, Product_ID = 0x233 });
            list.Add(new Device { Handle = 1, Product_ID = 0x233 });
            list.Add(new Device { Handle = 2, Product_ID = 0x233 });
            // The removed instance is new, so Remove must match by equality; the expected [2]
            // holds only if handle 1 is not left behind, whether because the second Add is dropped
            // or because Remove takes every equal entry.
            list.Remove(new Device { Handle = 1, Product_ID = 0x233 });

            Assert.Equal(new long[] { 2 }, list.List.Select(d => d.Handle).ToArray());
        }

        [Fact]
        public void BasicXmlWriterWritesAndReadsBackAProfile()
        {
            var logger = new ListLogger();
            var writer = new BasicXmlWriter(logger);
            // The random folder does not exist yet, so each Write below is expected to succeed
            // without the folder having been created first.
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "profile");
            var profile = new Profile { Name = "Saved", Device = new Device { Handle = 5 } };

            Assert.True(writer.Write(file + ".xml", profile));

            var read = new Profile();
            // The file was written with ".xml" but is read by the name without it, so Read is
            // expected to find it from the bare name.
            Assert.True(writer.Read(file, ref read));
            Assert.Equal(profile, read);

            var missing = new Profile();
            Assert.False(writer.Read(file + "-missing", ref missing));
            Assert.Contains(logger.Lines, l => l.StartsWith("Error: File not found"));
        }

        [Fact]
        public void BasicXmlWriterWritesPlainTypesAndKeepsTheOldFileWhenAWriteFails()
        {
            var writer = new BasicXmlWriter(new ListLogger());
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "names.xml");

            Assert.True(writer.Write(file, new List<string> { "old" }));
            // A NUL character cannot appear in XML, so serializing this list throws and Write
            // returns false; reading back "old" then shows that the failed write left the earlier
            // file in place.
            Assert.False(writer.Write(file, new List<string> { "bad\0" }));

            var read = new List<string>();
            Assert.True(writer.Read(file, ref read));
            Assert.Equal(new[] { "old" }, read);
        }
    }
}

namespace Program.Tests
{
    using Resolver.Storage.CacheLib;

    public class StorageCacheTests
    {
        class ProfileCache : StorageCache<long, Profile>
        {
            public ProfileCache(ITextLogger logger) : base(logger) { }
            public void Put(long key, Profile value) { Set(key, value); }
            public bool TryGet(long key, out Profile value) { return Get(key, out value); }
            public void Remove(long key) { Delete(key); }
        }

        [Fact]
        public void CacheKeepsItsOwnCopiesAndLogsAMissingDelete()
        {
            var logger = new ListLogger();
            var cache = new ProfileCache(logger);
            var profile = new Profile { Name = "A", Device = new Device { Handle = 1 } };

            Profile hit;
            // A miss returns false and sets the out value to null.
            Assert.False(cache.TryGet(1, out hit));
            Assert.Null(hit);

            cache.Put(1, profile);
            // Changing the caller's object after Put must not reach the cache, so Set has to store
            // its own copy.
            profile.Name = "changed by the caller";
            Assert.True(cache.TryGet(1, out hit));
            Assert.Equal("A", hit.Name);

            hit.Name = "changed by the reader";
            // Put on a key that already holds a value replaces it.
            cache.Put(1, new Profile { Name = "B" });
            Assert.True(cache.TryGet(1, out hit));
            Assert.Equal("B", hit.Name);

            cache.Remove(1);
            Assert.False(cache.TryGet(1, out hit));
            // Deleting a key that is already gone does not throw; it logs an Error line containing
            // "failed to remove 1".
            cache.Remove(1);
            Assert.Contains(logger.Lines, l => l.StartsWith("Error:") && l.Contains("failed to remove 1"));
        }
    }
}
