using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Boardgame;

namespace WinGameControls
{
    // Must be able to create an instance of a checkerboard widget with specified.

    // (1) dimensions (cell count, row count)
    // (2) location on client panel (x,y)  C1r1 is at 0,0, but--
    // (3) the specified location is the lower left corner
    // (4) the width is determined by the width of the parent control
    // (5) and the width of the other widgets.
    // (6) The square cell dimension does not have to be an integer.

    public class WinCheckerboard : UserControl
    {
        #region Members

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Access to the cell icons.
        /// </summary>
        private Icon[,] boardIcons;

        /// <summary>
        /// For hiliting selections.
        /// </summary>
        private bool[,] isHilited;

        #endregion Members

        #region Events

        // Clicking the left button gives the cell coordinates of click-event.
        public event EventHandler LeftClick;
        // Holding down the right button gives a specified cell the Selection.
        public event EventHandler RightDown;
        // Releasing the right button clears any selection.
        public event EventHandler RightUp;

        #endregion Events

        #region Construction
        // Before using this class, fill in the values for the 
        // design time properties and the dimensions.

        /// <summary>
        /// Create a board of specified dimensions.
        /// Members are allocated after Load time -- when device context is avaiable.
        /// </summary>
        public WinCheckerboard()
        {
            // The cell arrays are not made here but in Load, so SetIcon and SetHilite fail on null
            // arrays until Load has run.
            InitializeComponent();
            Dimensions = new Point(8, 8);
            LightCells = Color.SandyBrown;
            DarkCells = Color.Chocolate;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.DoubleBuffered = true;
            this.Margin = new Padding(0);
            this.Name = "WinCheckerboard";
            this.Size = new Size(160, 160);
            this.Load += new EventHandler(this.WinCheckerboard_Load);
            this.EnabledChanged += new EventHandler(this.WinCheckerboard_EnabledChanged);
            this.Paint += new PaintEventHandler(this.WinCheckerboard_Paint);
            this.MouseClick += new MouseEventHandler(this.WinCheckerboard_MouseClick);
            this.MouseDown += new MouseEventHandler(this.WinCheckerboard_MouseDown);
            this.MouseUp += new MouseEventHandler(this.WinCheckerboard_MouseUp);
            this.Resize += new EventHandler(this.WinCheckerboard_Resize);
            this.ResumeLayout(false);
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Dim is the cell count in file and rank.
        /// default 8 file, 8 rank.
        /// </summary>
        [Description("Number of cells in file and rank")]
        [Category("Layout")]
        public Point Dimensions { get; set; }

        /// <summary>
        /// The color apperance of cells with even rank+file.
        /// (except for (0,0) -- opposite of a normal checker board for
        /// consistency with other engineering conventions).
        /// </summary>
        [Description("Color of lower right cell")]
        [Category("Appearance")]
        public Color LightCells { get; set; }

        /// <summary>
        /// The color apperance of cells with odd rank+file.
        /// (except for (0,0)).
        /// </summary>
        [Description("Color of lower left cell")]
        [Category("Appearance")]
        public Color DarkCells { get; set; }

        /// <summary>
        /// An intentional mouse selection.
        /// </summary>
        [Browsable(false)]
        public Cell? Selection { get; private set; }

        #endregion Properties

        #region Utilities

        /// <summary>
        /// Determines the cell whose coordinates are in pixels of a mouse click.
        /// The pixel coordinates are with respect to the PICTURE BOX SYSTEM, 
        /// where the lower left is the origin and coordinates are 0 based.
        /// </summary>
        /// <returns></returns>
        private Cell CellFromPixel(int x, int y)
        {
            // Window y grows downward, so it is flipped to make rank 0 the bottom row. Example,
            // 160x160 with 8x8 cells: pixel (0,159) gives cell (0,0) and pixel (159,0) gives
            // (7,7).
            Cell coordinates = new Cell(
                x * Dimensions.X / this.Size.Width,
                (this.Size.Height - y - 1) * Dimensions.Y / this.Size.Height);
            return coordinates;
        }

        /// <summary>
        /// Given cell coordinates, find the upper right corner in
        /// window pixel coordinates.  This is the "Box Coordinate System".
        /// The origin is in the lower left, and the 0,0 is at the pixel
        /// location of the lower left corner of the 8x8 cell.
        /// </summary>
        /// <param name="cellX"></param>
        /// <param name="cellY"></param>
        /// <returns></returns>
        private Point PixelFromCell(int cellX, int cellY)
        {
            // By the code, x is the cell's left edge and y its bottom pixel row. Both come from
            // one formula, so neighbouring cells share edges with no gap, even when the size does
            // not divide evenly. Example, 160 pixels and 8 cells: cell (0,0) gives (0,159) and
            // cell (1,1) gives (20,139).
            Point pixelXY = new Point(
                        this.Size.Width - (Dimensions.X - cellX) * this.Size.Width / Dimensions.X,
                        (Dimensions.Y - cellY) * this.Size.Height / Dimensions.Y - 1);

            return pixelXY;
        }

        /// <summary>
        /// Clear any selection which may be present.
        /// </summary>
        public void ClearSelection()
        {
            if (Selection != null)
            {
                // This removes the highlight even if it was set by SetHilite rather than by the
                // selection.
                SetHilite(Selection.Value.X, Selection.Value.Y, false);
                Selection = null;
            }
        }

        /// <summary>
        /// Set a selection.  If it overwrites an old one
        /// clear the old one first.
        /// </summary>
        /// <param name="cellX"></param>
        /// <param name="cellY"></param>
        public void SetSelection(int cellX, int cellY)
        {
            // If we are overwriting an old one, clear it first.
            if (Selection != null && (Selection.Value.X != cellX ||
                Selection.Value.Y != cellY)) ClearSelection();

            // Set and hilite.
            Selection = new Cell(cellX, cellY);
            // Picking the already selected cell just sets the same highlight again.
            SetHilite(cellX, cellY, true);
        }

        /// <summary>
        /// Set/remove cell highlight. 
        /// </summary>
        /// <param name="cellX"></param>
        /// <param name="cellY"></param>
        /// <param name="isHilite"></param>
        public void SetHilite(int cellX, int cellY, bool isHilite)
        {
            // The cell must lie within Dimensions as it stood at Load.
            isHilited[cellX, cellY] = isHilite;
            InvalidateCell(cellX, cellY);
        }

        /// <summary>
        /// Clear all highlights. 
        /// </summary>
        public void ClearHilites()
        {
            // The selection is cleared first so that Selection is null afterwards as well as
            // unhighlighted.
            ClearSelection();

            for (int rank = 0; rank < Dimensions.Y; rank++)
            {
                for (int file = 0; file < Dimensions.X; file++)
                {
                    if (isHilited[file, rank])
                    {
                        isHilited[file, rank] = false;
                        InvalidateCell(file, rank);
                    }
                }
            }
        }

        /// <summary>
        /// A null icon empties the cell; the cell is redrawn at once.
        /// </summary>
        public void SetIcon(int cellX, int cellY, Icon icon)
        {
            boardIcons[cellX, cellY] = icon;
            InvalidateCell(cellX, cellY);
        }

        /// <summary>
        /// InvalidateCell() -- The name is misleading.  This does NOT invalidate 
        /// the cell.  The term "invalidate" is from the Visual Studio library.
        /// THIS method INVOKES a visual studio invalidate on the specified cell.
        /// </summary>
        /// <param name="cellX"></param>
        /// <param name="cellY"></param>
        private void InvalidateCell(int cellX, int cellY)
        {
            Point ul = PixelFromCell(cellX, cellY);
            Point lr = PixelFromCell(cellX + 1, cellY + 1);
            // Example, cell (0,0) on a 160-pixel 8x8 board: the rectangle is (0,140,20,20). Update
            // repaints now rather than waiting for the next paint message.
            this.Invalidate(new Rectangle(ul.X, lr.Y + 1, lr.X - ul.X, ul.Y - lr.Y));
            this.Update();
        }

        #endregion Utilities

        #region WinForms_Events_Overriden

        /// <summary>
        /// OnLoad
        /// </summary>
        private void WinCheckerboard_Load(object sender, EventArgs args)
        {
            // Dimensions is a design-time property, so we wait until Load
            // to allocate memory.
            boardIcons = new Icon[Dimensions.X, Dimensions.Y];
            // The arrays keep the size Dimensions had at Load; a later change of Dimensions does
            // not resize them.
            isHilited = new bool[Dimensions.X, Dimensions.Y];
        }

        /// <summary>
        /// OnEnabledChanged
        /// </summary>
        private void WinCheckerboard_EnabledChanged(object sender, EventArgs args)
        {
            // A disabled board keeps no selection.
            if (!this.Enabled) ClearSelection();
        }

        /// <summary>
        /// OnMouseClick: left button
        /// </summary>
        private void WinCheckerboard_MouseClick(object sender, MouseEventArgs mArgs)
        {
            if (mArgs.Button == MouseButtons.Left)
            {
                Cell cell = CellFromPixel(mArgs.X, mArgs.Y);
                WinCheckerboardClickArgs cbArgs =
                    new WinCheckerboardClickArgs(cell.X, cell.Y);
                // Handlers receive WinCheckerboardClickArgs typed as EventArgs and must cast.
                if (LeftClick != null) LeftClick(this, cbArgs);
            }
        }

        /// <summary>
        /// OnMouseDown: right button
        /// </summary>
        private void WinCheckerboard_MouseDown(object sender, MouseEventArgs mArgs)
        {
            if (mArgs.Button == MouseButtons.Right)
            {
                Cell cell = CellFromPixel(mArgs.X, mArgs.Y);

                if (RightDown != null)
                    RightDown(this,
                        new WinCheckerboardClickArgs(cell.X, cell.Y));
            }
        }

        /// <summary>
        /// OnMouseUp: right button
        /// </summary>
        private void WinCheckerboard_MouseUp(object sender, MouseEventArgs mArgs)
        {
            // RightUp passes null arguments, so its handlers must not read them.
            if (mArgs.Button == MouseButtons.Right)
                if (RightUp != null) RightUp(this, null);
        }

        /// <summary>
        /// OnPaint
        /// </summary>
        private void WinCheckerboard_Paint(object sender, PaintEventArgs pArgs)
        {
            SolidBrush hilited = new SolidBrush(Color.Purple);
            SolidBrush darkCell = new SolidBrush(DarkCells);
            SolidBrush brightCell = new SolidBrush(LightCells);

            // Find the bounds of the clipping rectangle in terms of cell indices.
            Cell clipBottomLeft =
                CellFromPixel(pArgs.ClipRectangle.X, pArgs.ClipRectangle.Y);
            // ClipRectangle.Y is the top pixel row, so clipBottomLeft.Y holds the highest rank and
            // clipTopRight.Y the lowest. Right and Bottom are exclusive, hence the - 1.
            Cell clipTopRight = CellFromPixel(
                                    pArgs.ClipRectangle.Right - 1,
                                    pArgs.ClipRectangle.Bottom - 1);

            // Work from bottom to top, so that artwork
            // that exceeds its border will appear on top of the artwork below it.
            for (int rank = clipTopRight.Y; rank <= clipBottomLeft.Y; rank++)
            {
                // The file range runs left to right within the clipped area only.
                for (int file = clipBottomLeft.X; file <= clipTopRight.X; file++)
                {
                    // When drawing a cell adjacent to a cell which has been filled
                    // up to pixel location ulCell, the adjacent one will want to fill up to the
                    // pixel just below ulCell, and skip ulCell when filling.
                    Point ulCell = PixelFromCell(file, rank);
                    Point lrCell = PixelFromCell(file + 1, rank + 1);

                    // Alternate colors between cells.
                    SolidBrush fillBrush =
                        (file + rank) % 2 == 0 ? darkCell : brightCell;

                    // Hilited trumps color.
                    fillBrush = isHilited[file, rank] ? hilited : fillBrush;

                    // Be sure to space up to left border pixel only.
                    Rectangle cell = new Rectangle(ulCell.X, lrCell.Y + 1,
                                    lrCell.X - ulCell.X, ulCell.Y - lrCell.Y);
                    pArgs.Graphics.FillRectangle(fillBrush, cell);

                    if (isHilited[file, rank]) // inner border
                    {
                        // The light border runs along the cell's own outer pixels so a highlighted
                        // cell stays distinct from its neighbours.
                        Pen lightPen = new Pen(brightCell);
                        Point[] innerBorder = new Point[]
                             {
                                new Point(ulCell.X, ulCell.Y),
                                new Point(lrCell.X - 1, ulCell.Y),
                                new Point(lrCell.X - 1, lrCell.Y + 1),
                                new Point(ulCell.X, lrCell.Y + 1)
                             };
                        pArgs.Graphics.DrawPolygon(lightPen, innerBorder);
                        // A pen is made and disposed for each highlighted cell.
                        lightPen.Dispose();
                    }

                    // Draw the cell image, if any, within the cell bounds.
                    // The image embodies its own border,
                    // so no border need be calculated.
                    Icon boardIcon = boardIcons[file, rank];
                    // The icon is drawn after the fill and border, scaled into the cell rectangle.
                    if (boardIcon != null)
                        pArgs.Graphics.DrawIcon(boardIcon, cell);
                }
            }

            // Release resource
            hilited.Dispose();
            darkCell.Dispose();
            brightCell.Dispose();
        }

        /// <summary>
        /// OnResize
        /// </summary>
        private void WinCheckerboard_Resize(object sender, EventArgs args)
        {
            // A resize moves every cell edge, so the whole control is repainted.
            this.Invalidate();
        }

        #endregion WinForms_Events_Overriden
    }
}
