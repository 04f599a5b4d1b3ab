/*
 * Window that fills itself with a tree list showing one path discovery result, built during
 * construction.
 */
using System.Windows.Forms;

namespace CalraVan.G3_Dialogs
{
    public partial class G3_PathDisplay : Form
    {
        public G3_PathDisplay(G3_TreeList parentList, CalraVan.Messages.G3_DC_PathDiscoveryResult nodePath)
        {
            InitializeComponent();

            g3_TreeList1.ShowPath(parentList, nodePath);
        }
    }
}
