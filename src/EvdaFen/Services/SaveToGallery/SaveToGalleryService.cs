/*
 * Stand-in for the device's photo album (a platform plug-in the app registers): there is no
 * album here, so an image saved to it is copied into the "Gallery" folder of the data folder
 * (Application.persistentDataPath), under its own file name.
 */
using System.IO;
using UnityEngine;

namespace EvdaFen.Services.SaveToGallery
{
    public class SaveToGalleryService : ISaveToGalleryService
    {
        public void SaveImageToPhotoAlbum(string path)
        {
            string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
            Directory.CreateDirectory(gallery);
            File.Copy(path, Path.Combine(gallery, Path.GetFileName(path)), true);
        }
    }
}
