using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.License
{
    /// <summary>
    /// The day each user last worked with the boards, kept in the machine's isolated storage.
    /// </summary>
    public class UserCountFile
    {
        /// <summary>
        /// The path is inside the machine store for this assembly, so every user and process
        /// running the assembly on the machine shares one log.
        /// </summary>
        private const string Path = "usercount.json";

        public Dictionary<string, DateTime> AccessLog { get; set; } = new Dictionary<string, DateTime>();

        public static UserCountFile Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForAssembly())
            {
                // A missing file reads as an empty log, not as an error.
                if (!store.FileExists(Path))
                    return new UserCountFile();
                // FileShare.ReadWrite lets a read open the file while Save holds it for writing.
                using (var stream = new IsolatedStorageFileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, store))
                {
                    return new JsonSerializationService().Deserialize<UserCountFile>(stream);
                }
            }
        }

        public void Save()
        {
            // FileMode.Create truncates the file, so every save rewrites the whole log.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForAssembly())
            using (var stream = new IsolatedStorageFileStream(Path, FileMode.Create, FileAccess.Write, FileShare.Read, store))
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(new JsonSerializationService().Serialize(this));
            }
        }
    }
}
