/*
 * Plain menu entry holding Id, ParentId and Name; nothing notifies on change.
 */
namespace DraroDex.Plugins.Logic.Common.Models
{
    public class MainMenuModel
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public string Name { get; set; }
    }
}
