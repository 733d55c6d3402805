/*
 * Stores one object of reference type T as indented JSON in a single file, whose path is fixed at
 * construction by joining a directory and a file name. Save rewrites the whole file on every call.
 * Read returns null when the file does not exist, so callers decide how to seed the first file.
 */
using Newtonsoft.Json;
using System.IO;

namespace NortaZo.DataStorage
{
    public class DataStorage<T> where T : class
    {
        public string DataPath { get; private set; }

        public DataStorage(string dir, string fileName)
        {
            DataPath = Path.Combine(dir, fileName);
        }

        public void Save(T obj)
        {
            var data = JsonConvert.SerializeObject(obj, Formatting.Indented);

            // With append set to false, any existing content is truncated, so the file holds only
            // the snapshot from the latest Save.
            using var writer = new StreamWriter(
                path: DataPath, 
                append: false
            );

            writer.Write(data);
        }

        public T Read()
        {
            if (File.Exists(DataPath))
            {
                string readData;
                using (StreamReader sr = File.OpenText(DataPath))
                {
                    readData = sr.ReadToEnd();
                }

                return JsonConvert.DeserializeObject<T>(readData);
            }

            return null;
        }
    }
}
