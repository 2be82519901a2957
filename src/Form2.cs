/*
 * A borderless window, kept off the taskbar, that shows a zoomed splash image.
 */
using System.Windows.Forms;

namespace DaldaDor
{
    public partial class Form2 : Form
    {
        public Form2()
        {
            InitializeComponent();
        }
    }
}
