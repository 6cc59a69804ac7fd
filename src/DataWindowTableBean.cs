/*
 * A UserControl that searches its own child controls for a WebDataWindow grid and hands it out,
 * optionally attaching a context menu whose single item writes the grid to a tab-separated file.
 * getDataWindow() must run first, since it fills the shared datawindow field that exportToExcel
 * and initColSort read. setContextMenuFlag only takes effect if it is called before
 * getDataWindow(). The four string properties just store query and update settings, and TableSql
 * and UpdateColStr are edited in the designer through the nested PropertyGridRichText dropdown.
 * InitializeComponent builds the menu, its click handler and the save dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;



namespace Plat.PlatControl
{
    public class DataWindowTableBean : System.Windows.Forms.UserControl
    {
        private string p_tablesql;
        private string p_tableName;
        private string p_updateTableName;
        private string p_updateColStr;

        /// <summary>
        /// Set only by the recursive search and null until a grid is found; the export and sort
        /// helpers read it afterwards.
        /// </summary>
        private WebDataWindow datawindow = null;
        /// <summary>
        /// Defaults to true, so getDataWindow attaches the menu unless setContextMenuFlag(false)
        /// ran beforehand.
        /// </summary>
        private bool enableContextMenu = true;


        #region 保存表为EXCEL开始

        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem 导出到EXCELToolStripMenuItem;

        internal System.Windows.Forms.SaveFileDialog SaveFileDialog1;
        #endregion



        /// <summary>
        /// The Editor attribute makes the designer's property grid open the multi-line rich-text
        /// dropdown for this text instead of a single-line box.
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string TableSql
        {
            get
            {
                return p_tablesql;
            }
            set
            {
                p_tablesql = value;
            }
        }
        public string TableName
        {
            get
            {
                return p_tableName;
            }
            set
            {
                p_tableName = value;
            }
        }
        public string UpdateTableName
        {
            get
            {
                return p_updateTableName;
            }
            set
            {
                p_updateTableName = value;
            }
        }

        [Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string UpdateColStr
        {
            get
            {
                return p_updateColStr;
            }
            set
            {
                p_updateColStr = value;
            }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DataWindowTableBean()
        {
            // This call is required by the Windows.Forms Designer.
            
            InitializeComponent();

        }


        /// <summary>
        /// Depth-first walk over the children of parentpanel: a WebDataWindow is stored, and
        /// anything else is searched recursively, so a grid's own children are never searched. Each
        /// match overwrites the field, so the grid reached last wins; with grid A followed by a
        /// panel holding grid B, the result is B. A null argument does nothing.
        /// </summary>
        private void getDataWindow(Control parentpanel) {

            int i = 0;
            int k = 0;
            Control con = null;

            if (parentpanel == null) {
            
            }
            else
            {
            
                k=parentpanel.Controls.Count;                
                
                for (i = 0; i <= k - 1; i++)
                {                    
                        if (parentpanel.Controls[i] is WebDataWindow)
                        {                         
                            datawindow = (WebDataWindow)parentpanel.Controls[i];                                                
                        }
                        else { 

                           con=parentpanel.Controls[i];                         
                           getDataWindow(con);
                       
                        }
                    
                }//endfor;
            }
        

        }

        /// <summary>
        /// Only getDataWindow() reads this flag, and passing false afterwards does not remove a
        /// menu already attached.
        /// </summary>
        public void setContextMenuFlag(Boolean flag) {
            enableContextMenu = flag;
        }
        /// <summary>
        /// Runs the search from this control. If no grid is found, it shows a message naming this
        /// control and returns null. Otherwise it attaches ContextMenuStrip1 when the flag is set
        /// and returns the grid.
        /// </summary>
        public WebDataWindow getDataWindow()
        {
            getDataWindow(this);

            if (datawindow == null) {
                MessageBox.Show("请先在" + this.Name + "上加DataWindow");
                return null;
            }

            if (enableContextMenu) {
                datawindow.ContextMenuStrip = ContextMenuStrip1;              
            }

            return datawindow;
        }


        #region 表保存为EXCEL开始
        /// <summary>
        /// Asks for a target file, then writes one line of visible column header texts and one line
        /// per row of visible cell values, separated by tabs. It reads datawindow, so a grid must
        /// already have been found by getDataWindow(). Cancelling the dialog or giving an empty
        /// name returns without writing.
        /// </summary>
        public void exportToExcel()
        {

            //------------------------------------------------COPY开始

            SaveFileDialog1.Filter = "Execl files (*.xls)|*.xls";
            SaveFileDialog1.FilterIndex = 0;
            SaveFileDialog1.RestoreDirectory = true;
            // CreatePrompt makes the dialog ask before creating a file that does not exist yet.
            SaveFileDialog1.CreatePrompt = true;
            SaveFileDialog1.Title = "Export Excel File";
            DialogResult result = SaveFileDialog1.ShowDialog();

            if (result != DialogResult.OK || SaveFileDialog1.FileName == "")
            {
               
                return;
            
            }

            System.IO.Stream myStream;

            myStream = SaveFileDialog1.OpenFile();


            // Encoding.GetEncoding(0) gives the system's default ANSI code page, so the text is
            // written in the local legacy encoding rather than UTF-8.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(myStream, System.Text.Encoding.GetEncoding(0));

            string str = "";
            try
            {
                //第一个输出列前不加分隔符
                int first = 0;
                while (first < datawindow.ColumnCount - 1 && !datawindow.Columns[first].Visible) first++;

                //写标题
                for (int i = 0; i <= datawindow.ColumnCount - 1; i++)
                {

                    //不输出隐藏列
                    if (!datawindow.Columns[i].Visible)
                    {
                        continue;

                    }

                    if (i > first)
                    {
                        str += "\t";
                    }

                    // Header texts are trimmed, but the cell values written below are not.
                    str += datawindow.Columns[i].HeaderText.Trim();

                }
                sw.WriteLine(str);

                //写内容
                for (int j = 0; j <= datawindow.Rows.Count - 1; j++)
                {
                    string tmpStr = "";

                    for (int i = 0; i <= datawindow.Columns.Count - 1; i++)
                    {
                        //不输出隐藏列
                        if (!datawindow.Columns[i].Visible)
                        {
                            continue;

                        }

                        if (i > first)
                        {
                            tmpStr += "\t";
                        }

                        // FormattedValue is the cell's value as the grid displays it, after the
                        // column's format is applied, rather than the raw stored value.
                        tmpStr += Convert.ToString(datawindow.Rows[j].Cells[i].FormattedValue); //解决yyyy-mm-dd hh:mm:ss选择其他格式时的的输出问题


                    }

                    sw.WriteLine(tmpStr);
                }
                sw.Close();
                myStream.Close();

            }
            catch (Exception e)
            {
                // Any failure while writing is reported in a message box with the full exception
                // text instead of being thrown to the caller.
                MessageBox.Show(e.ToString());

            }
            finally
            {
                sw.Close();
                myStream.Close();
            }


            //------------------------------------------------COPY结束

        }
        #endregion


        /// <summary>
        /// Sets every column to NotSortable so that clicking a header does not reorder rows;
        /// datawindow must already be set.
        /// </summary>
        private void initColSort() {
            int i = 0;

            for (i = 0; i <= datawindow.ColumnCount - 1; i++)
            {
            
                datawindow.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            
            }
        }

        public void DataWindowTableBean_Load(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Click handler for the context menu's only item, wired up in InitializeComponent.
        /// </summary>
        private void 导出到EXCELToolStripMenuItem_Click_1(object sender, System.EventArgs e)
        {
            exportToExcel();
        }

        #region Component Designer generated code
        /// <summary>
        /// Disposing components also disposes ContextMenuStrip1, because it was created inside that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.导出到EXCELToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.ContextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContextMenuStrip1
            // 
            this.ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.导出到EXCELToolStripMenuItem});
            this.ContextMenuStrip1.Name = "ContextMenuStrip1";
            this.ContextMenuStrip1.Size = new System.Drawing.Size(149, 26);
            // 
            // 导出到EXCELToolStripMenuItem
            // 
            this.导出到EXCELToolStripMenuItem.Name = "导出到EXCELToolStripMenuItem";
            this.导出到EXCELToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.导出到EXCELToolStripMenuItem.Text = "导出到EXCEL";
            this.导出到EXCELToolStripMenuItem.Click += new System.EventHandler(this.导出到EXCELToolStripMenuItem_Click_1);
            // 
            // DataWindowTableBean
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DataWindowTableBean";
            this.Size = new System.Drawing.Size(327, 220);
            this.ContextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Designer dropdown editor that shows a RichTextBox under the property and returns its
        /// text once the dropdown closes.
        /// </summary>
        private class PropertyGridRichText : System.Drawing.Design.UITypeEditor
        {
            public PropertyGridRichText()
            {
            }

            public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                try
                {
                    // The editor service comes from the property grid; when it is absent, or the
                    // value is not a string, the value is returned unchanged.
                    System.Windows.Forms.Design.IWindowsFormsEditorService editorService = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));

                    if (editorService != null)
                    {
                        if (value is string)
                        {
                            RichTextBox richText = new RichTextBox();
                            richText.Text = Convert.ToString(value);
                            // DropDownControl blocks until the dropdown closes, so the text read
                            // next is the edited text.
                            editorService.DropDownControl(richText);
                            return richText.Text;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only logged to the console, and the original value is returned,
                    // so a failed edit leaves the property as it was.
                    Console.WriteLine("PropertyGridRichText Error : " + ex.Message);
                    return value;
                }

                return value;
            }
        }

    }
}
