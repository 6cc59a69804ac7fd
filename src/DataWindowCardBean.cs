/*
 * Collects every descendant control that implements DataWindowItemInterface into itemList, then
 * drives those fields as a group: binding them to a WebDataWindow, filling them from its current
 * row, setting values by column, and switching their enable and edit state. The list is rebuilt
 * from the live control tree on Load, in setDataWindow and in setCard, so those should run after
 * the field controls are in place. curItem tracks the field being edited, and canItemFocusChanged
 * checks it and writes its value back before focus may leave. While isEditable is false, WndProc
 * drops mouse-button presses and PreProcessMessage short-circuits message 256.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Resources;

namespace Plat.PlatControl
{
    public class DataWindowCardBean : UserControl, DataWindowCardInterface
    {
        public DataWindowCardBean()
        {
            // The read-only color is set before InitializeComponent so it is ready before the Load
            // handler wired there can run.
            onlyReadBackColor = Color.LavenderBlush;
            InitializeComponent();
        }
        public BindingSource DataSource
        {
            set { bds = value;}
            get{return bds;}
        }
        /// <summary>
        /// Matching is case-sensitive and does not stop at the first hit, so every item sharing
        /// colName receives the value. Any exception from an item is shown in a message box rather
        /// than thrown.
        /// </summary>
        public void setItemValue(string colName, Object value)
        {
            int i = 0;
            int size = 0;

            DataWindowItemInterface item = null;

            size = itemList.Count;
            try
            {
                for (i = 0; i <= size - 1; i++)
                {
                    item = (DataWindowItemInterface)itemList[i];
                    if (item.getColName().Equals(colName))
                    {
                        item.setItemValue(value);
                    }
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        public void setJump(String colname, Button acceptButton)
        {
            jumpColName = colname;
            this.acceptButton = acceptButton;
        }
        public WebDataWindow getDataWindow()
        {
            return dw;
        }
        public int getCurRow()
        {
            return Convert.ToInt32(dw.getCurRow());
        }

        /// <summary>
        /// Each item reads its own column from the same current row. The loop covers only items
        /// already gathered into itemList.
        /// </summary>
        public void setValue(WebDataWindow dw) 
        {
            int i = 0;
            int dwCount = 0;
            DataWindowItemInterface item;

            DataRow rowObject = dw.getCurDataRow();

            dwCount = itemList.Count;
            for (i = 0; i <= dwCount - 1; i++) 
            {
                item = (DataWindowItemInterface)itemList[i];

                item.setItemValue(rowObject);
            }
        }
        /// <summary>
        /// dw is dereferenced here, so setDataWindow must have run first or this throws.
        /// </summary>
        public void setEnable(bool flag) 
        {
            int i = 0;
            int dwCount = 0;
            DataWindowItemInterface item;

            DataRow rowObject = dw.getCurDataRow();

            dwCount = itemList.Count;
            for (i = 0; i <= dwCount - 1; i++) 
            {
                item = (DataWindowItemInterface)itemList[i];

                item.setEnable(flag);

            }
        }
        /// <summary>
        /// Matching ignores case, unlike setItemValue and getItem. Every match is focused in turn,
        /// and the last match stays as curItem.
        /// </summary>
        public  void setCurItem(String colName)
        {
            
            int i = 0;
            int dwCount = 0;

            

            dwCount = itemList.Count;
            for (i = 0; i <= dwCount - 1; i++)
            {

                DataWindowItemInterface obj = (DataWindowItemInterface)itemList[i];
                
                if (obj.getColName().ToLower() == colName.ToLower()) 
                {
                    curItem = obj ;
                    obj.setFocus();
                }
            }
        }
        /// <summary>
        /// Turning editing on keeps fields painted with onlyReadBackColor read-only; setCard paints
        /// fields that were disabled with that color. Turning it off makes every field read-only,
        /// and isEditable also drives the message filtering below. Like setEnable, this needs dw
        /// set first.
        /// </summary>
        public void setIsEdit(bool flag) 
        {
            int i = 0;
            int dwCount = 0;
            DataWindowItemInterface item;

            DataRow rowObject = dw.getCurDataRow();

            dwCount = itemList.Count;
            for (i = 0; i <= dwCount - 1; i++) 
            {
                item = (DataWindowItemInterface)itemList[i];
                if (flag)
                {
                    if (((Control)item).BackColor == onlyReadBackColor)
                    {
                        item.setIsEdit(false);
                    }
                    else
                    {
                        item.setIsEdit(true);
                    }
                }
                else
                {
                    item.setIsEdit(false);
                }
            }
            this.isEditable = flag;
        }
        public void itemDataChanged(WebDataWindow dw) 
        {
        }
        /// <summary>
        /// 数据窗口的值改变时，显示到该列的字段上
        /// </summary>
        public void itemDataChanged(WebDataWindow dw, string colName, Object value)
        {
            setItemValue(colName, value);
        }
        /// <summary>
        /// 数据窗口设置卡片时调用，接受该数据窗口
        /// </summary>
        public bool initCard(WebDataWindow dw)
        {
            setDataWindow(dw);
            return true;
        }
        /// <summary>
        /// 用数据窗口的当前行填充卡片
        /// </summary>
        public void showCard(WebDataWindow dw)
        {
            setValue(dw);
        }

        /// <summary>
        /// The list is rebuilt from the current child controls before dw is handed to each item.
        /// Fields added after Load are therefore picked up here.
        /// </summary>
        public void setDataWindow(WebDataWindow dw) 
        {
            
            int i = 0;
            int size = 0;
            if(itemList != null)
                itemList.Clear();
            getItemList(this);
            

            size = itemList.Count;
            
            this.dw = dw;
            for (i = 0; i <= size - 1; i++) 
            {
                DataWindowItemInterface item = (DataWindowItemInterface)itemList[i];
                item.setDataWindow(dw);
            } 
        }
        public void setDBEventInterface(DataBeanEventInterface eventInterface)
        {
            int i = 0;
            int size = 0;

            size = itemList.Count;
            for (i = 0; i <= size - 1; i++)
            {
                DataWindowItemInterface item = (DataWindowItemInterface)itemList[i];
                item.setDBEventInterface(eventInterface);
            }
        }
        /// <summary>
        /// With no current item, focus may always move. If the item's getEventRet is false and its
        /// tab order is above 0, it takes focus back and the move is refused. Otherwise the item
        /// writes its value back through setDataWindowItemValue and the move is allowed. For
        /// example, getEventRet false with tab order 0 still commits and returns true.
        /// </summary>
        public bool  canItemFocusChanged()
        {
            if (curItem == null)
            {
                return true;
            }
            else 
            {
                if (!curItem.getEventRet())
                {
                    if (curItem.getTabOrder() > 0)
                    {
                        curItem.setFocus();
                        return false ;
                    }
                }
                curItem.setDataWindowItemValue();
                return true;
            }
           
        }
        public bool acceptInput()
        {
            return canItemFocusChanged();
        }
        public bool stopEditing() 
        {
            return canItemFocusChanged();
        }
        public void  setCurItem(DataWindowItemInterface item)
        {
            curItem = item ;
        }
        public DataWindowItemInterface getCurItem()
        {
            return curItem;
        }
        /// <summary>
        /// Matching is case-sensitive, and the first match wins; returns null when no item has that
        /// column name.
        /// </summary>
        public DataWindowItemInterface getItem(string colName)
        {
            int i = 0;
            int dwCount = 0;


            dwCount = itemList.Count;
            for (i = 0; i <= dwCount - 1; i++)
            {

                DataWindowItemInterface obj = (DataWindowItemInterface)itemList[i];
                
                if (obj.getColName().Equals(colName)) 
                {
                    return obj;
                    
                }
            }
            return null;
        }
        public void enterHappened() 
        {
            // Enter in the jump column's field moves focus to the accept button set by setJump.
            if (acceptButton != null && curItem != null && curItem.getColName().Equals(jumpColName))
            {
                acceptButton.Focus();
                return;
            }
            // Sends a Tab keystroke, so pressing Enter moves focus to the next control the way Tab
            // would.
            SendKeys.Send("\t");
        }
        /// <summary>
        /// Creates the file when it is absent and appends otherwise, then writes one line. Write
        /// errors go to a message box, and the finally block closes the writer before the stream.
        /// </summary>
        public void writedata(string log)
        {
            FileStream fs;
            if (!File.Exists(@"c:\myfile.txt"))
            {
                fs = new FileStream(@"c:\myfile.txt", FileMode.Create);
            }
            else
            {
                fs = new FileStream(@"c:\myfile.txt", FileMode.Append);
            }

            StreamWriter m_streamWriter = new StreamWriter(fs);

            try
            {
                try
                {
                    m_streamWriter.WriteLine(log);
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message);
                }
            }
            finally
            {
                //关闭此文件
                m_streamWriter.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// A field found disabled is re-enabled but made read-only and painted onlyReadBackColor.
        /// That color is the marker setIsEdit(true) uses to keep it read-only. Every item also gets
        /// a reference back to this panel.
        /// </summary>
        public void setCard()
        {
            int i = 0;
            int size = 0;
            DataWindowItemInterface obj;

            itemList.Clear();

            getItemList(this);
            
            size = itemList.Count;

            
            for (i=0; i <= size - 1; i++)
            {
                if (itemList[i] is DataWindowItemInterface)
                {
                    obj = (DataWindowItemInterface)itemList[i];

                    if (!obj.getEnable())
                    {
                        obj.setEnable(true);
                        obj.setIsEdit(false);

                        ((Control)obj).BackColor = onlyReadBackColor;
                    }
                    obj.setCardBean(this);
                }
            }
            
        }
        public  bool getIsEdit() 
        {
            return isEditable;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // DataWindowCardBean
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DataWindowCardBean";
            this.Size = new System.Drawing.Size(380, 274);
            this.Load += new EventHandler(DataWindowCardBean_Load);
            this.ResumeLayout(false);

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 私有方法
        /// <summary>
        /// components stays null unless assigned elsewhere, so Dispose releases nothing through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.BindingSource bds;
        private DataWindowItemInterface curItem;
        private String jumpColName = "";
        protected bool isEditable = true;
        /// <summary>
        /// Holds the discovered fields in control-tree order; it is cleared and refilled rather
        /// than replaced.
        /// </summary>
        private System.Collections.ArrayList itemList = new System.Collections.ArrayList();
        private WebDataWindow dw;
        /// <summary>
        /// Searches depth-first. A control implementing the interface is added and its children are
        /// not searched; any other control is searched recursively. The method only appends, so
        /// callers clear itemList first.
        /// </summary>
        private void getItemList(Control parentpanel)
        {
            int i = 0;
            int size = 0;
            DataWindowItemInterface item;

            Control p1 = null;

            if (parentpanel == null)
            {
                return;
            }
            size = parentpanel.Controls.Count;

            for (i = 0; i <= size - 1; i++)
            {
                    if(parentpanel.Controls[i] is DataWindowItemInterface)
                    {
                    item = (DataWindowItemInterface)parentpanel.Controls[i];
                    
                    itemList.Add(item);
                }
                else
                {
                    p1 = parentpanel.Controls[i];
                    getItemList(p1);
                }
            }
        }
        /// <summary>
        /// Rebuilds the list and calls setSelectCol only on TextDataWindowCardItem fields; other
        /// item types are skipped.
        /// </summary>
        private void setSelectCol()
        {
            int j = 0;
            int size = 0;

            itemList.Clear();

            getItemList(this);
            size = itemList.Count;
            for (j = 0; j <= size - 1; j++)
            {
                if (itemList[j] is TextDataWindowCardItem)
                {
                    TextDataWindowCardItem cardItem = (TextDataWindowCardItem)itemList[j];
                    cardItem.setSelectCol();
                }
            } 
        }


        #endregion

        private Color onlyReadBackColor;
        #region 支持界面事件
        /// <summary>
        /// After setSelectCol the list is cleared and gathered again, which gives the same contents
        /// unless the control tree changed in between.
        /// </summary>
        public void DataWindowCardBean_Load(Object sender,EventArgs e)
        {
            setSelectCol();
            itemList.Clear();
            getItemList(this);
            
        }
        /// <summary>
        /// When editing is off, message 256 returns false without reaching base preprocessing. All
        /// other messages, and every message while editing is on, go through the base class.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg) 
        {
            if (isEditable == false)
            {
                if (msg.Msg == 256)
                {
                    return false;
                }
            }
            return base.PreProcessMessage(ref msg);
        }
        private Button acceptButton = null;
        /// <summary>
        /// Returning early keeps button presses from reaching base handling, so while isEditable is
        /// false clicks never reach the panel's default processing.
        /// </summary>
        protected override void WndProc(ref Message m) 
        {
            if (isEditable == false)
            {
                if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN)
                {
                    return ;
                }
            }
            base.WndProc(ref m);
        }
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_LBUTTONDOWN = 0x0201;
        #endregion 
    
        #region 界面方法

        /// <summary>
        /// Ends the current item's edit if there is one, and returns true in both cases.
        /// </summary>
        public bool acceptData() 
        {
            if (curItem == null)
            {
                return true;
            }
            curItem.endEdit();
            return true;
        }
        #endregion 
    }
}
