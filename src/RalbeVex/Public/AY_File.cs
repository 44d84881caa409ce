using System.IO;

namespace RalbeVex.Public
{
    public class AY_File
    {
        /// <summary>
        /// The file's text, or an empty string when there is no such file.
        /// </summary>
        public static string ReadFromFile(string fileName, string folder)
        {
            string path = Path.Combine(folder, fileName);
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        public static void WriteToFile(string fileName, string folder, string text, bool append)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            if (append) {
                File.AppendAllText(path, text);
            } else {
                File.WriteAllText(path, text);
            }
        }
    }
}
