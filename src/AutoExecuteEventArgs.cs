/*
 * Carries progress for one step of a sequential run: the title of the item being processed and its
 * position within a total count.
 */
using System;

namespace Sage.Windows.Forms.Controls.HubControl
{
    public class AutoExecuteEventArgs : EventArgs
    {
        private int _total = 0;
        private int _current = 0;
        private string _currentTitle;

        /// <summary>
        /// Arguments come in the order title, total, current, and are stored without any range
        /// check.
        /// </summary>
        public AutoExecuteEventArgs(string currentTitle, int total, int current)
        {
            this._currentTitle = currentTitle;
            this._current = current;
            this._total = total;
        }

        public string CurrentTitle
        {
            get { return _currentTitle; }
        }
        public int Total
        {
            get { return _total; }
        }
        public int Current
        {
            get { return _current; }
        }
    }
}
