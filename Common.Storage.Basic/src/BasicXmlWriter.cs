/*
 * Saves values of any type to XML files with XmlSerializer and loads them back, logging problems
 * through the injected logger instead of throwing. Read adds .xml when the name has no extension,
 * then deserializes the file, and treats a null result as failure. Write serializes to a .tmp file
 * beside the target and reads it back. It replaces the target only when that copy reproduces the
 * same XML. Both methods catch every exception and return false.
 */
using Common.Internal;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Common.Storage.Basic
{
    public class BasicXmlWriter : ILocalWriter
    {
        private readonly ITextLogger _logger;
        private static readonly string _EXTENSION = ".xml";

        public BasicXmlWriter(ITextLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// On a missing file, item keeps its incoming value; once deserialization starts, item is
        /// reset to default, so a throw leaves it default.
        /// </summary>
        public bool Read<T>(string filename, ref T item)
        {
            bool result = false;

            try
            {
                // A name such as "settings" becomes "settings.xml", while "data.bak" is used
                // unchanged.
                if (Path.GetExtension(filename) == string.Empty)
                {
                    filename += _EXTENSION;
                }

                if (!File.Exists(filename))
                {
                    _logger.Error("File not found: {0}", filename);

                    return false;
                }

                XmlSerializer serializer = new XmlSerializer(typeof(T));

                // Unknown elements and attributes do not fail deserialization; these handlers only
                // log them.
                serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
                serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
                using (FileStream fs = new FileStream(filename, FileMode.Open))
                {
                    item = default(T);
                    item = (T)serializer.Deserialize(fs);
                }

                // A value-type T is never null, so only a reference-type result can fail this
                // check.
                result = item != null;
                if (!result)
                {
                    _logger.Error("Deserialize failed: {0}", filename);
                }
            }
            catch (Exception e)
            {
                // Malformed XML, locked files and similar errors are logged by message only and
                // reported as false.
                _logger.Error(e.Message);
                result = false;
            }

            return result;
        }

        private void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            _logger.Error(string.Format("Unknown attribute: {0}", e.Attr));
        }

        private void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            _logger.Error(string.Format("Unknown node: {0}", e.Name));
        }

        public bool Write<T>(string filename, T contents)
        {
            bool result = false;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                // A bare file name has an empty directory part and is written relative to the
                // current directory, with no folder created.
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(filename)) && !Directory.Exists(Path.GetDirectoryName(filename)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));
                }

                //If we don't complete the sequence, temp file will not be removed so user hopefully notices
                string tempfile = filename + ".tmp";
                // A leftover .tmp from an earlier unfinished write is discarded first.
                if (File.Exists(tempfile))
                {
                    File.Delete(tempfile);
                }

                // The using block closes the temp file, so it can be reopened below for the
                // read-back check.
                using (StreamWriter writer = new StreamWriter(tempfile, false, Encoding.UTF8))
                {
                    serializer.Serialize(writer, contents);
                }

                if (File.Exists(tempfile))
                {
                    T temp = default(T);
                    using (FileStream fs = new FileStream(tempfile, FileMode.Open))
                    {
                        // Reading back what was written checks that the file on disk deserializes
                        // into an equivalent value.
                        temp = (T)serializer.Deserialize(fs);
                    }

                    // The temp file is moved into place only when the copy read back serializes to
                    // the same XML as contents. Otherwise it stays and the result is false.
                    StringWriter expected = new StringWriter();
                    StringWriter actual = new StringWriter();
                    serializer.Serialize(expected, contents);
                    serializer.Serialize(actual, temp);
                    if (expected.ToString() == actual.ToString())
                    {
                        // File.Move throws when the target exists, so the old file is removed only
                        // now, once the new one is written and checked.
                        if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }

                        File.Move(tempfile, filename);
                        // File.Delete does nothing for a missing file, and after the move the temp
                        // name no longer exists.
                        File.Delete(tempfile);

                        // True only when the target now exists; a failed comparison leaves result
                        // false without logging.
                        result = File.Exists(filename);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                result = false;
            }

            return result;
        }
    }
}
