/*
 * Identifies a picture format: unknown, JPEG or BMP.
 */
namespace Lordevan.Graphics
{
    public enum PictureFormatID
    {
        Unknown,
        JPEG,
        BMP
    }
}
