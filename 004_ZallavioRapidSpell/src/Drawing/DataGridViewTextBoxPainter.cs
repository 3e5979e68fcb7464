/*
 * Lays out, measures and draws a string inside a DataGridView cell, following the grid's own cell
 * geometry. Border widths come off the cell bounds first, then cell padding, then a small top
 * inset, and the alignment and wrap settings become TextRenderer flags. The caller sets
 * DataGridView, CellStyle, AdvancedBorderStyle, ClipBounds, RowIndex and State before use, since
 * PaintText reads them without checks. PaintText(Graphics) draws the inherited Text, while
 * MeasureText and MeasureTextR run the same routine with drawing off, so a measured box matches
 * where the text is drawn. Bounds, Text and Flags come from the TextBoxPainter base.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.Drawing
{
    internal class DataGridViewTextBoxPainter : TextBoxPainter
    {
        /// <summary>
        /// Compared with the row against the grid's current cell in PaintText to tell whether this
        /// cell is being edited.
        /// </summary>
        private int ColumnIndex = -1;

        /// <summary>
        /// Only stores the Graphics used by MeasureText and MeasureTextR; the cell properties and
        /// DataGridView are set separately.
        /// </summary>
        public DataGridViewTextBoxPainter(Graphics g)
        {
            this._graphics = g;
        }

        #region Properties
        public Rectangle ClipBounds
        {
            get
            {
                return this._ClipBounds;
            }
            set
            {
                this._ClipBounds = value;
            }
        }

        public int RowIndex
        {
            get
            {
                return this._RowIndex;
            }
            set
            {
                this._RowIndex = value;
            }
        }

        public DataGridViewElementStates State
        {
            get
            {
                return this._State;
            }
            set
            {
                this._State = value;
            }
        }

        public DataGridViewCellStyle CellStyle
        {
            get
            {
                return this._CellStyle;
            }
            set
            {
                this._CellStyle = value;
            }
        }

        public DataGridViewAdvancedBorderStyle AdvancedBorderStyle
        {
            get
            {
                return this._AdvancedBorderStyle;
            }
            set
            {
                this._AdvancedBorderStyle = value;
            }
        }

        #region User Code

        /// <summary>
        /// Measures a word and then the whole block it belongs to, both with drawing off so
        /// PaintText returns text bounds instead of painting. For wrapped text the word's height
        /// gains half the vertical space the block leaves free in the cell. For example, Bounds
        /// height 40, block height 20 and word height 16 give (40 - 20) / 2 + 16 = 26. An area too
        /// small after borders and padding yields a size of 0 by 0.
        /// </summary>
        internal override Size MeasureText(string text, bool noPadding, string entireBlock)
        {
            Rectangle rect = this.PaintText(Graphics, ClipBounds, Bounds, RowIndex, State, text, "error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, true, false, false, noPadding);
            Rectangle secondRect = this.PaintText(Graphics, ClipBounds, Bounds, RowIndex, State, entireBlock, "error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, true, false, false, noPadding);
            if ((this.Flags & TextFormatFlags.SingleLine) == 0)
            {
                rect.Height = ((this.Bounds.Size.Height - secondRect.Height) / 2) + rect.Height;
            }
            return rect.Size;
        }

        /// <summary>
        /// Same measurement as MeasureText, but it keeps the location, so callers get where the
        /// text sits in the cell and not only its size.
        /// </summary>
        internal Rectangle MeasureTextR(string text, bool noPadding)
        {
            return this.PaintText(Graphics, ClipBounds, Bounds, RowIndex, State, text, "error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, true, false, false, noPadding);
        }

        /// <summary>
        /// Horizontal padding here is the cell style's left padding alone.
        /// </summary>
        protected override int GetHorizPadding()
        {
            return this.CellStyle.Padding.Left;
        }

        internal Graphics Graphics
        {
            get { return _graphics; }
            set { _graphics = value; }
        }

        #endregion //user code

        /// <summary>Gets the widths of the borders on each side of the cell.</summary>
        /// <param name="advancedBorderStyle">The <see cref="DataGridViewAdvancedBorderStyle"></see> representing the style of the borders surrounding a cell.</param>
        /// <returns>A rectangle holding the left, top, right and bottom border widths, in pixels, in its X, Y, Width and Height.</returns>
        protected virtual Rectangle BorderWidths(DataGridViewAdvancedBorderStyle advancedBorderStyle)
        {
            Rectangle rectangle;
            rectangle = new Rectangle();
            // Each side is 0 for None, 2 for the doubled inset or outset styles and 1 for any
            // other style; e.g. Left OutsetDouble with Top None gives X = 2, Y = 0.
            rectangle.X = (advancedBorderStyle.Left == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            if ((advancedBorderStyle.Left == DataGridViewAdvancedCellBorderStyle.OutsetDouble) || (advancedBorderStyle.Left == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rectangle.X++;
            }
            rectangle.Y = (advancedBorderStyle.Top == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            if ((advancedBorderStyle.Top == DataGridViewAdvancedCellBorderStyle.OutsetDouble) || (advancedBorderStyle.Top == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rectangle.Y++;
            }
            rectangle.Width = (advancedBorderStyle.Right == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            if ((advancedBorderStyle.Right == DataGridViewAdvancedCellBorderStyle.OutsetDouble) || (advancedBorderStyle.Right == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rectangle.Width++;
            }
            rectangle.Height = (advancedBorderStyle.Bottom == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            if ((advancedBorderStyle.Bottom == DataGridViewAdvancedCellBorderStyle.OutsetDouble) || (advancedBorderStyle.Bottom == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rectangle.Height++;
            }
            return rectangle;
        }

        #region Underlying painting

        /// <summary>
        /// Must be set before any painting or measuring, because PaintText and
        /// OffsetRectangleByPadding read its current cell address, editing control and RightToLeft.
        /// </summary>
        public DataGridView DataGridView
        {
            get { return _DataGridView; }
            set { _DataGridView = value; }
        }

        private Rectangle _ClipBounds;
        private int _RowIndex;
        private DataGridViewElementStates _State;
        private DataGridViewCellStyle _CellStyle;
        private DataGridViewAdvancedBorderStyle _AdvancedBorderStyle;
        private DataGridView _DataGridView;


        /// <summary>
        /// Draws Text into the given Graphics with measuring off; the empty rectangle PaintText
        /// returns is dropped.
        /// </summary>
        internal override void PaintText(Graphics e)
        {
            this.PaintText(e, ClipBounds, Bounds, RowIndex, State, Text, "Error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, false, false, true, false);
        }

        /// <summary>
        /// Shared by drawing and measuring. With paint set it draws and returns Rectangle.Empty;
        /// with paint off and computeContentBounds set it returns the text's bounds within the
        /// cell.
        /// </summary>
        internal Rectangle PaintText(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts, bool computeContentBounds, bool computeErrorIconBounds, bool paint, bool noPadding)
        {
            Rectangle empty = Rectangle.Empty;
            Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
            Rectangle rect = cellBounds;
            int textLocation;
            // Rectangle.Right is X + Width, so subtracting borderWidths.Right removes both the
            // left and right border widths; e.g. left 1 and right 2 shrink the width by 3. Height
            // loses top plus bottom the same way.
            rect.Offset(borderWidths.X, borderWidths.Y);
            rect.Width -= borderWidths.Right;
            rect.Height -= borderWidths.Bottom;
            Point currentCell = this._DataGridView.CurrentCellAddress;
            // True when this cell is the grid's current cell and an editing control exists;
            // drawing is then skipped, while measuring still runs.
            bool flag = ((currentCell.X == this.ColumnIndex) && (currentCell.Y == rowIndex)) && (this._DataGridView.EditingControl != null);

            // Selected cells draw in the style's SelectionForeColor instead of ForeColor.
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;

            // Padding is removed after the borders, so it counts from inside the border.
            this.OffsetRectangleByPadding(cellStyle, ref rect);
            string str = formattedValue as string;
            // Only string values are handled; any other value returns Rectangle.Empty.
            if ((str != null) && ((paint && !flag) || computeContentBounds))
            {
                // The extra top inset is 1 pixel for wrapped text and 2 otherwise, and the height
                // loses that inset plus 1; e.g. a 20-pixel area without wrapping moves down 2 and
                // keeps 17.
                textLocation = (cellStyle.WrapMode == DataGridViewTriState.True) ? 1 : 2;
                rect.Offset(0, textLocation);
                rect.Height -= textLocation + 1;
                // After borders, padding and inset the area can reach zero or below, and then
                // nothing is drawn or measured and Empty is returned.
                if ((rect.Width > 0) && (rect.Height > 0))
                {
                    TextFormatFlags flags = ComputeTextFormatFlagsForCellStyleAlignment(this._DataGridView.RightToLeft == RightToLeft.Yes, cellStyle.Alignment, cellStyle.WrapMode);
                    if (paint)
                    {
                        // Single-line text that overflows is cut with an ellipsis when drawn.
                        if ((flags & TextFormatFlags.SingleLine) != 0)
                        {
                            flags = flags | TextFormatFlags.EndEllipsis;
                        }
                        TextRenderer.DrawText(graphics, str, cellStyle.Font, rect, selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor, flags);
                    }
                    else
                    {
                        // Measuring path, taken whenever paint is false.
                        empty = GetTextBounds(rect, str, flags, cellStyle, cellStyle.Font, noPadding, graphics);
                    }
                }
            }
            return empty;
        }

        /// <summary>
        /// Moves the rectangle right by the left padding (the right padding in right-to-left grids)
        /// and down by the top padding. It then shrinks the rectangle by both horizontal and both
        /// vertical paddings. For example, left 3, right 5, top 2 and bottom 4 in a left-to-right
        /// grid offset it by (3, 2) and shrink it by 8 and 6.
        /// </summary>
        internal void OffsetRectangleByPadding(DataGridViewCellStyle cellStyle, ref Rectangle rectangle3)
        {
            if (cellStyle.Padding != Padding.Empty)
            {
                if (this._DataGridView.RightToLeft == RightToLeft.Yes)
                {
                    rectangle3.Offset(cellStyle.Padding.Right, cellStyle.Padding.Top);
                }
                else
                {
                    rectangle3.Offset(cellStyle.Padding.Left, cellStyle.Padding.Top);
                }
                rectangle3.Width -= cellStyle.Padding.Horizontal;
                rectangle3.Height -= cellStyle.Padding.Vertical;
            }
        }

        /// <summary>
        /// Fits the measured text into the given area and places it according to the style's
        /// alignment.
        /// </summary>
        private static Rectangle GetTextBounds(Rectangle cellBounds, string text, TextFormatFlags flags, DataGridViewCellStyle cellStyle, Font font, bool nopadding, Graphics graphics)
        {
            if ((flags & TextFormatFlags.SingleLine) != 0)
            {
                // Measured with no size limit to get the text's full one-line width; if that is
                // wider than the cell, EndEllipsis is added so the constrained measurement below
                // matches the truncated drawing.
                Size size = TextRenderer.MeasureText(text, font, new Size(0x7fffffff, 0x7fffffff), flags);
                if (size.Width > cellBounds.Width)
                {
                    flags |= TextFormatFlags.EndEllipsis;
                }
            }
            TextFormatFlags flags2 = flags;
            // NoPadding drops the side padding TextRenderer normally adds, giving a tighter box.
            if (nopadding)
                flags2 |= TextFormatFlags.NoPadding;

            Size proposedSize = new Size(cellBounds.Width, cellBounds.Height);
            // The measurement is clamped to the area, so the result never extends past cellBounds.
            Size sizeText = TextRenderer.MeasureText(graphics, text, font, proposedSize, flags2);
            if (sizeText.Width > proposedSize.Width)
            {
                sizeText.Width = proposedSize.Width;
            }
            if (sizeText.Height > proposedSize.Height)
            {
                sizeText.Height = proposedSize.Height;
            }
            // Text that fills the whole area in both directions gets the area itself, with no
            // alignment step.
            if (sizeText == proposedSize)
            {
                return cellBounds;
            }
            // Otherwise GetTextLocation places the clamped size; e.g. MiddleCenter in a cell at
            // (10, 5) of 100 by 30 with text of 40 by 12 gives (40, 14).
            return new Rectangle(GetTextLocation(cellBounds, sizeText, flags2, cellStyle), sizeText);
        }

        /// <summary>
        /// Turns a cell alignment into TextRenderer flags. Left and top need no flag because
        /// TextRenderer defaults to them, so only Right, the centering flags and Bottom are added.
        /// In right-to-left grids the Right flag goes on the left alignments instead, and
        /// RightToLeft is added at the end. Any alignment outside the nine named ones, such as
        /// NotSet, is centered both ways.
        /// </summary>
        internal static TextFormatFlags ComputeTextFormatFlagsForCellStyleAlignment(bool rightToLeft, DataGridViewContentAlignment alignment, DataGridViewTriState wrapMode)
        {
            TextFormatFlags flags;
            switch (alignment)
            {
                case DataGridViewContentAlignment.BottomCenter:
                    flags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;

                case DataGridViewContentAlignment.BottomRight:
                    flags = TextFormatFlags.Bottom;
                    if (!rightToLeft)
                    {
                        flags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.MiddleRight:
                    flags = TextFormatFlags.VerticalCenter;
                    if (!rightToLeft)
                    {
                        flags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.BottomLeft:
                    flags = TextFormatFlags.Bottom;
                    if (rightToLeft)
                    {
                        flags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.TopLeft:
                    flags = TextFormatFlags.Default;
                    if (rightToLeft)
                    {
                        flags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.TopCenter:
                    flags = TextFormatFlags.HorizontalCenter;
                    break;

                case DataGridViewContentAlignment.TopRight:
                    flags = TextFormatFlags.Default;
                    if (!rightToLeft)
                    {
                        flags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.MiddleLeft:
                    flags = TextFormatFlags.VerticalCenter;
                    if (rightToLeft)
                    {
                        flags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.MiddleCenter:
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;

                default:
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
            }
            // Only an explicit False gives one line; True and NotSet both wrap at word breaks.
            if (wrapMode == DataGridViewTriState.False)
            {
                flags |= TextFormatFlags.SingleLine;
            }
            else
            {
                flags |= TextFormatFlags.WordBreak;
            }
            // NoPrefix shows an ampersand as itself rather than as an underline marker, and
            // PreserveGraphicsClipping keeps the Graphics clip region in force.
            flags |= TextFormatFlags.NoPrefix;
            flags |= TextFormatFlags.PreserveGraphicsClipping;
            if (rightToLeft)
            {
                flags |= TextFormatFlags.RightToLeft;
            }
            return flags;
        }

        /// <summary>
        /// Computes the top-left point of text of sizeText inside cellBounds. Horizontally it uses
        /// the left edge, the centre (half the leftover width) or the right edge, and vertically
        /// the top, middle or bottom.
        /// </summary>
        private static Point GetTextLocation(Rectangle cellBounds, Size sizeText, TextFormatFlags flags, DataGridViewCellStyle cellStyle)
        {
            Point point = new Point(0, 0);
            DataGridViewContentAlignment alignment = cellStyle.Alignment;
            // With RightToLeft set, left and right alignments swap so that positions mirror the
            // drawing; centered alignments stay as they are.
            if ((flags & TextFormatFlags.RightToLeft) != 0)
            {
                switch (alignment)
                {
                    case DataGridViewContentAlignment.MiddleLeft:
                        alignment = DataGridViewContentAlignment.MiddleRight;
                        break;

                    case DataGridViewContentAlignment.MiddleRight:
                        alignment = DataGridViewContentAlignment.MiddleLeft;
                        break;

                    case DataGridViewContentAlignment.TopLeft:
                        alignment = DataGridViewContentAlignment.TopRight;
                        break;

                    case DataGridViewContentAlignment.TopRight:
                        alignment = DataGridViewContentAlignment.TopLeft;
                        break;

                    case DataGridViewContentAlignment.BottomLeft:
                        alignment = DataGridViewContentAlignment.BottomRight;
                        break;

                    case DataGridViewContentAlignment.BottomRight:
                        alignment = DataGridViewContentAlignment.BottomLeft;
                        break;
                }
            }
            switch (alignment)
            {
                case DataGridViewContentAlignment.TopLeft:
                    point.X = cellBounds.X;
                    point.Y = cellBounds.Y;
                    return point;

                case DataGridViewContentAlignment.TopCenter:
                    point.X = cellBounds.X + (((((cellBounds.Width - sizeText.Width)) / 2)));
                    point.Y = cellBounds.Y;
                    return point;

                case DataGridViewContentAlignment.TopRight:
                    point.X = cellBounds.Right - sizeText.Width;
                    point.Y = cellBounds.Y;
                    return point;

                case DataGridViewContentAlignment.MiddleLeft:
                    point.X = cellBounds.X;
                    point.Y = cellBounds.Y + (((((cellBounds.Height - sizeText.Height)) / 2)));
                    return point;

                case DataGridViewContentAlignment.MiddleCenter:
                    point.X = cellBounds.X + (((((cellBounds.Width - sizeText.Width)) / 2)));
                    point.Y = cellBounds.Y + (((((cellBounds.Height - sizeText.Height)) / 2)));
                    return point;

                case DataGridViewContentAlignment.MiddleRight:
                    point.X = cellBounds.Right - sizeText.Width;
                    point.Y = cellBounds.Y + (((((cellBounds.Height - sizeText.Height)) / 2)));
                    return point;

                case DataGridViewContentAlignment.BottomLeft:
                    point.X = cellBounds.X;
                    point.Y = cellBounds.Bottom - sizeText.Height;
                    return point;

                case DataGridViewContentAlignment.BottomCenter:
                    point.X = cellBounds.X + (((((cellBounds.Width - sizeText.Width)) / 2)));
                    point.Y = cellBounds.Bottom - sizeText.Height;
                    return point;

                case DataGridViewContentAlignment.BottomRight:
                    point.X = cellBounds.Right - sizeText.Width;
                    point.Y = cellBounds.Bottom - sizeText.Height;
                    return point;

                // Any other alignment gets (0, 0) rather than a point inside the cell.
                default:
                    return point;
            }
        }
        #endregion
        #endregion

    }
}
