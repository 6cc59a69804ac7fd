/*
 * Extends the Windows Forms grid into a bound data-entry grid. setDataSource attaches a
 * BindingSource whose DataSource is a DataSet, and the value, row and filter helpers all read and
 * write through that source or its DataTable. The grid event handlers below, which
 * InitializeComponent attaches, forward edits, row focus, key presses and validation to the
 * DataBeanEventInterface callback and, when a card is set, to DataWindowCardInterface. Shared
 * flags gate editing: haveCard blocks in-grid editing, and isEdit with the row state locks
 * unchanged rows. rowValidatingFlag and deletingFlag decide when the row validation callbacks run,
 * and Enter is intercepted to jump to the next cell whose column is not read-only.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Data;

namespace Plat.PlatControl
{
    [Serializable()]
    public class WebDataWindow : DataGridView
    {
        /// <summary>
        /// 数据网格的回调方法接口
        /// </summary>
        DataBeanEventInterface dwEventInterFace = null;
        /// <summary>
        /// Card editor, stored only after its initCard accepts this grid. While it is set, every
        /// value change is also pushed to it through itemDataChanged.
        /// </summary>
        DataWindowCardInterface dwCardInterFace = null;
       
        /// <summary>
		/// 数据窗口对象名称
		/// </summary>
        private string p_dwName = null;
        //哪些列允许为空的判断
        private string noNullColStr = null;
        /// <summary>
        /// 是否有行号列标志，默认有
        /// </summary>
        private bool rowNumberFlag = true;
        /// <summary>
        /// Holds the result of the most recent ItemChanging, RowValidating or RowFocusChanging
        /// callback, and getEventRet exposes it as 1 or 0. It starts true, so a grid that has not
        /// validated anything yet reports 1.
        /// </summary>
        bool eventRet = true;           //执行校验时触发当前用户自定义事件的返回值
        /// <summary>
        /// 是否允许修改，默认是允许
        /// </summary>
        private bool isEdit = true;
        /// <summary>
        /// 按回车键事件
        /// </summary>
        public event System.EventHandler enterKey = null;
        /// <summary>
        /// 回车键是否启用默认操作
        /// </summary>
        private bool defaultEnterKeyFlag = true;
        /// <summary>
        /// 检索类列数组
        /// </summary>
        private ArrayList selectColArray = null;
        /// <summary>
        /// 检索类列界面格式
        /// </summary>
        private DataGridViewCellStyle selectColumnStyle = null;
        ///是否有前置卡片
        private bool haveCard = false;
        //改变焦点时是否进入校验事件
        private bool rowValidatingFlag = false;

        /// <summary>
        /// Table behind the binding source, resolved in setDataSource. insertRow, clearData,
        /// AcceptChanges, getColumnDataType and the primary-key lookup in addRow work on it
        /// directly rather than through the grid.
        /// </summary>
        private DataTable dt = null;//绑定的数据表
        /// <summary>
        /// Every row-indexed accessor (setValue, getValue, getDataRow, setCurRow) indexes into this
        /// source, so row numbers are positions in its current sort and filter order.
        /// </summary>
        private BindingSource bds = null;//绑定的数据表

        /// <summary>
        /// 过滤条件
        /// </summary>
        private string filterString = null;
        /// <summary>
        /// Used by Filter only when no binding source is set, in which case filterString is applied
        /// here.
        /// </summary>
        private DataView dv = null;

        /// <summary>
        /// 编辑类型，此值赋为何值一定在操作该页面前写
        /// ，值本没有意义，这表示该Edit页面是如何编辑打开的
        /// 1 增加 2 删除 3 更新
        /// </summary>
        private int editType = 1;
        /// <summary>
        /// Sets the grid to show only explicitly defined columns and only rows created through this
        /// class. The lookup-column style is built once here and shared by every lookup column.
        /// </summary>
        public WebDataWindow()
        {
            // Columns must be declared with DataPropertyName set, because every lookup by data
            // column name in this class matches against that property.
            this.AutoGenerateColumns = false;
            this.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.RowHeadersWidth = 20;
            // With the placeholder new row disabled, Rows.Count - 1 is the last real row, which
            // addRow relies on when it moves to the added row.
            this.AllowUserToAddRows = false;
            // Editing starts as soon as a cell becomes current. Moving with Enter or setting
            // CurrentCell therefore raises CellBeginEdit, where the lock rules are applied.
            this.EditMode = DataGridViewEditMode.EditOnEnter;
            this.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.CausesValidation = true;

            this.ShowCellErrors = true;
            this.AllowUserToOrderColumns = true;

            selectColumnStyle = getSelectColumnStyle();
            InitializeComponent();
        }

        /// <summary>
        /// A value of 1 makes each later RowEnter turn isEdit off, which locks unchanged rows.
        /// Other values leave isEdit as setIsEdit left it.
        /// </summary>
        public void setEditType(int edittype)
        {
            editType = edittype;
        }

        /// <summary>
        /// 生成对象
        /// </summary>
        /// <returns>生成一个数据窗口行对象</returns>
        private DataGridViewRow createModuleRow()
        {

            DataGridViewRow row = new DataGridViewRow();
            DataRow rowData = (DataRow)row.DataBoundItem;
            if (rowData.RowState == DataRowState.Unchanged)
            {
                this.ReadOnly = true;
            }
            else
            {
                this.ReadOnly = false;
            }
            return row;

        }
        /// <summary>
        /// When false, rows whose state is Unchanged can neither be edited nor opened with a lookup
        /// double-click. Added and modified rows stay editable.
        /// </summary>
        public void setIsEdit(bool editFlag)
        {
            isEdit = editFlag;
        }
        /// <summary>
        /// Marks columns whose DataPropertyName appears in colArray as lookup columns and gives
        /// them the light cyan style. ArrayList.Contains makes the match case-sensitive, and only
        /// columns present at the time of the call are styled.
        /// </summary>
        public void setSelectColArray(ArrayList colArray)
        {
            this.selectColArray = colArray;
            //构造样式,选择类型的列样式必须不能只读
            int i = 0;
            int colCount = 0;
            colCount = this.ColumnCount;
            DataGridViewColumn dgvColumn = null;
            string colname = "";
            for (i = 0; i <= colCount - 1; i++)
            {
                dgvColumn = this.Columns[i];
                colname = dgvColumn.DataPropertyName;
                if (this.selectColArray.Contains(colname))
                {
                    // All lookup columns share the one style object made in the constructor, so
                    // changing that object restyles all of them together.
                    this.Columns[i].DefaultCellStyle = selectColumnStyle;
                }
            }
        }
        private DataGridViewCellStyle getSelectColumnStyle()
        {
            DataGridViewCellStyle dataGridViewCellStyle=new DataGridViewCellStyle();
            dataGridViewCellStyle.BackColor=Color.LightCyan;
            return dataGridViewCellStyle;
        }
        public ArrayList getSelectColArray()
        {
            return this.selectColArray;
        }
        /// <summary>
        /// 数据窗口的名称，该名称与所对应的界面格式保持一致
        /// 即：名称=“数据窗口对象名.界面格式”
        /// 如果对象名所对应的文件无界面格式则该属性无意义
        /// </summary>
        public string dataWindowName
        {
            get
            {
                return this.p_dwName;
            }
            set
            {
                this.p_dwName = value;
            }
        }

        /// <summary>
        /// 控件初始化函数
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            this.BackgroundColor = System.Drawing.SystemColors.Info;
            this.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.WebDataWindow_CellBeginEdit);
            this.CellEndEdit += new DataGridViewCellEventHandler(this.WebDataWindow_CellEndEdit);
            this.DataError += new DataGridViewDataErrorEventHandler(this.WebDataWindow_DataError);
            this.RowPostPaint += new DataGridViewRowPostPaintEventHandler(this.WebDataWindow_RowPostPaint);
            this.CellDoubleClick += new DataGridViewCellEventHandler(this.WebDataWindow_CellDoubleClick);
            this.CellValueChanged += new DataGridViewCellEventHandler(this.WebDataWindow_CellValueChanged);
            this.RowEnter += new DataGridViewCellEventHandler(this.WebDataWindow_RowEnter);
            this.KeyDown += new KeyEventHandler(this.WebDataWindow_KeyDown);
            this.RowValidating += new DataGridViewCellCancelEventHandler(this.WebDataWindow_RowValidating);
            this.CellValidating += new DataGridViewCellValidatingEventHandler(this.WebDataWindow_CellValidating);
            this.LostFocus += new EventHandler(WebDataWindow_LostFocus);
            this.CellLeave += new DataGridViewCellEventHandler(WebDataWindow_CellLeave);
            this.GotFocus += new EventHandler(WebDataWindow_GotFocus);
            this.EnableHeadersVisualStyles = false;
            this.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.RowTemplate.Height = 23;

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Moves the current cell forward when its column is read-only, using the same search as
        /// Enter. If no editable cell follows, the current cell stays where it is. CurrentCell must
        /// not be null, and exceptions from assigning it are ignored.
        /// </summary>
        public void initFocus()
        {
            DataGridViewCell cell = null;
            int index = 0;
            index = this.CurrentCell.ColumnIndex;
            if (this.Columns[index].ReadOnly)
            {
                cell = findNextCell(this.CurrentCell);
                if(cell!=null)
                {
                    try
                    {
                        this.CurrentCell = cell;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                
            }
        }
        /// <summary>
        /// The source's DataSource must be a DataSet, and its DataMember names the table that is
        /// kept in dt. The grid itself is bound to the source, not to the table.
        /// </summary>
        public void setDataSource(BindingSource bindingSource)
        {
            bds = bindingSource;
            this.DataSource = this.bds;
            dt = ((DataSet)bds.DataSource).Tables[bds.DataMember];
        }
        /// <summary>
        /// Writes a value into the bound row and refreshes the matching grid cell, then raises
        /// callbacks as if the user had changed it: the card first, then popSelect for a lookup
        /// column or ItemChanged for any other column. Row -1 is ignored. On failure a message is
        /// shown and no callback runs.
        /// </summary>
        public void setValue(int row, string colname, object value)
        {
            if (row == -1)
            {
                return;
            }
            try
            {
                int col = 0;
                DataGridViewColumn dgvColumn = null;
                DataRowView dra;
                dra = (DataRowView)this.bds[row];
                dra[colname] = value;
                dgvColumn = getDataGridColumn(colname);
                if (dgvColumn != null)
                {
                    col = dgvColumn.Index;
                    // Needed because the write went to the DataRowView rather than to the cell. A
                    // table column with no grid column skips this refresh but still gets its
                    // callbacks.
                    this.UpdateCellValue(col, row);
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("第" + Convert.ToString(row) + "行" + colname + "列付值" + Convert.ToString(value) + "失败");
                return;
            }

            // Without an event interface no callback is raised at all, and that includes the card
            // notification below.
            if (dwEventInterFace == null)
            {
                return;
            }
            if (dwCardInterFace != null)
            {
                dwCardInterFace.itemDataChanged(this, colname, value);
            }
            if (isSelectColumn(colname))//判断是否为检索列
            {
                // Clearing a lookup column to DBNull does not open a lookup. For example,
                // setValue(2, code, DBNull.Value) updates row 2 and notifies only the card.
                if (value == DBNull.Value)
                {
                    return;
                }
                dwEventInterFace.popSelect(this, "ItemChanged", colname);
                return;
            }
            else
            {
                dwEventInterFace.ItemChanged(this, row, colname, value);
            }
        }
        /// <summary>
        /// Performs the same write and refresh as setValue, but neither popSelect nor ItemChanged
        /// is raised. Only the card is told, and only when an event interface is also set.
        /// </summary>
        public void setValueWithEvent(int row, string colname, object value)
        {
            if (row == -1)
            {
                return;
            }
            try
            {
                int col = 0;
                DataGridViewColumn dgvColumn = null;
                DataRowView dra;
                dra = (DataRowView)this.bds[row];
                dra[colname] = value;
                dgvColumn = getDataGridColumn(colname);
                if (dgvColumn != null)
                {
                    col = dgvColumn.Index;
                    this.UpdateCellValue(col, row);
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("第" + Convert.ToString(row) + "行" + colname + "列付值" + Convert.ToString(value) + "失败");
                return;
            }

            if (dwEventInterFace == null)
            {
                return;
            }
            if (dwCardInterFace != null)
            {
                dwCardInterFace.itemDataChanged(this, colname, value);
            }
        }
        /// <summary>
        /// Reads through the binding source, so row is a position in its current order. DBNull and
        /// failure both come back as null, and a failure (bad row or column name) also shows a
        /// message.
        /// </summary>
        public object getValue(int row, string colname)
        {
            try
            {
                object obj = null;
                DataRowView drv = (DataRowView)this.bds[row];
                obj = drv[colname];
                if(obj is DBNull)
                {
                    return null;
                }
                return obj;
            }
            catch
            {
                MessageBox.Show("第" + Convert.ToString(row) + "行" + colname + "列的值失败");
                return null;
            }
        }
        /// <summary>
        /// Converts the last callback result: true gives 1 and false gives 0.
        /// </summary>
        public int getEventRet()
        {
            return Convert.ToInt32(this.eventRet);
        }
        /// <summary>
        /// Returns the underlying DataRow at a binding-source position. It returns null when the
        /// position is out of range or the item is not a DataRowView.
        /// </summary>
        public DataRow getDataRow(int row)
        {
            try
            {
                DataRowView drv = (DataRowView)this.bds[row];
                if (drv != null)
                {
                    return drv.Row;
                }
            }
            catch (System.Exception)
            {
                return null;
            }
            return null;
        }
        /// <summary>
        /// Uses the binding source's current item, so after addRow this is the newly added row.
        /// Returns null when the source has no current item.
        /// </summary>
        public DataRow getCurDataRow()
        {
            DataRowView drv = (DataRowView)this.bds.Current;
            if (drv != null)
            {
                return drv.Row;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Writes through the grid cells instead of the data row, to every column bound to
        /// dataColName (compared case-sensitively). Exceptions, such as one from an out-of-range
        /// row, are reported in a warning box.
        /// </summary>
        public void setCellValue(int row, string dataColName, object value)
        {
            try
            {
                int i = 0;
                int colCount = 0;
                colCount = this.Columns.Count;
                for (i = 0; i <= colCount - 1; i++)
                {
                    if (this.Columns[i].DataPropertyName == dataColName)
                    {
                        this.Rows[row].Cells[i].Value = value;
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("列" + dataColName + "付值错误" + ex.Message, "警告",
    MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// Returns the cell value of the first column whose DataPropertyName equals dataColName
        /// exactly, or null if no column matches. An invalid row index is not caught here.
        /// </summary>
        public object getCellValue(int row, string dataColName)
        {
            int i = 0;
            int colCount = 0;
            colCount = this.Columns.Count;
            for (i = 0; i <= colCount - 1; i++)
            {
                if (this.Columns[i].DataPropertyName == dataColName)
                {
                    return this.Rows[row].Cells[i].Value;
                }
            }
            return null;

        }
        /// <summary>
        /// 返回数据窗口关联的数据表表达
        /// </summary>
        /// <returns></returns>
        public DataTable getDataTable()
        {
            return this.dt;
        }
        /// <summary>
        /// 返回当前行，没有当前行的时候返回为-1
        /// </summary>
        /// <returns></returns>
        public long getCurRow()
        {
            // CurrentRow is null when the grid has no current cell. The resulting exception is
            // swallowed, so -1 is returned.
            try
            {
                return this.CurrentRow.Index;

            }
            catch
            {
            }
            return -1;
        }
        /// <summary>
        /// 保存数据表格的当前显示状态，
        /// 将保存到文件中
        /// </summary>
        public void saveFace()
        {
            // Collects each column's data name, header and width into a table named face and
            // writes it as XML, using the control's Name as the file path. It then shows a list of
            // header:width lines, one per column.
            int colnums = this.ColumnCount;
            int i = 0;
            string grid = "";
            DataTable dtGrid = new DataTable("face");
            DataRow drGrid = null;
            dtGrid.Columns.Add("colname");
            dtGrid.Columns.Add("headtext");
            dtGrid.Columns.Add("colwidth");
            for (i = 0; i <= colnums - 1; i++)
            {
                grid = grid + this.Columns[i].HeaderText.ToString() + ":" + this.Columns[i].Width.ToString() + "\n";
                drGrid = dtGrid.NewRow();
                drGrid["colname"] = this.Columns[i].DataPropertyName;
                drGrid["headtext"] = this.Columns[i].HeaderText;
                drGrid["colwidth"] = this.Columns[i].Width;
                drGrid.EndEdit();
                dtGrid.Rows.Add(drGrid);
            }

            dtGrid.WriteXml(this.Name);
            MessageBox.Show(grid);
        }
        /// <summary>
        /// Turning this off stops RowPostPaint from drawing row numbers, while the row header keeps
        /// its width.
        /// </summary>
        public void setRowNumberFlag(bool flag)
        {
            this.rowNumberFlag = flag;
        }

        /// <summary>
        /// 接受所有数据修改
        /// </summary>
        /// <returns>true接受成功 false接受失败</returns>
        public bool acceptData()
        {
            // Commits the grid's pending cell edit first, then ends the binding source's pending
            // row edit, such as a row from addRow. Any exception, for example a constraint
            // violation, gives false.
            try
            {
                this.EndEdit();
                this.bds.EndEdit();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        public void setFilter(string filterString)
        {
            this.filterString = filterString;
        }
        public string getFilter()
        {
            return this.filterString;
        }
        /// <summary>
        /// Applies filterString to the binding source. An expression the source rejects is reported
        /// in a message, and the rows stay as the previous filter left them.
        /// </summary>
        public void Filter()
        {
            if (bds == null)
            {
                this.dv.RowFilter = filterString;
            }
            else
            {
                try
                {
                    this.bds.Filter = this.filterString;
                }
                catch (System.Exception)
                {
                    MessageBox.Show("过滤条件" + this.filterString + "错误");
                }
            }
        }
        /// <summary>
        /// 增加一行，返回新的行的数据行对象
        /// </summary>
        /// <returns></returns>
        public DataRowView addRow()
        {
            
            // Sorts the grid by the table's first primary-key column, adds a pending row through
            // the binding source, makes it current and moves off a read-only first column. For a
            // table without a primary key the lookup fails inside the try, and the row is added
            // without sorting. A key column missing from the grid produces a message.
            DataRowView drvAdd;
            string pkname = "";
            int index = 0;
            try
            {
                pkname = this.dt.PrimaryKey[0].ColumnName;
                index = this.getColIndex(pkname);
                if(index>=0)
                {
                    this.Sort(this.Columns[index], System.ComponentModel.ListSortDirection.Ascending);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("获取表格"+this.Name+"主键失败");
                }
            }
            catch(System.Exception)
            {
            }
            // AddNew returns a DataRowView that is still being edited. It becomes a committed
            // table row once acceptData or another EndEdit ends that edit.
            drvAdd = (DataRowView)bds.AddNew();
            // The pending row is shown last, so the last grid index selects it, and setCurRow
            // moves the source position there.
            setCurRow(this.Rows.Count - 1);
            //需要先移动设置好当前行后才可以设置数据的有效性
            initFocus();
            return drvAdd;
        }

        /// <summary>
        /// Suppresses row validation while the row at a binding-source position is removed.
        /// deletingFlag stops LostFocus and GotFocus from changing rowValidatingFlag in the
        /// meantime. Afterwards validation is switched on, even if it was off before.
        /// </summary>
        public void deleterow(int index)
        {
            //移除的时候透过不处理数据的校验检查
            deletingFlag = true;
            rowValidatingFlag = false;
            bds.RemoveAt(index);
            rowValidatingFlag = true;
            deletingFlag = false;
        }
        public void deleterow()
        {
            //移除的时候透过不处理数据的校验检查
            deletingFlag = true;
            rowValidatingFlag = false;
            bds.RemoveCurrent();
            rowValidatingFlag = true;
            deletingFlag = false;
        }
        /// <summary>
        /// Removes every row of the table outright; the rows are not marked Deleted.
        /// </summary>
        public void clearData()
        {
            dt.Clear();
        }
        /// <summary>
        /// Inserts a blank row into the table at the current grid row index, or at 0 when there is
        /// no current row, and returns null when there is no table. The new row has state Added, so
        /// it stays editable while isEdit is off.
        /// </summary>
        public DataRow insertRow()
        {
            int index = 0;
            
            try
            {
                index = this.CurrentRow.Index;
            }
            catch
            {
                index = 0;
            }
            if (dt == null)
            {
                return null;
            }
            DataRow drNew = dt.NewRow();
            dt.Rows.InsertAt(drNew, index);
            return drNew;
        }
        /// <summary>
        /// 在指定行处插入一个数据待修改，修改完毕必须调用endedit函数
        /// </summary>
        /// <returns></returns>
        public void insertRow(int row, DataRow rowData)
        {
            // Negative positions are refused with a message. rowData must be a new row of this
            // table, which InsertAt adds at that position.
            if (row < 0)
            {
                MessageBox.Show("没有"+Convert.ToString(row)+"行");
                return;
            }
            if(dt==null)
            {
                return;
            }
            dt.Rows.InsertAt(rowData, row);
            // Ends any pending edit on the inserted row so its values are committed.
            rowData.EndEdit();
        }
        /// <summary>
        /// Marks every row Unchanged. Together with isEdit false, this locks all existing rows
        /// against editing. Failures are ignored.
        /// </summary>
        public void AcceptChanges()
        {
            try
            {
                this.dt.AcceptChanges();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 开始修改数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Applies the edit lock. In card mode every edit is blocked; otherwise a row is locked
            // only when it is Unchanged and isEdit is false. Example: after AcceptChanges with
            // isEdit false, a row from addRow (Added) can be edited, while loaded rows cannot.
            DataRow rowData;
            if(haveCard==true)
            {
                //如果有卡片则禁止编辑
                e.Cancel = true;
                return;
            }
            //已经更新过的数据行
            rowData = ((DataRowView)this.Rows[e.RowIndex].DataBoundItem).Row;
            if (rowData.RowState == DataRowState.Unchanged && this.isEdit == false)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// 修改结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
            }
            catch
            {
            }
        }
        /// <summary>
        /// 处理按回车键响应数据网格中的空格对应
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Exceptions that escape the inner guard, for example from the base class, are shown
            // as a warning, and the key is reported as not handled.
            try 
            {
                // Enter is consumed by returning true, so the grid's own Enter handling, which
                // moves down a row, does not run. With the default flag on, the current cell moves
                // to the next editable cell; with it off, only the enterKey event is raised.
                if (keyData == Keys.Return)
                {
                    if (defaultEnterKeyFlag)
                    {
                        DataGridViewCell cell = null;
                        cell = findNextCell(this.CurrentCell);
                        if (cell != null)
                        {
                            try
                            {
                                this.CurrentCell = cell;
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        if (this.enterKey != null) this.enterKey(this, new System.EventArgs());
                    }
                    return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
            catch (System.Exception e)
            {
                MessageBox.Show("数据不符合要求 " + e.Message, "警告", MessageBoxButtons.OK);
                return false;
            }
        }

        /// <summary>
        /// 数据网格拒绝显示错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling this event keeps the grid from showing its own error dialog for values it
            // cannot convert or commit.
            e.Cancel = true;
        }

        /// <summary>
        /// 设置数据网格的回调方法的接口
        /// </summary>
        /// <param name="dwInterFace">回调方法接口对象</param>
        public void setDataWindowEventInterFace(DataBeanEventInterface dwInterFace)
        {
            dwEventInterFace = dwInterFace;
        }
        /// <summary>
        /// 如果需要显示行号则增加行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Draws the 1-based row number at the top-left of the row bounds, over the row header.
            // RowIndex 0 shows 1 and RowIndex 9 shows 10.
            if (!rowNumberFlag) return;
            // Mono leaves the inherited row font empty; the grid's own font is used then.
            using (var brush = new SolidBrush(this.RowHeadersDefaultCellStyle.ForeColor))
            e.Graphics.DrawString((e.RowIndex + 1).ToString(), e.InheritedRowStyle.Font ?? this.Font,
                brush, e.RowBounds.Location.X, e.RowBounds.Location.Y);
        }
        /// <summary>
        /// Returns the next cell in reading order whose column is not read-only. Past the last
        /// column it wraps to column 0 of the next row, and it returns null once that would pass
        /// the last row. Example with 3 columns: cell (row 0, col 2) moves to (row 1, col 0), and
        /// if column 0 is read-only the recursion goes on to (row 1, col 1). Only the column's
        /// ReadOnly is checked, not the cell's.
        /// </summary>
        private DataGridViewCell findNextCell(DataGridViewCell cell)
        {
            int colCount=0;
            int curColIndex = 0;
            int curRowIndex=0;
            curRowIndex=cell.RowIndex;
            curColIndex = cell.ColumnIndex;
            colCount = this.Columns.Count;
            if (curColIndex == colCount - 1)
            {
                curColIndex = 0;
                curRowIndex++;

            }
            else
            {
                curColIndex++;
            }
            if(curRowIndex==this.Rows.Count)
            {
                return null;
            }
            if (this.Columns[curColIndex].ReadOnly == true)
            {
                return findNextCell(this.Rows[curRowIndex].Cells[curColIndex]);
            }
            else
            {
                return this.Rows[curRowIndex].Cells[curColIndex];
            }
        }
        /// <summary>
        /// Finds a column by DataPropertyName, ignoring case, and returns the first match or null.
        /// setValue uses it, so values can still be written to table columns that have no grid
        /// column.
        /// </summary>
        public DataGridViewColumn getDataGridColumn(string DataPropertyName)
        {
            int i=0;
            int colCount=0;
            string colName;
            colCount = this.Columns.Count;
            for (i = 0; i <= colCount - 1; i++)
            {
                colName = this.Columns[i].DataPropertyName.ToLower();
                if (colName == DataPropertyName.ToLower())
                {
                    return this.Columns[i];
                }
            }
            return null;

        }
        /// <summary>
        /// 是否用卡片专门编辑数据
        /// </summary>
        /// <param name="flag"></param>
        public void setUseCardFlag(bool flag)
        {
            haveCard = flag;
        }
        /// <summary>
        /// initCard decides whether the card is kept. When it returns false, any card set earlier
        /// stays in place.
        /// </summary>
        public void setCard(DataWindowCardInterface card)
        {
            if (!(card.initCard(this)))
            {
                return;
            }
            dwCardInterFace = card;
        }
        /// <summary>
        /// Does nothing without a card. Double-clicking a non-lookup cell calls this before the
        /// DoubleClick callback.
        /// </summary>
        public void showCard()
        {
            if (dwCardInterFace == null)
            {
                return;
            }
            dwCardInterFace.showCard(this);
        }

        /// <summary>
        /// 用户双击数据也触发数据网格的回掉方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on a lookup column opens a lookup through popSelect unless it hits
            // the header row, a read-only column or a locked row. On any other column it shows the
            // card and raises DoubleClick, even on the column header row, where RowIndex is -1.
            if (dwEventInterFace == null)
            {
                return;
            }
            string dataColName = "";
            // ColumnIndex -1 is the row header, which has no data column.
            if (e.ColumnIndex == -1)
            {
                return;
            }
            dataColName = this.Columns[e.ColumnIndex].DataPropertyName;
            //双击触发检索事件
            if (isSelectColumn(e.ColumnIndex))//判断是否为检索列
            {
                if (e.RowIndex < 0)
                {
                    return;
                }
                if (e.ColumnIndex < 0)
                {
                    return;
                }
                if (this.Columns[e.ColumnIndex].ReadOnly)
                {
                    return;
                }
                DataRow rowData = ((DataRowView)this.Rows[e.RowIndex].DataBoundItem).Row;
                // Uses the same lock rule as CellBeginEdit, so a locked row cannot be changed
                // through a lookup either.
                if (rowData.RowState == DataRowState.Unchanged && this.isEdit == false)
                {
                    return;
                } 
                dwEventInterFace.popSelect(this, "DoubleClick", dataColName);
            }
            else
            {
                showCard();
                dwEventInterFace.DoubleClick(this, e.RowIndex, dataColName);
            }
        }
        /// <summary>
        /// The index must be a valid column. With no lookup list set, every column counts as an
        /// ordinary column.
        /// </summary>
        public bool isSelectColumn(int index)
        {
            string colname = "";
            colname = this.Columns[index].DataPropertyName;
            if (selectColArray == null)
            {
                return false;
            }
            return selectColArray.Contains(colname);
        }
        public bool isSelectColumn(string colname)
        {
            if (selectColArray == null)
            {
                return false;
            }
            return selectColArray.Contains(colname);
        }
        /// <summary>
        /// 单元格值发生改变时触发相应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Runs after a cell's value is committed. Header cells and read-only columns are
            // skipped, and the card gets the new value. Lookup columns then raise popSelect, and
            // other columns raise ItemChanged with the value read back through getCellValue.
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex < 0)
            {
                return;
            }
            if (this.Columns[e.ColumnIndex].ReadOnly)
            {
                return;
            }
            if (dwEventInterFace == null)
            {
                return;
            }
            string dataColName = "";
            dataColName = this.Columns[e.ColumnIndex].DataPropertyName;
            if (dwCardInterFace != null)
            {
                dwCardInterFace.itemDataChanged(this, dataColName, getCellValue(e.RowIndex, dataColName));
            }
            if (isSelectColumn(e.ColumnIndex))//判断是否为检索列
            {
                dwEventInterFace.popSelect(this, "ItemChanged", dataColName);
                return;
            }
            else
            {
                dwEventInterFace.ItemChanged(this, e.RowIndex, dataColName, getCellValue(e.RowIndex, dataColName));
            }
        }
        /// <summary>
        /// 返回第Index列的数据库列名称
        /// </summary>
        /// <param name="index">第几列</param>
        /// <returns></returns>
        public string getColName(int index)
        {
            // Returns an empty string for an index outside the column collection.
            string colName = "";
            try
            {
                colName = this.Columns[index].DataPropertyName;
            }
            catch (System.Exception)
            {
                colName = "";
            }
            return colName;
        }
        /// <summary>
        /// 返回一列的序号
        /// </summary>
        /// <param name="colName">数据库列名称</param>
        /// <returns>序号</returns>
        public int getColIndex(string colName)
        {
            // Searches by DataPropertyName, ignoring case, and returns the first matching grid
            // position or -1. Example: getColIndex(ID) finds a column bound to id.
            int curColIndex = 0;
            string curColName = "";
            curColIndex = 0;
            while (curColIndex <= this.ColumnCount - 1)
            {
                try
                {
                    curColName = this.Columns[curColIndex].DataPropertyName;
                }
                catch (System.Exception)
                {

                    curColName = "";
                }
                if (curColName.ToLower() == colName.ToLower())
                {
                    return curColIndex;
                }
                curColIndex++;
            }
            return -1;
        }
        /// <summary>
        /// 焦点改变的时候触发相应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // While editType is 1, entering any data row turns isEdit off again, even after
            // setIsEdit(true). The handler then reports the row and column of the new focus.
            if (e.RowIndex < 0)
            {
                return;
            }
            if (editType == 1)
            {
                isEdit = false;
            }
            if (dwEventInterFace == null)
            {
                return;
            }
            string dataColName = "";
            dataColName = this.Columns[e.ColumnIndex].DataPropertyName;
            dwEventInterFace.RowFocusChanged(this, e.RowIndex, dataColName);

        }
        /// <summary>
        /// 用户触发了按键事件调用相应的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Forwards key presses to the callback interface. Enter is consumed in ProcessCmdKey,
            // so it does not arrive here.
            if (dwEventInterFace == null)
            {
                return;
            }
            this.dwEventInterFace.KeyClicked(this,e);
        }
        /// <summary>
        /// Row validation runs only when an event interface is set and rowValidatingFlag is on.
        /// RowValidating and RowFocusChanging are both called, and either one returning false
        /// cancels leaving the row. eventRet ends up holding only the RowFocusChanging result.
        /// </summary>
        private void WebDataWindow_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            //离开行才进入行级检查
            if (e.RowIndex < 0)
            {
                return;
            }
            //检查之前首先接受修改，否则当前数据修改会被视为未被修改
            //必须调用上层引用，否则移动行返回值（可能移动前当前行已经离开正常的数据）无效
            if (dwEventInterFace == null)
            {
                return;
            }
            //进入检查后触发相应事件，删除行的时候不触发校验事件
            if (rowValidatingFlag == false)
            {
                // The flag is off while a row is being deleted and after the grid loses focus, so
                // removing a row or clicking elsewhere does not trigger row checks.
                return;
            }
            string dataColName = "";
            dataColName = this.Columns[e.ColumnIndex].DataPropertyName;
            eventRet = dwEventInterFace.RowValidating(this, e.RowIndex);
            if (eventRet == false)
            {
                e.Cancel = true;
            }
            eventRet = dwEventInterFace.RowFocusChanging(this, e.RowIndex, dataColName);
            if (eventRet == false)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// 改变数据前触发相应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">事件参数</param>
        private void WebDataWindow_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            if (dwEventInterFace == null)
            {
                return;
            }
            //进入检查后触发相应事件
            string dataColName = "";
            dataColName = this.Columns[e.ColumnIndex].DataPropertyName;
            // FormattedValue is the value as typed, before it is parsed to the column type. A
            // false result cancels validation and keeps the user in the cell.
            eventRet = dwEventInterFace.ItemChanging(this, e.RowIndex, dataColName, e.FormattedValue);
            if (eventRet == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Turning this off hands Enter to the enterKey event instead of moving to the next cell.
        /// </summary>
        public void setDefaultEnterKeyFlag(bool flag)
        {
            defaultEnterKeyFlag = flag;
        }

        /// <summary>
        /// Maps the table column's .NET type name to Numeric, Date or String. For example, an Int32
        /// column gives Numeric, DateTime gives Date and Boolean counts as Numeric. A name not in
        /// the table falls into the catch and gives String, as does any type not listed.
        /// </summary>
        public string getColumnDataType(string colName)
        {
            string objExpType = "";
            string exp = "";
            try
            {
                //数据表中获取类型
                objExpType = dt.Columns[colName].DataType.ToString();
            }
            catch (System.Exception)
            {
                objExpType = "System.String";
            }
            switch (objExpType)
            {
                case "System.Integer":
                    exp = "Numeric";
                    break;
                case "System.Decimal":
                    exp = "Numeric";
                    break;
                case "System.Boolean":
                    exp = "Numeric";
                    break;
                case "System.Byte":
                    exp = "Numeric";
                    break;
                case "System.Char":
                    exp = "String";
                    break;
                case "System.DateTime":
                    exp = "Date";
                    break;
                case "System.Double":
                    exp = "Numeric";
                    break;
                case "System.Int16":
                    exp = "Numeric";
                    break;
                case "System.Int32":
                    exp = "Numeric";
                    break;
                case "System.Int64":
                    exp = "Numeric";
                    break;
                case "System.SByte":
                    exp = "Numeric";
                    break;
                case "System.Single":
                    exp = "Numeric";
                    break;
                case "System.String":
                    exp = "String";
                    break;
                case "System.UInt16":
                    exp = "Numeric";
                    break;
                case "System.UInt32":
                    exp = "Numeric";
                    break;
                case "System.UInt64":
                    exp = "Numeric";
                    break;
                default:
                    exp = "String";
                    break;

            }
            return exp;
        }
        /// <summary>
        /// True only inside deleterow. While it is set, the focus handlers leave rowValidatingFlag
        /// alone.
        /// </summary>
        private bool deletingFlag = false;
        /// <summary>
        /// Commits any pending cell edit when focus leaves, then turns row validation off unless a
        /// delete is in progress.
        /// </summary>
        private void WebDataWindow_LostFocus(object sender,EventArgs e)
        {
            //焦点进入本表格的编辑控件时不是离开表格
            if (this.ContainsFocus)
            {
                return;
            }
            //失去焦点的时候主动接受修改
            this.EndEdit();
            //删除过程为编辑类型，该编辑过程需要提交，不需要当前行进行行级别的校验，直接进行删除
            if (deletingFlag)
            {
                return;
            }
            //失去焦点后不再进行行级校验
            rowValidatingFlag = false;
        }
        /// <summary>
        /// Moves the binding source position, which also moves the grid's current row. row is a
        /// position in the source's current order.
        /// </summary>
        public void setCurRow(int row)
        {
            this.bds.Position = row;
        }
        public void setNoNullColStr(string colStr)
        {
            noNullColStr = colStr;
        }
        public string getNoNullColStr()
        {
            return noNullColStr;
        }
        /// <summary>
        /// 数据字典转换获取实际列名称
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        public string getColHeadText(string colName)
        {
            // Searches by DataPropertyName, ignoring case, and returns the header of the first
            // matching column, or null if none matches. Errors raised while checking a column are
            // skipped.
            int i = 0;
            int colCount = 0;
            colCount = this.ColumnCount;
            for (i = 0; i <= colCount; i++)
            {
                try
                {
                    if (this.Columns[i].DataPropertyName.ToLower() == colName.ToLower())
                    {
                        return this.Columns[i].HeaderText;
                    }
                }
                catch (System.Exception)
                {
                }
            }
            return null;
        }
        /// <summary>
        /// Checks the data table's columns, not the grid's, so it is also true for fields that have
        /// no grid column.
        /// </summary>
        public bool haveColumn(string colname)
        {
            DataTable dt;
            try
            {
                dt = this.getDataTable();
            }
            catch(System.Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            return dt.Columns.Contains(colname);
        }

        private void WebDataWindow_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
        }
        /// <summary>
        /// Focus returning turns row validation back on unless a delete is in progress.
        /// rowValidatingFlag starts false, so no row validation runs until the grid first gains
        /// focus.
        /// </summary>
        private void WebDataWindow_GotFocus(object sender, EventArgs e)
        {
            //当前正在进行删除动作则不进行动态校验处理
            if (deletingFlag)
            {
                return;
            }
            //进入检查后触发相应事件
            rowValidatingFlag = true;
        }

        private void ContextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }



    }

}
