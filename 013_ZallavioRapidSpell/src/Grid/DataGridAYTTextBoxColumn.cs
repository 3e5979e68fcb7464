/*
 * A DataGrid column style that edits cell text in one shared multiline text box and, when a spell
 * checker is attached, checks each painted cell's text to draw underlines under bad words and,
 * optionally, a small red glyph. Edit moves the box over the cell, loads the formatted value,
 * keeps the old text for RollBack and hands the box to the checker. Commit parses the text back
 * through the format's Parse method or the type converter and writes it to the data source. Abort
 * restores the old text and hides the box. GetText is shared by painting, editing and sizing, so
 * shown and edited text match.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Reflection;

using Zallavio.RapidSpell.Drawing;
using Zallavio.RapidSpell;

namespace Zallavio.RapidSpell.Grid
{
    public class DataGridAYTTextBoxColumn : DataGridColumnStyle
    {
        /// <summary>
        /// Underlines are on by default, while the glyph stays off until ShowErrorGlyph is set.
        /// </summary>
        bool _ShowErrorUnderline = true;
        Hashtable underlineImages = new Hashtable();
        SolidBrush	whiteBrush = new SolidBrush(Color.White);
		SolidBrush	blackBrush = new SolidBrush(Color.Black);
		SolidBrush	redSolidBrush = new SolidBrush(Color.Red);
        SolidBrush redSolidBackBrush = new SolidBrush(Color.FromArgb(50,Color.Red));
		Font verdana7 = new Font("Verdana", 7);
        /// <summary>
        /// One text box serves every row; Edit repositions and refills it for whichever cell is
        /// being edited.
        /// </summary>
        DataGridAYTTextBox edit;
        int editRow;
        string format;
        IFormatProvider formatInfo;
        /// <summary>
        /// Text captured when an editable cell enters Edit; RollBack puts it back.
        /// </summary>
        string oldValue;
        /// <summary>
        /// Static Parse(string, IFormatProvider) of the bound property type, used by Commit only
        /// when a format and FormatInfo are both set.
        /// </summary>
        MethodInfo parseMethod;
        TypeConverter typeConverter;
        int xMargin;
        int yMargin;
        bool showErrorGlyph;
        /// <summary>
        /// Spell checker; while null, painting and Edit skip all spell checking.
        /// </summary>
        RapidSpellAsYouType ayt;
        public RapidSpellAsYouType RapidSpellAsYouType
        {
            set { ayt = value; }
        }
        public bool ShowErrorGlyph
        {
            get { return showErrorGlyph; }
            set { showErrorGlyph = value; }
        }
        public bool ShowErrorUnderline
        {
            get { return _ShowErrorUnderline; }
            set { _ShowErrorUnderline = value; }
        }
        public DataGridAYTTextBoxColumn() : this(null, null)
        {
        }

        public DataGridAYTTextBoxColumn(PropertyDescriptor prop) : this(prop, null, false)
        {
        }

        public DataGridAYTTextBoxColumn(PropertyDescriptor prop, bool isDefault) : this(prop, null, isDefault)
        {
        }

        public DataGridAYTTextBoxColumn(PropertyDescriptor prop, string format) : this(prop, format, false)
        {
        }

        /// <summary>
        /// format is cleared first so the Format setter below cannot return early; it stores the
        /// value and turns null into an empty string.
        /// </summary>
        public DataGridAYTTextBoxColumn(PropertyDescriptor prop, string format, bool isDefault) : base(prop)
        {
            xMargin = 2;
            yMargin = 1;
            this.format = null;
            formatInfo = null;
            oldValue = null;
            editRow = -1;
            edit = new DataGridAYTTextBox();
            edit.BorderStyle = BorderStyle.None;
            // Enter inserts line breaks, which GetPreferredHeight counts to size the row.
            edit.Multiline = true;
            edit.AcceptsReturn = true;
            edit.Visible = false;
            Format = format;
        }

        /// <summary>
        /// Order matters: the old text is restored before hiding, and EndEdit then returns the box
        /// to navigate mode and repaints.
        /// </summary>
        protected override void Abort(int rowNum)
        {
            RollBack();
            HideEditBox();
            EndEdit();
        }

        /// <summary>
        /// Emptying the bounds moves the box off the cell. While the box is still in
        /// edit-or-navigate mode, nothing has been typed, so nothing is written and true is
        /// returned. Conversion order is NullText to DBNull, then format plus Parse, then type
        /// converter, else the raw string. For a decimal property with format "N2", "1234.5" is
        /// parsed and shown back as "1,234.50" under an invariant-culture provider.
        /// </summary>
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            edit.Bounds = Rectangle.Empty;

            if (!edit.IsInEditOrNavigateMode)
            {
                try
                {
                    object val = edit.Text;
                    if (NullText.Equals(val))
                    {
                        val = Convert.DBNull;
                        edit.Text = NullText;
                    }
                    else if (format != null && format.Length > 0 && parseMethod != null && FormatInfo != null)
                    {
                        object[] args = new object[] { edit.Text, FormatInfo };
                        // The target is null because Parse is static. An exception thrown inside
                        // Parse arrives wrapped by reflection and is still caught below.
                        val = parseMethod.Invoke(null, args);
                        if (val is IFormattable)
                            edit.Text = ((IFormattable)val).ToString(format, formatInfo);
                        else
                            edit.Text = val.ToString();
                    }
                    else if (typeConverter != null && typeConverter.CanConvertFrom(typeof(string)))
                    {
                        val = typeConverter.ConvertFromString(edit.Text);
                        edit.Text = typeConverter.ConvertToString(val);
                    }

                    SetColumnValueAtRow(dataSource, rowNum, val);
                }
                catch (Exception)
                {
                    // A failed conversion or write restores the old text and returns false,
                    // leaving the cell in edit.
                    RollBack();
                    return false;
                }

                DebugOut("OnCommit completed without Exception.");
                EndEdit();
            }

            return true;
        }

        protected override void ConcedeFocus()
        {
            edit.Bounds = Rectangle.Empty;
        }

        private void DebugOut(string s)
        {
        }

        /// <summary>
        /// The box is read-only if the call, the column or the table style says so.
        /// </summary>
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            DebugOut("Begining Edit, rowNum :" + rowNum);

            Rectangle originalBounds = bounds;

            edit.ReadOnly = readOnly || ReadOnly || DataGridTableStyle.ReadOnly;
            edit.Text = GetText(GetColumnValueAtRow(source, rowNum));

            // A typed first character replaces the value and leaves navigate mode, so Commit will
            // save it.
            if (!edit.ReadOnly && instantText != null)
            {
                edit.IsInEditOrNavigateMode = false;
                edit.Text = instantText;
            }

            if (cellIsVisible)
            {
                // With the default margins, a 100×20 cell at (0,0) gives a box at (2,2) that is 98
                // wide and 18 high.
                bounds.Offset(xMargin, 2 * yMargin);
                bounds.Width -= xMargin;
                bounds.Height -= 2 * yMargin;
                DebugOut("edit bounds: " + bounds.ToString());
                edit.Bounds = bounds;
                edit.Visible = true;
                edit.TextAlign = Alignment;
            }
            else
            {
                edit.Bounds = originalBounds;
                edit.Visible = false;
            }

            edit.RightToLeft = DataGridTableStyle.DataGrid.RightToLeft;
            edit.Focus();
            edit.SelectionLength = 0;

            // oldValue is only refreshed for editable cells, so RollBack on a read-only cell
            // restores the last editable value.
            editRow = rowNum;
            if (!edit.ReadOnly)
                oldValue = edit.Text;

            // Without typed text the whole value is selected; with it, the caret goes after the
            // typed character.
            if (instantText == null)
                edit.SelectAll();
            else
            {
                int selIndex = edit.Text.Length;
                edit.Select(selIndex, 0);
            }

            if (edit.Visible)
                DataGridTableStyle.DataGrid.Invalidate(originalBounds);
            
            // Attaching the checker here and checking all text at once lets underlines appear as
            // soon as editing starts.
            if (ayt != null)
            {
                ayt.TextComponent = edit;
                ayt.ForceCheckAll();
            }

        }

        /// <summary>
        /// Navigate mode makes a later Commit skip writing until the text is changed again.
        /// </summary>
        protected void EndEdit()
        {
            edit.IsInEditOrNavigateMode = true;
            DebugOut("Ending Edit");
            Invalidate();
        }

        /// <summary>
        /// Only an editable, visible, unchanged box is set to NullText; leaving navigate mode makes
        /// Commit store DBNull.
        /// </summary>
        protected override void EnterNullValue()
        {
            if (ReadOnly)
                return;

            if (!edit.Visible)
                return;

            if (!edit.IsInEditOrNavigateMode)
                return;

            edit.Text = NullText;
            edit.IsInEditOrNavigateMode = false;
        }

        protected string GetDisplayText(object value)
        {
            return GetText(value);
        }

        protected override int GetMinimumHeight()
        {
            return FontHeight + yMargin + 3;
        }

        /// <summary>
        /// Counts lines by searching "\r\n" from pos+1. For "a\r\nb": the first search finds index
        /// 1 (count 1), the next finds none (count 2), so the height is 2*FontHeight+1. An empty
        /// string gives just yMargin.
        /// </summary>
        protected override int GetPreferredHeight(Graphics g, object value)
        {
            int pos = 0;
            int count = 0;
            string s = GetText(value);
            while (pos != -1 && pos < s.Length)
            {
                pos = s.IndexOf("\r\n", pos + 1);
                count++;
            }
            return FontHeight * count + yMargin;
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            Size size = Size.Ceiling(g.MeasureString(GetText(value), DataGridTableStyle.DataGrid.Font));
            // The margin is added on both sides, plus one pixel.
            size.Width += xMargin * 2 + 1;
            size.Height += yMargin;
            return size;
        }

        /// <summary>
        /// Order: DBNull gives NullText; a non-empty format applies to IFormattable values, falling
        /// through to ToString if formatting throws; otherwise a string-capable converter is used;
        /// null gives an empty string.
        /// </summary>
        private string GetText(object value)
        {
            if (value is System.DBNull)
                return NullText;
            if (format != null && format.Length > 0 && value is IFormattable)
            {
                try
                {
                    return ((IFormattable)value).ToString(format, formatInfo);
                }
                catch (Exception)
                {
                }
            }
            else if (typeConverter != null && typeConverter.CanConvertTo(typeof(string)))
                return (string)typeConverter.ConvertTo(value, typeof(string));

            if (value == null)
                return "";

            return value.ToString();
        }

        /// <summary>
        /// Focus returns to the grid only if the box had it, so hiding does not leave focus on an
        /// invisible control.
        /// </summary>
        protected void HideEditBox()
        {
            bool hadFocus = edit.Focused;
            edit.Visible = false;
            if (hadFocus && DataGridTableStyle != null && DataGridTableStyle.DataGrid != null && DataGridTableStyle.DataGrid.CanFocus)
                DataGridTableStyle.DataGrid.Focus();
        }

        /// <summary>
        /// In navigate mode on an editable column, only Ctrl+0 (main row or keypad) is handled, by
        /// entering a null value; true means the key was consumed.
        /// </summary>
        protected bool KeyPress(int rowNum, Keys keyData)
        {
            if (edit.IsInEditOrNavigateMode)
            {
                if (ReadOnly || (DataGridTableStyle != null && DataGridTableStyle.DataGrid != null && DataGridTableStyle.DataGrid.ReadOnly))
                    return false;

                if (keyData != (Keys.Control | Keys.NumPad0) && keyData != (Keys.Control | Keys.D0))
                    return false;

                EnterNullValue();
                return true;
            }

            return false;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            string text = GetText(GetColumnValueAtRow(source, rowNum));
            PaintText(g, bounds, text, alignToRight);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            string text = GetText(GetColumnValueAtRow(source, rowNum));
            PaintText(g, bounds, text, backBrush, foreBrush, alignToRight);
        }

        protected void PaintText(Graphics g, Rectangle bounds, string text, bool alignToRight)
        {
            PaintText(g, bounds, text, whiteBrush, blackBrush, alignToRight);
        }

        /// <summary>
        /// Default white background and black text come from the overload above; this one serves
        /// every Paint path.
        /// </summary>
        protected void PaintText(Graphics g, Rectangle textBounds, string text, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            Rectangle bounds = textBounds;
            StringFormat format = new StringFormat();
            if (alignToRight)
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

            format.Alignment = (Alignment == HorizontalAlignment.Left ? StringAlignment.Near
                : (Alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Center));
            format.FormatFlags |= StringFormatFlags.NoWrap;

            g.FillRectangle(backBrush, bounds);
            // The text area is shifted down by 2*yMargin to match where Edit places the box.
            bounds.Offset(0, 2 * yMargin);
            bounds.Height -= 2 * yMargin;
            g.DrawString(text, DataGridTableStyle.DataGrid.Font, foreBrush, bounds, format);

            // The spell check runs on every paint of every cell, so the cost grows with the number
            // of visible cells.
            if (ShowErrorGlyph && ayt != null)
            {
                ayt.RapidSpellChecker.Check(text);
                if (ayt.RapidSpellChecker.NextBadWord() != null)
                {
                    PaintSpellingErrorGlyph(g,
                    bounds, foreBrush, alignToRight);
                }
            }

            if (ShowErrorUnderline && ayt != null)
            {
                #region paint underline
                RapidSpellChecker rsc = ayt.RapidSpellChecker;
                // Check runs again so the NextBadWord loop starts from the text's first bad word
                // rather than after the one the glyph test read.
                rsc.Check(text);
                BadWord bw;
                while ((bw = rsc.NextBadWord()) != null)
                {
                    // The underline starts at the measured width of the text before the bad word
                    // and spans the word's own measured width.
                    int puic1 = GridUtilities.MeasureDisplayStringWidth(g, text.Substring(0, bw.StartPosition), DataGridTableStyle.DataGrid.Font, bounds.Width, "");
                    
                    int plic2 = GridUtilities.MeasureDisplayStringWidth(g, bw.Word, DataGridTableStyle.DataGrid.Font, bounds.Width, "");
                    SizeF sizeF = g.MeasureString(bw.Word, DataGridTableStyle.DataGrid.Font);
                    // The line sits two pixels above the bottom of one line of the word's height,
                    // so only the first line of multiline text lines up.
                    Point pl1 = new Point(bounds.Left + puic1, (int)(bounds.Top + sizeF.Height - 2));
                    Point pl2 = new Point(bounds.Left + puic1 + plic2, (int)(bounds.Top + sizeF.Height - 2));
                    TextBoxUtilityAdapter.paintUnderline(g, pl1, pl2, ayt.UnderlineStyle, new Pen(ayt.UnderlineColor));
                    
                }
                #endregion
            }

            format.Dispose();
        }

        protected void PaintSpellingErrorGlyph(Graphics g, Rectangle bounds, Brush foreBrush, bool alignToRight)
        {
            // The bounds arrive already shifted down 2 pixels, so the "e" is drawn 9 pixels left
            // of the right edge and 3 pixels above the cell's top.
            g.DrawString("e", verdana7, redSolidBrush,bounds.Right-9, bounds.Y-5);
            
        }

        /// <summary>
        /// Only the box's text is reset; the data source is untouched.
        /// </summary>
        private void RollBack()
        {
            edit.Text = oldValue;
        }

        /// <summary>
        /// The box becomes a child of the grid so Edit can place it over cells; SetDataGrid runs
        /// even when the grid is null.
        /// </summary>
        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);

            if (value != null)
                value.Controls.Add(edit);

            edit.SetDataGrid(value);
        }

        /// <summary>
        /// Refreshes the box text without moving it or changing the selection.
        /// </summary>
        protected override void UpdateUI(CurrencyManager source, int rowNum, string instantText)
        {
            edit.Text = GetText(GetColumnValueAtRow(source, rowNum));
            if (!edit.ReadOnly && instantText != null)
                edit.Text = instantText;
        }

        /// <summary>
        /// Null is stored as empty, and an equal value is ignored. An empty format with a converter
        /// that cannot read strings forces the column read-only, and Invalidate repaints with the
        /// new format.
        /// </summary>
        public string Format
        {
            get { return format; }
            set
            {
                if (value == null)
                    value = "";
                if (format != null && format.Equals(value))
                    return;
                format = value;
                if (format.Length == 0 && typeConverter != null && !typeConverter.CanConvertFrom(typeof(string)))
                    ReadOnly = true;
                Invalidate();
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public IFormatProvider FormatInfo
        {
            get { return formatInfo; }
            set
            {
                if (formatInfo != null && formatInfo.Equals(value))
                    return;
                formatInfo = value;
            }
        }

        /// <summary>
        /// For a null or object-typed property, the previous converter and Parse method are kept.
        /// An int property gets Int32Converter and int.Parse(string, IFormatProvider).
        /// </summary>
        public override PropertyDescriptor PropertyDescriptor
        {
            set
            {
                base.PropertyDescriptor = value;
                if (PropertyDescriptor != null && PropertyDescriptor.PropertyType != typeof(object))
                {
                    typeConverter = TypeDescriptor.GetConverter(PropertyDescriptor.PropertyType);
                    Type[] argTypes = new Type[] { typeof(string), typeof(IFormatProvider) };
                    parseMethod = PropertyDescriptor.PropertyType.GetMethod("Parse", argTypes);
                }
            }
        }

        public override bool ReadOnly
        {
            set
            {
                // Refuses to clear read-only while the format is empty and the converter cannot
                // read strings, matching the Format setter. A null format does not match "" here.
                if (!value && "".Equals(format) && typeConverter != null && !typeConverter.CanConvertFrom(typeof(string)))
                    return;
                base.ReadOnly = value;
            }
            get
            {
                return base.ReadOnly;
            }
        }


        /// <summary>
        /// Exposes the shared edit box, the same one handed to the spell checker.
        /// </summary>
        [Browsable(false)]
        public virtual TextBox TextBox
        {
            get
            {
                return edit;
            }
        }

        struct RECT
        {
            private int left;
            private int top;
            private int right;
            private int bottom;
        }

    }
}
