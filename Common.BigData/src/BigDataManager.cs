/*
 * Keeps a per-type append-only cache of records in an Avro container file compressed with Deflate.
 * Each save reads the whole existing file into a list, appends the new record, re-encodes every
 * record into memory and then overwrites the file, so cost grows with file size. File reads and
 * writes log exceptions and report failure as false instead of throwing.
 */
using Microsoft.Hadoop.Avro.Container;
using System;
using System.Collections.Generic;
using System.IO;
using Common.Internal;
namespace Common.BigData
{
    public class BigDataManager
    {
        private readonly ITextLogger _logger;

        public BigDataManager(ITextLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns false when the existing file cannot be read or the new file cannot be written; a
        /// missing file counts as empty, so the first save creates it holding one record.
        /// </summary>
        public bool SaveToCache<T>(T data)
        {
            var savePath = GetBigDataPath<T>();

            var bigData = ReadFromCache<T>();
            if (bigData == null)
                return false;
            bigData.Add(data);

            using (MemoryStream OutputStream = new MemoryStream())
            {
                using (var writer = AvroContainer.CreateWriter<T>(OutputStream, Codec.Deflate))
                {
                    // 24 is the number of objects the sequential writer groups per block.
                    using (var seqWriter = new SequentialWriter<T>(writer, 24))
                    {
                        bigData.ForEach(seqWriter.Write);
                    }
                }
                // Runs after the writers are disposed, so every block has been flushed into the
                // memory stream.
                return WriteFile(OutputStream,savePath);
            }
        }

        private List<T> ReadFromCache<T>()
        {
            var savePath = GetBigDataPath<T>();
            var data = new List<T>();
            if (File.Exists(savePath))
            {
                using (MemoryStream InputStream = new MemoryStream())
                {
                    // A failed read yields null, so the save is abandoned and the file is kept.
                    if (!ReadFile(InputStream, savePath))
                        return null;

                    // CopyTo left the position at the end; the reader must start at the first
                    // byte.
                    InputStream.Seek(0, SeekOrigin.Begin);

                    using (var reader = new SequentialReader<T>(AvroContainer.CreateReader<T>(InputStream, false)))
                    {
                        var items = reader.Objects;
                        data.AddRange(items);
                    }
                }
            }
            return data;
        }

        private bool ReadFile(MemoryStream OutputStream, string path)
        {
            try
            {
                using (var fstream = File.Open(path, FileMode.Open))
                {
                    fstream.CopyTo(OutputStream);
                }
                return true;
            }
            catch(Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        private bool WriteFile(MemoryStream InputStream, string path)
        {
            try
            {
                using (var fstream = File.Create(path))
                {
                    InputStream.Seek(0, SeekOrigin.Begin);
                    InputStream.CopyTo(fstream);
                }
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        private string GetBigDataPath<T>()
        {
            // T must be a generic type: the file name is the name of its first type argument, e.g.
            // T = Wrapper<Reading> gives Reading.avro.
            string Path = string.Format(config.Default.BigData, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), typeof(T).GenericTypeArguments[0].Name);
            string Folder = System.IO.Path.GetDirectoryName(Path);
            if (!Directory.Exists(Folder))
            {
                Directory.CreateDirectory(Folder);
            }
            return Path;
        }
    }
}
