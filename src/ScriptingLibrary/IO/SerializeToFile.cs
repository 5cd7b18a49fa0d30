using ProtoBuf;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ScriptingLibrary.IO
{
    /// <summary>
    /// Saves and loads a single T at the path in FileData with protobuf-net; T is a class so a
    /// failed load can report null.
    /// </summary>
    [Serializable]
    public class SerializeToFile<T> where T : class
    {
        public SerializeToFileInfo FileData;
        public bool isSaveFound { get; private set; }

        /// <summary>
        /// Stores the filepath data used to open/save the data.
        /// </summary>
        /// <param name="FileData">The filepath data to use.</param>
        public SerializeToFile(SerializeToFileInfo FileData)
        {
            this.FileData = FileData;
        }

        /// <summary>
        /// Save the class/values to the file.
        /// </summary>
        /// <param name="SerializedClass">The class/value to save.</param>
        public void Serialize(T SerializedClass)
        {
            if (!Directory.Exists(FileData.SaveFolder))
            {
                Directory.CreateDirectory(FileData.SaveFolder);
            }
            // FileMode.Create truncates any existing file, so the previous save is lost as soon as
            // writing begins.
            using (var filestream = new FileStream(FileData.AbsoluteFilepath, FileMode.Create))
            {
                try
                {
                    Serializer.Serialize(filestream, SerializedClass);
                }
                catch (Exception ex)
                {
                    // The partly written file is closed, as Windows cannot delete an open file, then
                    // removed and the exception rethrown, so the caller still sees the failure.
                    filestream.Close();
                    File.Delete(FileData.AbsoluteFilepath);
                    Debug.LogError("Error caught when saving file." + Environment.NewLine + ex.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Save the class/values to the file.
        /// </summary>
        /// <param name="SerializedClass">The class/value to save.</param>
        public void Save(T SerializedClass)
        {
            Serialize(SerializedClass);
        }

        /// <summary>
        /// Opens the filestream from the file and reads the data into the writable variable.
        /// </summary>
        /// <returns>Whether the data could be read or not.</returns>
        public bool Deserialize(out T SerializedClass)
        {
            // Reset first so a missing or failed load never leaves an earlier result marked as
            // found.
            isSaveFound = false;
            SerializedClass = null;

            // A missing folder or file is treated as "no save yet" and returns false, while a file
            // that cannot be parsed throws.
            if (!Directory.Exists(FileData.SaveFolder) || !File.Exists(FileData.AbsoluteFilepath))
            {
                return false;
            }

            using (var filestream = new FileStream(FileData.AbsoluteFilepath, FileMode.Open))
            {
                try
                {
                    SerializedClass = Serializer.Deserialize<T>(filestream);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Error caught when loading file." + Environment.NewLine + ex.ToString());
                    throw;
                }
            }

            // Only a non-null result counts as a found save.
            if (SerializedClass != null)
            {
                isSaveFound = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the filestream from the file and reads the data into the writable variable.
        /// </summary>
        /// <returns>Whether the data could be read or not.</returns>
        public bool Load(out T SerializedClass)
        {
            return Deserialize(out SerializedClass);
        }
    }
}
