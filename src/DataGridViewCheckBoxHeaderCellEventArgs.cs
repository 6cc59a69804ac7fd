/*
 * Event data carrying a single checked state, set once at construction and exposed read-only
 * through Checked.
 */
namespace Plat.PlatControl
{
    using System;
    public class DataGridViewCheckBoxHeaderCellEventArgs : EventArgs
    {
        private bool _bChecked;

        public DataGridViewCheckBoxHeaderCellEventArgs(bool bChecked)
        {
            this._bChecked = bChecked;
        }

        public bool Checked
        {
            get
            {
                return this._bChecked;
            }
        }
    }
}
