/*
 * Platform contract for taking, picking and saving images in a chosen format, plus a
 * file-existence check; imageId is optional.
 */
using TheBalancer.Classes;
namespace TheBalancer.Interfaces
{
    public interface  CameraInterface
    {
        void LaunchCamera(FileFormatEnum imageType, string imageId = null);
        void LaunchGallery(FileFormatEnum imageType, string imageId = null);
        void SaveImage(FileFormatEnum imageType, string imageId = null);
        bool FileExist(string filepath);
      
    }
}
