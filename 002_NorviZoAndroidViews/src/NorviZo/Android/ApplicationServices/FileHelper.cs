/*
 * Keeps the app's local files under the personal folder: databases go in Library/Databases, and
 * images go under images/Documents. There, bottle images sit in Bottles as name.png, and each
 * sample point has its own folder with NotUploaded and Photos subfolders. Every method that goes
 * through GetOrCreatePath creates a missing folder, so even the list and path getters leave empty
 * folders behind. The rename, exists and remove methods build the path directly and create
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorviZo.Android.ApplicationServices
{
    public class FileHelper : IFileHelper
    {
        /// <summary>
        /// Creates Library/Databases under the personal folder on first use and returns the file
        /// path inside it; the file itself is not created.
        /// </summary>
        public string GetLocalFilePath(string filename)
        {
            string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Library", "Databases");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(path, filename);
        }

        public void SaveBottleImage(string name, byte[] imageData)
        {
            var rootPath = GetOrCreatePath("Documents", "Bottles");
            // The .png extension is appended here, so name is passed without it; BottleImageExists
            // and GetBottleImagePath build the same path.
            var path = System.IO.Path.Combine(rootPath, name + ".png");
            System.IO.File.WriteAllBytes(path, imageData);
        }

        public bool BottleImageExists(string name)
        {
            var rootPath = GetOrCreatePath("Documents", "Bottles");
            var path = System.IO.Path.Combine(rootPath, name + ".png");
            return System.IO.File.Exists(path);
        }

        public string SaveNotUploadedImageForBottleCollection(string name, string samplePointId, byte[] imageData)
        {
            // The subfolder string holds a slash, and CreateDirectory makes both levels; for
            // example, samplePointId SP1 gives images/Documents/SP1/NotUploaded.
            var rootPath = GetOrCreatePath("Documents", samplePointId + "/NotUploaded");
            // Unlike bottle images, name is used as given, so
            // GetNotUploadedImagePathsForBottleCollection later returns only names ending in .png.
            var path = System.IO.Path.Combine(rootPath, name);
            System.IO.File.WriteAllBytes(path, imageData);
            return path;
        }

        public List<string> GetNotUploadedImagePathsForBottleCollection(string samplePointId)
        {
            var rootPath = GetOrCreatePath("Documents", samplePointId + "/NotUploaded");
            return Directory.EnumerateFiles(rootPath, "*.png").ToList();
        }

        public List<string> GetUploadedImagePathsForBottleCollection(string samplePointId)
        {
            var rootPath = GetOrCreatePath("Documents", samplePointId + "/Photos");
            // Photos are listed with any extension, while NotUploaded lists only .png files.
            return Directory.EnumerateFiles(rootPath, "*").ToList();
        }

        public byte[] GetImageDataAtPath(string imagePath)
        {
            return File.ReadAllBytes(imagePath);
        }

        public string SaveImageForBottleCollection(string name, string samplePointId, byte[] imageData)
        {
            var rootPath = GetOrCreatePath("Documents", samplePointId + "/Photos");
            var path = System.IO.Path.Combine(rootPath, name);
            System.IO.File.WriteAllBytes(path, imageData);
            return path;
        }

        public void RemoveFileAtPath(string path)
        {
            // File.Delete does nothing if the file does not exist.
            System.IO.File.Delete(path);
        }

        const string RootFolderName = "images";
        string GetOrCreatePath(string folderName, string subFolderName)
        {
            var rootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var newPath = Path.Combine(rootPath, RootFolderName, folderName, subFolderName);
            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);
            }

            return newPath;
        }

        public string GetBottleImagePath(string name)
        {
            var rootPath = GetOrCreatePath("Documents", "Bottles");
            var path = System.IO.Path.Combine(rootPath, name + ".png");
            return path;
        }

        public void RenameSamplePointFolderName(string folderName, string newName)
        {
            var rootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var oldPath = Path.Combine(rootPath, RootFolderName, "Documents", folderName);
            var newPath = Path.Combine(rootPath, RootFolderName, "Documents", newName);

            if (Directory.Exists(oldPath))
            {
                // Directory.Move throws an IOException if a folder named newName already exists; a
                // missing old folder is skipped without error.
                Directory.Move(oldPath, newPath);
            }
        }

        public bool SamplePointFolderExists(string folderName)
        {
            var rootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var oldPath = Path.Combine(rootPath, RootFolderName, "Documents", folderName);
            return Directory.Exists(oldPath);
        }

        public void RemoveSamplePointFolder(string folderName)
        {
            var rootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var path = Path.Combine(rootPath, RootFolderName, "Documents", folderName);

            if (Directory.Exists(path))
            {
                // The recursive delete removes the NotUploaded and Photos images along with the
                // folder.
                Directory.Delete(path, true);
            }
        }
    }
}
