/*
 * A field control of a DataWindowCardBean card. The card gathers every child control that
 * implements it and drives the fields as a group: it hands them the grid, the callback interface
 * and itself, fills them from the grid's current row, and asks the field being edited to check and
 * write back its value.
 */
using System;
using System.Data;

namespace Plat.PlatControl
{
    public interface DataWindowItemInterface
    {
        DataWindowCardBean getCardBean();
        void setCardBean(DataWindowCardBean cardBean);
        /// <summary>
        /// 绑定的数据列名称
        /// </summary>
        string getColName();
        bool getEnable();
        void setEnable(bool flag);
        /// <summary>
        /// 最近一次ItemChanging校验的返回值
        /// </summary>
        bool getEventRet();
        int getTabOrder();
        bool hasFocus();
        void setFocus();
        void setDataWindow(WebDataWindow dw);
        /// <summary>
        /// 将界面上的值写回数据窗口的当前行
        /// </summary>
        void setDataWindowItemValue();
        void setDBEventInterface(DataBeanEventInterface eventInterface);
        void setItemValue(object value);
        void setItemValue(DataRow dtrow);
        Object getItemValue();
        bool getIsEdit();
        void setIsEdit(bool flag);
        /// <summary>
        /// 结束编辑，提交当前值
        /// </summary>
        bool endEdit();
    }
}
