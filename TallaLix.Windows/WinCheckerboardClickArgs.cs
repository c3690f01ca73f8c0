using System;

namespace WinGameControls
{
    /// <summary>
    /// The cell of a WinCheckerboard on which a mouse button acted.
    /// </summary>
    public class WinCheckerboardClickArgs : EventArgs
    {
        /// <summary>
        /// Create the arguments of a click on a cell.
        /// </summary>
        public WinCheckerboardClickArgs(int cellX, int cellY)
        {
            // The values come from the board's cell mapping: file 0 at the left, rank 0 at the
            // bottom.
            CellX = cellX;
            CellY = cellY;
        }

        /// <summary>
        /// File of the cell, 0 based.
        /// </summary>
        public int CellX { get; private set; }

        /// <summary>
        /// Rank of the cell, 0 based.
        /// </summary>
        public int CellY { get; private set; }
    }
}
