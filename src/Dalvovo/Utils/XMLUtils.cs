using System.IO;
using System.Xml.Serialization;

namespace Dalvovo.Utils
{
    public static class XMLUtils
    {
        /// <summary>
        /// Reads an object of type T from the XML file at path with XmlSerializer; throws if the file
        /// is missing.
        /// </summary>
        public static T ParseMessageFromFile<T>(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
