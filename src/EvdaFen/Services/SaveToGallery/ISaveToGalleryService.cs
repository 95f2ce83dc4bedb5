/*
 * The device's photo album: saves an image file into it. The platform registers its
 * implementation with Mvx.
 */
namespace EvdaFen.Services.SaveToGallery
{
    public interface ISaveToGalleryService
    {
        void SaveImageToPhotoAlbum(string path);
    }
}
