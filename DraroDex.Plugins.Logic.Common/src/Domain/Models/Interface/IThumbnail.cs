/*
 * Declares one method that takes a source object and a base64 thumbnail string.
 */
namespace DraroDex.Plugins.Logic.Common.Domain.Models.Interface
{
    public interface IThumbnail
    {
        void ConvertObjectToModel(object obj, string base64Thumbnail);
    }
}
