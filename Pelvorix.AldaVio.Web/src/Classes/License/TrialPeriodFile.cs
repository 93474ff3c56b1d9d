/*
 * Keeps a single creation timestamp in an XML file in machine-scoped isolated storage for this
 * assembly. Read opens and deserialises the file if it exists. If the file is not found, Create
 * writes a new one stamped with the current local time and returns that instance. Only Data is
 * serialised, and CreatedDate is a DateTime view over it.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.License
{
    [XmlRoot("DataFile")]
    public class TrialPeriodFile
    {
        /// <summary>
        /// File name of the record inside the isolated store.
        /// </summary>
        private const string Path = "333b54fb-ce1b-45d7-b5d9-7840e300a418";

        /// <summary>
        /// Stores DateTime.ToBinary output, which keeps the value together with its DateTimeKind so
        /// that FromBinary can rebuild it.
        /// </summary>
        public long Data { get; set; }

        /// <summary>
        /// XmlIgnore keeps the date out of the XML, so the file holds only the binary long.
        /// </summary>
        [XmlIgnore]
        public DateTime CreatedDate
        {
            get
            {
                return DateTime.FromBinary(Data);
            }
            set
            {
                Data = value.ToBinary();
            }
        }

        public static TrialPeriodFile Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForAssembly())
            {
                try
                {
                    // FileShare.ReadWrite lets other readers and writers keep the file open while
                    // it is being deserialised.
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, store))
                    {
                        XmlSerializationService service = new XmlSerializationService();
                        return service.Deserialize<TrialPeriodFile>(stream);
                    }
                }
                catch(FileNotFoundException)
                {
                    // Only a missing file triggers creation. Other I/O or deserialisation errors
                    // propagate to the caller.
                    return Create();
                }
            }
        }

        private static TrialPeriodFile Create()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForAssembly())
            {
                // FileMode.Create truncates any existing file with the same name.
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(Path, FileMode.Create, FileAccess.Write, FileShare.Read, store))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        XmlSerializationService service = new XmlSerializationService();
                        TrialPeriodFile trialPeriodFile = new TrialPeriodFile { CreatedDate = System.DateTime.Now };
                                                
                        writer.Write(service.Serialize(trialPeriodFile));

                        // Returning from inside the using blocks disposes the writer, which
                        // flushes the XML to the stream before the store closes.
                        return trialPeriodFile;
                    }
                }
            }
        }
    }
}
