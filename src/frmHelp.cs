using System.Windows.Forms;

namespace AlmeNia
{
    /// <summary>
    /// Help window. ParentForm only holds a field of this type; nothing opens it.
    /// </summary>
    public class frmHelp : Form
    {
    }
}
