/*
 * Code-behind for the Modal XAML view; its constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalmeRen.Utils.Controls
{
    public partial class Modal
    {
        public Modal()
        {
            InitializeComponent();
        }
    }
}
