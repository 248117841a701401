/*
 * Exports a WPF Table to an RTF file the user picks. The table is copied through a XAML round trip
 * and its columns are narrowed. The copy is then loaded into a TextRange by
 * WinFlowDocumentExport.loadDocument and saved as RTF.
 */
using System;
using System.Windows.Controls;
using System.IO;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Markup;

namespace midaVo
{
    /// <summary>
    /// 导出文档类
    /// </summary>
    public class CExport
    {
        public CExport(Table table , string fileName)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "rtf文件 (*.rtf)|*.rtf";
            dlg.FilterIndex = 0;
            dlg.RestoreDirectory = true;
            dlg.CreatePrompt = false;
            dlg.Title = "保存为rtf文件";
            // The default name is the given prefix followed directly by a timestamp in
            // yyyy-MM-dd-HH-mm-ss form, with no separator.
            dlg.FileName = fileName + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

            if (dlg.ShowDialog().Value)
            {
                // Saving and re-parsing the XAML gives an independent copy, so the width changes
                // below leave the on-screen table untouched.
                string xaml = XamlWriter.Save(table);
                Table tableExport = XamlReader.Parse(xaml) as Table;
                for (int i = 0; i < tableExport.Columns.Count; i++)
                {
                    tableExport.Columns[i].Width = new GridLength(1);
                }
                string exportXaml = XamlWriter.Save(tableExport);
                WinFlowDocumentExport wfde = new WinFlowDocumentExport();
                TextRange textRange = wfde.loadDocument(exportXaml);
                if (textRange.CanSave(DataFormats.Rtf))
                {
                    using (Stream fs = File.Create(dlg.FileName))
                    {
                        textRange.Save(fs, System.Windows.DataFormats.Rtf, true);
                    }
                    MessageBox.Show("导出成功！");
                }
                else
                {
                    MessageBox.Show("数据无法导出！");
                }
                textRange = null;
                wfde = null;
                GC.Collect();               
            }
        }
    }
}
