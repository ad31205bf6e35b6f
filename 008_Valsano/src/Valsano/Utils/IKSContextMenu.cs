/*
 * Contract for objects that can pop up a context menu.
 */
namespace Valsano.Utils
{
    public interface IKsContextMenu
    {
        void PopupMenu();
    }
}
