/*
 * Lays out, measures and draws the text of a DataGridView text cell with TextRenderer, so the
 * inherited underline painting can line up with the text. Callers first set the cell's clip
 * bounds, row, state, cell style, border style and owning grid, along with the inherited bounds,
 * flags, text and graphics. PaintText then does the layout in a fixed order: it strips the borders
 * (BorderWidths), then the padding (OffsetRectangleByPadding), then a small top and bottom margin.
 * Next it builds format flags from alignment and wrap mode and either draws the text or returns
 * where it would land. MeasureText and MeasureTextR use that measuring mode, and the text's
 * position comes from GetTextLocation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.Drawing
{
    /// <summary>
    /// Demo of class to paint small underlines in a DataGridViewTextBoxColumn 
    /// cell when spell check errors are detected.  Designed to be fast, so kind
    /// of stripped down, but could be modified to draw bold text or back grounds 
    /// for better errors if it's not too laggy on your systems.
    /// </summary>
    internal class DataGridViewTextBoxPainter : TextBoxPainter
    {
        /// <summary>
        /// These fields hold the per-cell painting arguments that MeasureText, MeasureTextR and
        /// PaintText(Graphics) pass on to the full PaintText overload.
        /// </summary>
        private Rectangle _ClipBounds;
        private int _RowIndex;
        private DataGridViewElementStates _State;
        private DataGridViewCellStyle _CellStyle;
        private DataGridViewAdvancedBorderStyle _AdvancedBorderStyle;
        /// <summary>
        /// Compared with the grid's current cell column to decide whether the cell is in edit mode;
        /// it starts at -1.
        /// </summary>
        private int ColumnIndex = -1;
        /// <summary>
        /// Must be set before any PaintText call, because PaintText and OffsetRectangleByPadding
        /// read this grid's current cell, editing control and RightToLeft setting.
        /// </summary>
        private DataGridView _DataGridView;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="g">The graphics to draw to.</param>
        public DataGridViewTextBoxPainter(Graphics g)
        {
            // Stored in the inherited field that the Graphics property exposes and that both
            // measuring calls pass to PaintText.
            _graphics = g;
        }

        /// <summary>
        /// The clip bounds of the cell being painted.
        /// </summary>
        public Rectangle ClipBounds
        {
            get
            {
                return _ClipBounds;
            }
            set
            {
                _ClipBounds = value;
            }
        }

        /// <summary>
        /// The row index of the cell being painted.
        /// </summary>
        public int RowIndex
        {
            get
            {
                return _RowIndex;
            }
            set
            {
                _RowIndex = value;
            }
        }

        /// <summary>
        /// The state of the cell being painted.
        /// </summary>
        public DataGridViewElementStates State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
            }
        }

        /// <summary>
        /// The style of the cell being painted.
        /// </summary>
        public DataGridViewCellStyle CellStyle
        {
            get
            {
                return _CellStyle;
            }
            set
            {
                _CellStyle = value;
            }
        }

        /// <summary>
        /// The border style of the cell being painted.
        /// </summary>
        public DataGridViewAdvancedBorderStyle AdvancedBorderStyle
        {
            get
            {
                return _AdvancedBorderStyle;
            }
            set
            {
                _AdvancedBorderStyle = value;
            }
        }

        /// <summary>
        /// Measures the given text in measuring mode (paint false, content bounds true), then
        /// measures entireBlock the same way so it can correct the height for wrapped text.
        /// </summary>
        internal override Size MeasureText(string text, bool noPadding, string entireBlock)
        {


            // Only the Size of the returned rectangle is kept; if the text is not a
            // string-producing value or the shrunken bounds are empty, PaintText returns
            // Rectangle.Empty and this size is 0 x 0.
            Size _tmpSize = PaintText(Graphics, ClipBounds, Bounds, RowIndex, State, text, "error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, true /*computeContentBounds*/, false/*•computeErrorIconBounds*/, false/*paint*/, noPadding).Size;

            //compare offsets by using whole block:
            Size entireBlockSize = PaintText(Graphics, ClipBounds, Bounds, RowIndex, State, entireBlock, "error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, true /*computeContentBounds*/, false/*•computeErrorIconBounds*/, false/*paint*/, noPadding).Size;
            
            // Uses the inherited Flags rather than recomputing them, so the caller's SingleLine
            // choice decides whether the adjustment applies.
            if((Flags & TextFormatFlags.SingleLine) == 0) //is not single line - offset by the block's padding
            {
                // With wrapping, half the unused vertical space of the cell is added to the
                // measured height, e.g. cell height 40, block height 20, text height 14 gives (40
                // - 20) / 2 + 14 = 24.
                _tmpSize.Height = (this.Bounds.Size.Height - entireBlockSize.Height) / 2 //padding
                                                + _tmpSize.Height; //height of underline only (not whole block)
            }
            
            return _tmpSize;
        }

        /// <summary>
        /// Same measurement as MeasureText but returns the full rectangle, location included, and
        /// applies no height adjustment for wrapped blocks.
        /// </summary>
        internal Rectangle MeasureTextR(string text, bool noPadding)
        {


            return PaintText(Graphics, ClipBounds, Bounds, RowIndex, State, text, "error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, true /*computeContentBounds*/, false/*•computeErrorIconBounds*/, false/*paint*/, noPadding);
        }

        /// <summary>
        /// How far from left should the string be displayed
        /// </summary>
        /// <returns>The left padding of the cell style.</returns>
        protected override int GetHorizPadding()
        {
            // Reads CellStyle, so the style must be assigned before this is called.
            return CellStyle.Padding.Left;
        }

        /// <summary>
        /// Wraps the inherited graphics field that the measuring calls draw against.
        /// </summary>
        internal Graphics Graphics { get => _graphics; set => _graphics = value; }

        /// <summary>
        /// Computes the border widths for the given advanced border style.
        /// </summary>
        /// <param name="advancedBorderStyle">The border style of the cell.</param>
        /// <returns>The widths of the left, top, right and bottom borders.</returns>
        protected virtual Rectangle BorderWidths(DataGridViewAdvancedBorderStyle advancedBorderStyle)
        {
            // The four side widths are packed into a Rectangle: X is left, Y is top, Width is
            // right and Height is bottom. As a result, Right gives left plus right and Bottom
            // gives top plus bottom.
            Rectangle rtn = new Rectangle();
            rtn.X = (advancedBorderStyle.Left == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            // A side set to None is 0 pixels wide, any other style is 1 pixel, and the two double
            // styles are 2 pixels.
            if ((advancedBorderStyle.Left == DataGridViewAdvancedCellBorderStyle.OutsetDouble) ||
                (advancedBorderStyle.Left == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rtn.X++;
            }
            rtn.Y = (advancedBorderStyle.Top == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            if ((advancedBorderStyle.Top == DataGridViewAdvancedCellBorderStyle.OutsetDouble) ||
                (advancedBorderStyle.Top == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rtn.Y++;
            }
            rtn.Width = (advancedBorderStyle.Right == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            if ((advancedBorderStyle.Right == DataGridViewAdvancedCellBorderStyle.OutsetDouble) ||
                (advancedBorderStyle.Right == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rtn.Width++;
            }
            rtn.Height = (advancedBorderStyle.Bottom == DataGridViewAdvancedCellBorderStyle.None) ? 0 : 1;
            if ((advancedBorderStyle.Bottom == DataGridViewAdvancedCellBorderStyle.OutsetDouble) ||
                (advancedBorderStyle.Bottom == DataGridViewAdvancedCellBorderStyle.InsetDouble))
            {
                rtn.Height++;
            }
            return rtn;
        }

        /// <summary>
        /// Gets or sets the DataGridView the datagridview painter will paint into.
        /// </summary>
        public DataGridView DataGridView { get => _DataGridView; set => _DataGridView = value; }

        /// <summary>
        /// Draws Text in paint mode on the graphics passed in rather than the stored one; the empty
        /// rectangle that PaintText returns is discarded.
        /// </summary>
        internal override void PaintText(Graphics e)
        {
            PaintText(e, ClipBounds, Bounds, RowIndex, State, Text, "Error", CellStyle, AdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, false /*computeContentBounds*/, false/*•computeErrorIconBounds*/, true/*paint*/, false);
        }

        /// <summary>
        /// Paints the cell text, or measures the bounds of the text when not painting.
        /// </summary>
        internal Rectangle PaintText(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts, bool computeContentBounds, bool computeErrorIconBounds, bool paint, bool noPadding)
        {
            // Returned by every path that draws or cannot lay out the text, so callers that
            // measure get a zero-sized rectangle in those cases.
            Rectangle empty = Rectangle.Empty;
            Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
            // Shifting by the left and top widths and then subtracting borderWidths.Right and
            // Bottom removes both sides. For example, a single left border (1) and a double right
            // border (2) shift X by 1 and shrink the width by 3.
            Rectangle textBounds = cellBounds;
            textBounds.Offset(borderWidths.X, borderWidths.Y);
            textBounds.Width -= borderWidths.Right;
            textBounds.Height -= borderWidths.Bottom;
            // The cell counts as being edited only when it is the grid's current cell (column and
            // row) and an editing control exists.
            Point currentCellAddress = _DataGridView.CurrentCellAddress;
            bool editing = (currentCellAddress.X == this.ColumnIndex) && (currentCellAddress.Y == rowIndex) && (_DataGridView.EditingControl != null);
            bool selected = (cellState & DataGridViewElementStates.Selected) != DataGridViewElementStates.None;
            // Padding comes off after the borders, so it is measured inside the border edge.
            this.OffsetRectangleByPadding(cellStyle, ref textBounds);
            // A non-string formatted value becomes null here and falls through to the empty
            // result.
            string text = formattedValue as string;
            if (text != null)
            {
                // Painting is skipped while the cell is being edited, but measuring still runs, so
                // underline positions can be computed for an edited cell.
                if ((paint && !editing) || computeContentBounds)
                {
                    // The top margin is 1 pixel with wrapping on and 2 without, and the height
                    // loses that margin plus 1 more. For example, a height of 22 with WrapMode
                    // False becomes 22 - 3 = 19, starting 2 pixels lower.
                    int topOffset = (cellStyle.WrapMode == DataGridViewTriState.True) ? 1 : 2;
                    textBounds.Offset(0, topOffset);
                    textBounds.Height -= (topOffset + 1);

                    // Borders, padding and margins can shrink the area to nothing; then nothing is
                    // drawn or measured.
                    if ((textBounds.Width > 0) && (textBounds.Height > 0))
                    {
                        // The flags are rebuilt from the cell style on each call, independent of
                        // the inherited Flags value.
                        TextFormatFlags flags = ComputeTextFormatFlagsForCellStyleAlignment(this._DataGridView.RightToLeft == RightToLeft.Yes, cellStyle.Alignment, cellStyle.WrapMode);
                        if (paint)
                        {
                            // Single-line text that overflows is cut with an ellipsis when drawn;
                            // GetTextBounds adds the same flag when measuring so both agree.
                            if ((flags & TextFormatFlags.SingleLine) != TextFormatFlags.Default)
                            {
                                flags |= TextFormatFlags.EndEllipsis;
                            }
                            // Selected cells use the style's selection fore color so the text
                            // matches the grid's selected look.
                            TextRenderer.DrawText(graphics, text, cellStyle.Font, textBounds, selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor, flags);
                            return empty;
                        }
                        // Measuring mode returns the laid-out text rectangle inside textBounds
                        // instead of drawing.
                        return GetTextBounds(textBounds, text, flags, cellStyle, cellStyle.Font, noPadding, graphics);
                    }
                }
            }
            return empty;
        }

        /// <summary>
        /// Padding [same as in DataGridViewDataErrorCell]
        /// </summary>
        /// <param name="cellStyle">The style of the cell.</param>
        /// <param name="bounds">The bounds to offset.</param>
        internal void OffsetRectangleByPadding(DataGridViewCellStyle cellStyle, ref Rectangle bounds)
        {
            // Zero padding leaves the bounds untouched; otherwise all four sides are removed.
            if (cellStyle.Padding != Padding.Empty)
            {
                // In right-to-left layout the right padding is the one at the leading edge, so it
                // supplies the X offset.
                if (this._DataGridView.RightToLeft == RightToLeft.Yes)
                {
                    bounds.Offset(cellStyle.Padding.Right, cellStyle.Padding.Top);
                }
                else
                {
                    bounds.Offset(cellStyle.Padding.Left, cellStyle.Padding.Top);
                }
                // Both paddings are taken from the width whatever the direction. For example, left
                // 3, right 5, top 2, bottom 2 in left-to-right gives an offset of (3, 2), a width
                // 8 smaller and a height 4 smaller.
                bounds.Width -= cellStyle.Padding.Horizontal;
                bounds.Height -= cellStyle.Padding.Vertical;
            }
        }

        private static Rectangle GetTextBounds(Rectangle cellBounds, string text, TextFormatFlags flags, DataGridViewCellStyle cellStyle, Font font, bool nopadding, Graphics graphics)
        {
            // For single-line text, the natural width is measured against an unbounded size to
            // detect overflow; only then is EndEllipsis added, which can change the measured
            // width.
            if ((flags & TextFormatFlags.SingleLine) != TextFormatFlags.Default)
            {
                // int.MaxValue in both directions, so the measurement is not clipped.
                Size proposedSize = new Size(0x7fffffff, 0x7fffffff);
                if (TextRenderer.MeasureText(text, font, proposedSize, flags).Width > cellBounds.Width)
                {
                    flags |= TextFormatFlags.EndEllipsis;
                }
            }
            TextFormatFlags measureFlags = flags;
            // NoPadding is added only for the constrained measurement and the location step, not
            // for the overflow test above.
            if (nopadding) measureFlags |= TextFormatFlags.NoPadding;
            Size cellSize = new Size(cellBounds.Width, cellBounds.Height);
            Size textSize = TextRenderer.MeasureText(graphics, text, font, cellSize, measureFlags);
            // The measured size is clamped to the cell, so the text rectangle never extends past
            // the laid-out area.
            if (textSize.Width > cellSize.Width)
            {
                textSize.Width = cellSize.Width;
            }
            if (textSize.Height > cellSize.Height)
            {
                textSize.Height = cellSize.Height;
            }
            // When the text fills the whole area, the area itself is returned and no position
            // needs computing.
            if (textSize == cellSize)
            {
                return cellBounds;
            }
            // measureFlags is passed on so GetTextLocation can see the RightToLeft flag and mirror
            // the alignment.
            return new Rectangle(GetTextLocation(cellBounds, textSize, measureFlags, cellStyle), textSize);
        }

        internal static TextFormatFlags ComputeTextFormatFlagsForCellStyleAlignment(bool rightToLeft, DataGridViewContentAlignment alignment, DataGridViewTriState wrapMode)
        {
            TextFormatFlags flags;
            // Each alignment maps to one vertical flag and an optional Right flag; Left and Top
            // are the zero values of TextFormatFlags, so they need no flag.
            switch (alignment)
            {
                case DataGridViewContentAlignment.TopLeft:
                    flags = TextFormatFlags.Top;
                    // Under right-to-left, the Left alignments get the Right flag and the Right
                    // alignments get none, which mirrors the horizontal placement; the Center
                    // cases stay as they are.
                    if (rightToLeft)
                    {
                        flags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.TopCenter:
                    flags = TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                    break;

                case DataGridViewContentAlignment.TopRight:
                    flags = TextFormatFlags.Top;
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
                    flags = TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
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

                default:
                    flags = TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                    break;
            }
            // Only WrapMode False gives single-line text; True and NotSet both break on words.
            if (wrapMode == DataGridViewTriState.False)
            {
                flags |= TextFormatFlags.SingleLine;
            }
            else
            {
                flags |= TextFormatFlags.WordBreak;
            }
            // NoPrefix makes '&' draw literally, and PreserveGraphicsClipping keeps the clip
            // region already set on the graphics. For example, MiddleRight in right-to-left gives
            // VerticalCenter, no Right, plus NoPrefix, PreserveGraphicsClipping and RightToLeft.
            flags |= TextFormatFlags.NoPrefix;
            flags |= TextFormatFlags.PreserveGraphicsClipping;
            if (rightToLeft)
            {
                flags |= TextFormatFlags.RightToLeft;
            }
            return flags;
        }

        /// <summary>
        /// Converts the cell style's alignment into the top-left point of a text block of sizeText
        /// inside cellBounds.
        /// </summary>
        private static Point GetTextLocation(Rectangle cellBounds, Size sizeText, TextFormatFlags flags, DataGridViewCellStyle cellStyle)
        {
            Point point = new Point(0, 0);

            {
                DataGridViewContentAlignment alignment = cellStyle.Alignment;
                // The RightToLeft flag swaps each Left alignment with its Right counterpart;
                // Center alignments are left unchanged.
                if ((flags & TextFormatFlags.RightToLeft) != TextFormatFlags.Default)
                {
                    // Mirror horizontal alignments.
                    switch (alignment)
                    {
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

                        case DataGridViewContentAlignment.MiddleLeft:
                            alignment = DataGridViewContentAlignment.MiddleRight;
                            break;

                        case DataGridViewContentAlignment.MiddleRight:
                            alignment = DataGridViewContentAlignment.MiddleLeft;
                            break;
                    }
                }
                // Center positions use integer division, so an odd leftover rounds down. For
                // example, cell (10, 20, 100, 30) with text 40 x 14 at MiddleCenter gives X = 10 +
                // 30 = 40 and Y = 20 + 8 = 28.
                switch (alignment)
                {
                    case DataGridViewContentAlignment.TopLeft:
                        point.X = cellBounds.X;
                        point.Y = cellBounds.Y;
                        return point;

                    case DataGridViewContentAlignment.TopCenter:
                        point.X = cellBounds.X + ((cellBounds.Width - sizeText.Width) / 2);
                        point.Y = cellBounds.Y;
                        return point;

                    case DataGridViewContentAlignment.TopRight:
                        point.X = cellBounds.Right - sizeText.Width;
                        point.Y = cellBounds.Y;
                        return point;

                    case DataGridViewContentAlignment.MiddleLeft:
                        point.X = cellBounds.X;
                        point.Y = cellBounds.Y + ((cellBounds.Height - sizeText.Height) / 2);
                        return point;

                    case DataGridViewContentAlignment.MiddleCenter:
                        point.X = cellBounds.X + ((cellBounds.Width - sizeText.Width) / 2);
                        point.Y = cellBounds.Y + ((cellBounds.Height - sizeText.Height) / 2);
                        return point;

                    case DataGridViewContentAlignment.MiddleRight:
                        point.X = cellBounds.Right - sizeText.Width;
                        point.Y = cellBounds.Y + ((cellBounds.Height - sizeText.Height) / 2);
                        return point;

                    case DataGridViewContentAlignment.BottomLeft:
                        point.X = cellBounds.X;
                        point.Y = cellBounds.Bottom - sizeText.Height;
                        return point;

                    case DataGridViewContentAlignment.BottomCenter:
                        point.X = cellBounds.X + ((cellBounds.Width - sizeText.Width) / 2);
                        point.Y = cellBounds.Bottom - sizeText.Height;
                        return point;

                    case DataGridViewContentAlignment.BottomRight:
                        point.X = cellBounds.Right - sizeText.Width;
                        point.Y = cellBounds.Bottom - sizeText.Height;
                        return point;
                }
            }
            // An alignment outside the nine listed values, such as NotSet, returns the origin (0,
            // 0) rather than a point taken from cellBounds.
            return point;
        }
    }
}
