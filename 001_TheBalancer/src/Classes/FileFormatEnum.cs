/*
 * Image file formats that the camera interface can be asked for.
 */
namespace TheBalancer.Classes
{
	public enum FileFormatEnum
	{
		PNG = 0,
		JPEG = 1,
	}
}
