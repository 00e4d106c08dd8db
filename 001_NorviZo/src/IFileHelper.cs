/*
 * Device file storage for bottle images and for photos taken while collecting bottles at a sample
 * point, with the photos kept in folders per sample point that can be checked, renamed or removed.
 */
using System.Collections.Generic;

namespace NorviZo
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
        bool BottleImageExists(string name);
        void SaveBottleImage(string name, byte[] imageData);

        /// <summary>
        /// Photos not yet uploaded are saved and listed apart from uploaded ones, each keyed by
        /// sample point id.
        /// </summary>
        List<string> GetNotUploadedImagePathsForBottleCollection(string samplePointId);
        string SaveNotUploadedImageForBottleCollection(string name, string samplePointId, byte[] imageData);

        List<string> GetUploadedImagePathsForBottleCollection(string samplePointId);
        /// <summary>
        /// Reads back the raw bytes of an image at a path returned by the list methods.
        /// </summary>
        byte[] GetImageDataAtPath(string imagePath);
        string SaveImageForBottleCollection(string name, string samplePointId, byte[] imageData);

        string GetBottleImagePath(string bottleId);

        void RemoveFileAtPath(string path);

        void RenameSamplePointFolderName(string folderName, string newName);

        bool SamplePointFolderExists(string folderName);

        void RemoveSamplePointFolder(string folderName);
    }
}
