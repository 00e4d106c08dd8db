// Stands in for Plugin.Media (Xam.Plugin.Media): the camera "takes" DeviceState.PhotoFile, copied to
// Pictures/<Directory>/<Name> in the app's data folder (no resizing or compression).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugins.Device;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        MaxWidthHeight,
    }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;

        public bool SaveMetaData { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int? MaxWidthHeight { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        Task<bool> Initialize();

        /// <summary>Null when the user cancels (the device has no photo to give).</summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static bool IsSupported => true;

        public static IMedia Current { get; } = new MediaImplementation();

        private class MediaImplementation : IMedia
        {
            public bool IsCameraAvailable => true;

            public bool IsTakePhotoSupported => true;

            public Task<bool> Initialize()
            {
                return Task.FromResult(true);
            }

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                var photo = DeviceState.PhotoFile;
                if (photo == null)
                {
                    return Task.FromResult<MediaFile>(null);
                }

                var folder = Path.Combine(DeviceState.DataFolder, "Pictures", options.Directory ?? string.Empty);
                var name = options.Name ?? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + Path.GetExtension(photo);
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, name);
                File.Copy(photo, path, true);
                return Task.FromResult(new MediaFile(path));
            }
        }
    }
}
