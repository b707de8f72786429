using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.Container
{
    /// <summary>
    /// Empty subclass that gives container groups their own type.
    /// </summary>
    public class ContainerGroupItem : GroupItemBase
    {
    }
}
