/*
 * The callback interface that the caller of the library implements and hands in through
 * WebDataWindow.setDataWindowEventInterFace, DataWindowCardBean.setDBEventInterface and each card
 * item's setDBEventInterface. The grid and the card items report key presses, value changes,
 * lookups, double-clicks and row moves to it; the bool callbacks may refuse the change.
 */
using System.Windows.Forms;

namespace Plat.PlatControl
{
    public interface DataBeanEventInterface
    {
        /// <summary>
        /// 按键事件
        /// </summary>
        void KeyClicked(WebDataWindow dw, KeyEventArgs e);
        /// <summary>
        /// 数据修改前的校验，返回false则拒绝修改
        /// </summary>
        bool ItemChanging(WebDataWindow dw, int row, string colName, object value);
        /// <summary>
        /// 数据修改后
        /// </summary>
        void ItemChanged(WebDataWindow dw, int row, string colName, object value);
        /// <summary>
        /// 检索列的检索事件，eventName为DoubleClick或ItemChanged
        /// </summary>
        void popSelect(WebDataWindow dw, string eventName, string colName);
        /// <summary>
        /// 双击事件
        /// </summary>
        void DoubleClick(WebDataWindow dw, int row, string colName);
        /// <summary>
        /// 当前行改变后
        /// </summary>
        void RowFocusChanged(WebDataWindow dw, int row, string colName);
        /// <summary>
        /// 离开行时的行级校验，返回false则不允许离开
        /// </summary>
        bool RowValidating(WebDataWindow dw, int row);
        /// <summary>
        /// 当前行改变前，返回false则不允许离开
        /// </summary>
        bool RowFocusChanging(WebDataWindow dw, int row, string colName);
    }
}
