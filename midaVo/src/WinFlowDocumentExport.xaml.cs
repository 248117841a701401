/*
 * Parses a XAML string whose root should be a Table, appends it to the window's flow document fd,
 * and returns a TextRange spanning the whole document, so each call's range also covers tables
 * added by earlier calls.
 */
using System.Windows;
using System.Windows.Forms;

namespace midaVo
{
    /// <summary>
    /// WinFlowDocumentExport.xaml 的交互逻辑
    /// </summary>
    public partial class WinFlowDocumentExport : Window
    {
        public WinFlowDocumentExport()
        {
            InitializeComponent();
        }

        public System.Windows.Documents.TextRange loadDocument(string strXml)
        {
            System.Windows.Documents.Table strReturn = System.Windows.Markup.XamlReader.Parse(strXml) as System.Windows.Documents.Table;

            fd.Blocks.Add(strReturn);

            System.Windows.Documents.TextRange tr = new System.Windows.Documents.TextRange(fd.ContentStart, fd.ContentEnd);
            return tr;
        }
    }
}
