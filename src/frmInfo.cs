using System.Windows.Forms;

namespace AlmeNia
{
    /// <summary>
    /// Information window. ParentForm only holds a field of this type; nothing opens it.
    /// </summary>
    public class frmInfo : Form
    {
    }
}
