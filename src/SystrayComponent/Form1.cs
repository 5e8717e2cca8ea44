using System.Windows.Forms;

namespace SystrayComponent
{
    public partial class Form1 : Form
    {
    }
}
