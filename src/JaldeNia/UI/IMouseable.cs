/*
 * Contract letting a caller pass mouse wheel events on to an implementing object.
 */
using System.Windows.Forms;

namespace JaldeNia.UI
{
    public interface IMouseable
    {
        void DoMouseWheel(MouseEventArgs e);
    }
}
