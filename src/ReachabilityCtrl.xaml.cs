/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Interaction logic for ReachabilityCtrl.xaml
    /// </summary>
    public partial class ReachabilityCtrl : System.Windows.Controls.UserControl
    {
        public ReachabilityCtrl()
        {
            InitializeComponent();
        }
    }
}
