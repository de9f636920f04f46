/*
 * Carries the column, direction and cancel flag for a sort event. All three can be set after
 * construction, and because the object is passed by reference, a handler's change is seen by
 * whoever raised the event.
 */
using System;

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Provides data for the SortColumnChange event.
    /// </summary>
    public class SortEventArgs : EventArgs
    {
        /// <summary>
        /// The -1 initializer is always overwritten by the only constructor, so Column holds
        /// whatever the caller passed, zero-based.
        /// </summary>
        private int sortColumn = -1;
        /// <summary>
        /// Direction can also be set, like Column and Cancel.
        /// </summary>
        private SortDirections sortDirection;
        /// <summary>
        /// Starts as the value given to the constructor; a handler sets it to true on the shared
        /// instance to mark the sort cancelled.
        /// </summary>
        private bool cancelled;

        /// <summary>
        /// Gets or sets a value indicating the column that was sorted.
        /// </summary>
        public int Column
        {
            get
            {
                return sortColumn;
            }
            set
            {
                sortColumn = value;
            }
        }
        /// <summary>
        /// Gets a value indicating the direction of the sort operation.
        /// </summary>
        public SortDirections Direction
        {
            get
            {
                return sortDirection;
            }
            set
            {
                sortDirection = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the sort was 
        /// cancelled.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return cancelled;
            }
            set
            {
                cancelled = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the SortEventArgs class.
        /// </summary>
        /// <param name="column">The zero-based integer index of the column that 
        /// was sorted.</param>
        /// <param name="direction">The SortDirections value of the sort operation.</param>
        /// <param name="cancel">A value indicating whether the sort was cancelled.</param>
        public SortEventArgs(int column, SortDirections direction, bool cancel)
        {
            this.sortColumn = column;
            this.sortDirection = direction;
            this.cancelled = cancel;
        }
    }
}
