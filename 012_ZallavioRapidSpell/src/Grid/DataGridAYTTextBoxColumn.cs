/*
 * Column style for the legacy DataGrid that edits every row through a single hidden
 * DataGridAYTTextBox. Edit loads the row value into that box, places it over the cell and hands it
 * to a RapidSpellAsYouType for checking. Commit turns the text back into a value and writes it:
 * NullText becomes DBNull, otherwise the type's Parse method or TypeConverter is used. Abort
 * restores the text saved by Edit. The PropertyDescriptor setter finds the converter and Parse
 * method that GetText, Commit, Format and ReadOnly depend on. Paint draws each cell and, when a
 * checker is set, checks that cell's text again to draw an error glyph or underlines.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;


namespace Zallavio.RapidSpell.Grid 
{
	/// <summary>
	/// Summary description for DataGridAYTTextBoxColumn.
	/// </summary>
	public class DataGridAYTTextBoxColumn : DataGridColumnStyle
	{
		/// <summary>
		/// A single editor is shared by every row. Edit moves it over the active cell, and
		/// SetDataGridInColumn parents it in the grid.
		/// </summary>
		private DataGridAYTTextBox edit;
		/// <summary>
		/// Stays -1 until Edit records the row being edited.
		/// </summary>
		private int editRow;
		/// <summary>
		/// Never null after construction, because the Format setter turns null into an empty
		/// string.
		/// </summary>
		private string format;
		private IFormatProvider formatInfo;
		/// <summary>
		/// Text captured in Edit when the cell is writable; RollBack restores it.
		/// </summary>
		private string oldValue;
		/// <summary>
		/// The bound type's Parse(string, IFormatProvider), or null when the type has none. Commit
		/// uses it only when both Format and FormatInfo are set.
		/// </summary>
		private MethodInfo parseMethod;
		private RECT rect;
		private TypeConverter typeConverter;
		/// <summary>
		/// Pixel insets applied to the editor and to painted text within a cell.
		/// </summary>
		private int xMargin;
		private int yMargin;

        /// <summary>
        /// Checker attached to the editor in Edit and used while painting. While it is null, this
        /// column does no spell checking and draws no error marks.
        /// </summary>
        private RapidSpellAsYouType ayt;
        public RapidSpellAsYouType RapidSpellAsYouType
        {
            set
            {
                ayt = value;
            }
        }


        /// <summary>
        /// When on, painting draws a red marker in any cell whose text has at least one misspelled
        /// word; off by default.
        /// </summary>
        private bool showErrorGlyph = false;
        public bool ShowErrorGlyph
        {
            get { return showErrorGlyph; }
            set { showErrorGlyph = value; }
        }
        /// <summary>
        /// When on, painting underlines each misspelled word; on by default.
        /// </summary>
        private bool _ShowErrorUnderline = true;
        public bool ShowErrorUnderline
        {
            get { return _ShowErrorUnderline; }
            set { _ShowErrorUnderline = value; }
        }
        private Hashtable underlineImages = new Hashtable();
        /// <summary>
        /// The white and black brushes are the PaintText defaults when no brushes are passed; the
        /// red brush draws the error glyph.
        /// </summary>
        private SolidBrush whiteBrush = new SolidBrush(System.Drawing.Color.White);
        private SolidBrush blackBrush = new SolidBrush(System.Drawing.Color.Black);
        private SolidBrush redSolidBrush = new SolidBrush(System.Drawing.Color.Red);
        private SolidBrush redSolidBackBrush = new SolidBrush(System.Drawing.Color.FromArgb(50, System.Drawing.Color.Red));

        private Font verdana7 = new Font("Verdana",7);


		/// <summary>
		/// Every constructor ends in the three-argument one, which ignores isDefault.
		/// </summary>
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
		/// format starts as null so that the Format assignment at the end always takes its change
		/// branch and stores a non-null string. The editor starts hidden, borderless and multiline
		/// with Enter accepted, and Edit is what shows it.
		/// </summary>
		public DataGridAYTTextBoxColumn(PropertyDescriptor prop, string format, bool isDefault) : base(prop)
		{
			xMargin = 2;
			yMargin = 1;
			rect = new RECT();
			this.format = null;
			formatInfo = null;
			oldValue = null;
			editRow = -1;
			edit = new DataGridAYTTextBox();
			edit.BorderStyle = BorderStyle.None;
			edit.Multiline = true;
			edit.AcceptsReturn = true;
			edit.Visible = false;
			Format = format;
		}

		/// <summary>
		/// Restores the pre-edit text and hides the editor, returning focus to the grid if the
		/// editor had it. It then puts the box back into navigate mode.
		/// </summary>
		protected override void Abort(int rowNum)
		{
			RollBack();
			HideEditBox();
			EndEdit();
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			// The editor is hidden even when nothing is written. If the box is still in navigate
			// mode, nothing was typed, and true is returned without touching the row.
			edit.Bounds = System.Drawing.Rectangle.Empty;
			if (!edit.IsInEditOrNavigateMode)
			{
				try
				{
					object obj2 = edit.Text;
					if (NullText.Equals(obj2))
					{
						obj2 = Convert.DBNull;
						edit.Text = NullText;
					}
					else if ((format != null) && (format.Length != 0) && ((parseMethod != null) && (FormatInfo != null)))
					{
						// Example: Format "N2", a decimal property and an invariant-culture
						// FormatInfo turn the typed "1234.5" into 1234.5m. The editor then shows
						// "1,234.50".
						object[] objArray;
						object[] objArray2 = new object[] { edit.Text, FormatInfo };
						objArray = objArray2;

						obj2 = parseMethod.Invoke(null, objArray);
						if (obj2 is IFormattable)
						{
							edit.Text = ((IFormattable) obj2).ToString(format, formatInfo);
						}
						else
						{
							edit.Text = obj2.ToString();
						}
					}
					else if ((typeConverter != null) && typeConverter.CanConvertFrom(typeof(string)))
					{
						// Round-trips the text through the converter so the editor shows the
						// converter's own text for the value.
						obj2 = typeConverter.ConvertFromString(edit.Text);
						edit.Text = typeConverter.ConvertToString(obj2);
					}
					// When no branch above applies, the raw string is written.
					SetColumnValueAtRow(dataSource, rowNum, obj2);
				}
				catch (Exception)
				{
					// A failure in parsing, conversion or the write restores oldValue and returns
					// false. EndEdit is skipped, so the box stays in edit mode.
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
			edit.Bounds = System.Drawing.Rectangle.Empty;
		}

		private void DebugOut(string s)
		{
		}

		protected override void Edit(CurrencyManager source, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			DebugOut("Begining Edit, rowNum :" + rowNum.ToString());
            System.Drawing.Rectangle originalBounds = bounds;
			// The editor is read-only if the call, the column or the table style says so.
			edit.ReadOnly = readOnly || ReadOnly || this.DataGridTableStyle.ReadOnly;
			edit.Text = GetText(GetColumnValueAtRow(source, rowNum));
			// instantText is the text typed to start the edit. It replaces the value and leaves
			// navigate mode only for writable cells.
			if (!edit.ReadOnly && (instantText != null))
			{
				edit.IsInEditOrNavigateMode = false;
				edit.Text = instantText;
			}
			if (cellIsVisible)
			{
				// Example: cell bounds (10, 20, 100, 18) with xMargin 2 and yMargin 1 become (12,
				// 22, 98, 16).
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
			editRow = rowNum;
			if (!edit.ReadOnly)
			{
				// Captured after any instantText has replaced the text, so when an edit starts
				// with typed text, RollBack returns to that typed text.
				oldValue = edit.Text;
			}
			if (instantText == null)
			{
				// With no typed text, the whole value is selected; otherwise the caret goes after
				// the typed text.
				edit.SelectAll();
			}
			else
			{
				int start = edit.Text.Length;
				edit.Select(start, 0);
			}
			if (edit.Visible)
			{
				// Invalidates the full cell area, not just the reduced editor bounds.
				DataGridTableStyle.DataGrid.Invalidate(originalBounds);
			}
            if (ayt != null)
            {
                // The checker is retargeted to the shared editor on every edit and checks the
                // whole text at once.
                ayt.TextComponent = edit;
                ayt.ForceCheckAll();
            }

        }

		protected void EndEdit()
		{
			// Puts the editor back into navigate mode and repaints the column, so Paint redraws
			// the stored value.
			edit.IsInEditOrNavigateMode= true;
			DebugOut("Ending Edit");
			Invalidate();
		}

		protected override void EnterNullValue()
		{
			// Acts only for a writable column whose editor is visible and still in navigate mode.
			// It puts NullText into the editor and enters edit mode, so the next Commit stores
			// DBNull.
			if (ReadOnly)
			{
			}
			else
			{
				if( this.edit.Visible == false )
				{
					return;
				}
				if (! edit.IsInEditOrNavigateMode)
				{
					return;
				}
                edit.Text = NullText;
                edit.IsInEditOrNavigateMode = false;
                if (DataGridTableStyle != null && DataGridTableStyle.DataGrid != null)
                {
                }
			}
		}


		protected string GetDisplayText(object value)
		{
			return GetText(value);
		}

		protected override int GetMinimumHeight()
		{
			// With FontHeight 13 and yMargin 1, the result is 17.
			return FontHeight + yMargin + 3;
		}

		protected override int GetPreferredHeight(System.Drawing.Graphics g, object value)
		{
			int i = 0;
			int newlines = 0;
			string s = GetText(value);
			// Counts lines by searching for CRLF after the current position. For "a\r\nb", the
			// first search finds index 1 and the second finds nothing, so the result is 2 *
			// FontHeight + yMargin. An empty string skips the loop and returns yMargin alone.
			while (i != -1 && i < s.Length)
			{
				i = s.IndexOf("\r\n", i+1);
				newlines++;
			}

			return FontHeight * newlines + yMargin;
		}

		protected override Size GetPreferredSize(System.Drawing.Graphics g, object value)
		{
			Size s = System.Drawing.Size.Ceiling(g.MeasureString(GetText(value), DataGridTableStyle.DataGrid.Font));
			// Width adds a margin on each side plus one pixel; height adds one yMargin.
			s.Width += xMargin * 2 + 1;
			s.Height += yMargin;
			return s;
		}

		private string GetText(object value)
		{
			// DBNull shows NullText. A non-empty Format on an IFormattable value is tried first,
			// and if it throws, the value falls back to ToString without the converter being
			// tried. Otherwise a converter that can produce strings is used, and null becomes an
			// empty string.
			string text = null;
			if (value is System.DBNull)
			{
				text = NullText;
			}
			else
			{
				bool converted = false;
				if (!((format == null) || (format.Length == 0) || !(value is IFormattable)))
				{
					try
					{
						text = ((IFormattable) value).ToString(format, formatInfo);
						converted = true;
					}
					catch (Exception)
					{
					}
				}
				else if ((typeConverter != null) && typeConverter.CanConvertTo(typeof(string)))
				{
					text = (string) typeConverter.ConvertTo(value, typeof(string));
					converted = true;
				}
				if (!converted)
				{
					if (value == null)
					{
                        text = "";
                    }
					else
						text = value.ToString();
				}
			}
			return text;
		}

		protected void HideEditBox()
		{
			// Focus is read before hiding, so the check reflects the editor's state while it was
			// still visible.
			bool focused = edit.Focused;
			edit.Visible = false;
			if (focused && ((DataGridTableStyle != null) && ((DataGridTableStyle.DataGrid != null) && DataGridTableStyle.DataGrid.CanFocus)))
			{
				DataGridTableStyle.DataGrid.Focus();
			}
		}

		protected bool KeyPress(int rowNum, Keys keyData)
		{
			// Handled only in navigate mode on a writable column and grid, and only for
			// Ctrl+NumPad0 or the ShiftKey|Space|Control value. Either one stores a null through
			// EnterNullValue and reports the key as handled.
			if (edit.IsInEditOrNavigateMode)
			{
				if (ReadOnly || ((DataGridTableStyle != null) && ((DataGridTableStyle.DataGrid != null) && DataGridTableStyle.DataGrid.ReadOnly)))
				{
					return false;
				}
				if ((keyData != (Keys.NumPad0 | Keys.Control)) && (keyData != (Keys.ShiftKey | Keys.Space | Keys.Control)))
				{
					return false;
				}
				EnterNullValue();
				return true;
			}
            else return false;
		}

		protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, CurrencyManager source, int rowNum)
		{
			// Forwards with alignToRight false.
			Paint(g, bounds, source, rowNum, false);
		}

		protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
		{
			string text = GetText(GetColumnValueAtRow(source, rowNum));
			PaintText(g, bounds, text, alignToRight);
		}

		protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, CurrencyManager source, int rowNum, System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, bool alignToRight)
		{
			string text = GetText(GetColumnValueAtRow(source, rowNum));
			PaintText(g, bounds, text, backBrush, foreBrush, alignToRight);
		}

		protected void PaintText(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, string text, bool alignToRight)
		{
			// Uses the white and black default brushes.
			PaintText(g, bounds, text, whiteBrush, blackBrush, alignToRight);
		}

        protected void PaintText(System.Drawing.Graphics g, System.Drawing.Rectangle textBounds, string text, System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, bool alignToRight)
        {
            // Fills the cell, then draws the text on one line, shifted down by 2 * yMargin. If a
            // checker is set, the text is checked again on every paint for the glyph and for the
            // underlines, so with both options on it is checked twice.
            System.Drawing.Rectangle bounds = textBounds;
			System.Drawing.StringFormat format = new StringFormat();
			if (alignToRight)
			{
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			}

			// Left alignment maps to Near, Center to Center, and Right to Far.
			format.Alignment = (StringAlignment) ((Alignment == HorizontalAlignment.Left) ? StringAlignment.Near : ((Alignment == HorizontalAlignment.Center) ? StringAlignment.Center : StringAlignment.Far));
			format.FormatFlags |= StringFormatFlags.NoWrap;
			g.FillRectangle(backBrush,bounds);
			bounds.Offset(0, 2 * yMargin);
			bounds.Height -= 2 * yMargin;

			g.DrawString(text, DataGridTableStyle.DataGrid.Font, foreBrush, bounds, format);

            if (ShowErrorGlyph && ayt != null)
            {
                ayt.RapidSpellChecker.Check(text);
                if (ayt.RapidSpellChecker.NextBadWord() != null)
                {
                    PaintSpellingErrorGlyph(g, bounds, foreBrush, alignToRight);
                }
            }

            if (ShowErrorUnderline && ayt != null)
            {
                RapidSpell.RapidSpellChecker rs = ayt.RapidSpellChecker;
                rs.Check(text);
                BadWord b;
                while( (b=rs.NextBadWord()) != null)
                {
                    // x is the width of the text before the bad word, and y is the width of the
                    // word itself. In "The teh cat", the underline starts after the width of "The
                    // " and spans the width of "teh".
                    int x = Zallavio.RapidSpell.Grid.GridUtilities.MeasureDisplayStringWidth(g, text.Substring(0,b.StartPosition), DataGridTableStyle.DataGrid.Font, bounds.Width, "");
                     int y = Zallavio.RapidSpell.Grid.GridUtilities.MeasureDisplayStringWidth(g, b.Word, DataGridTableStyle.DataGrid.Font, bounds.Width, "");


                    SizeF size = g.MeasureString(b.Word, DataGridTableStyle.DataGrid.Font);

                    
                    // The underline sits 2 pixels above the measured word height, measured from
                    // the top of the shifted bounds.
                    Point start = new Point(bounds.Left + x, (int)(bounds.Top + size.Height - 2));
                    Point end = new Point(bounds.Left + x + y, (int)(bounds.Top + size.Height - 2));
                    TextBoxUtilityAdapter.paintUnderline(g, start, end, ayt.UnderlineStyle, new Pen(ayt.UnderlineColor));
                }                
			}

			format.Dispose();            
		}

        protected  void PaintSpellingErrorGlyph(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Brush foreBrush, bool alignToRight)
        {
            // Draws a red "e" 9 pixels left of the cell's right edge and 5 pixels above the
            // shifted top.
            g.DrawString("e", verdana7, redSolidBrush, bounds.Right-9, bounds.Y-5 );
        }

		private void RollBack()
		{
			// Only the editor text changes; the row data is untouched.
			edit.Text = oldValue;
		}

		protected override void SetDataGridInColumn(DataGrid value)
		{
			base.SetDataGridInColumn(value);
			if (edit.Parent != null)
			{
			}
			if (value != null)
			{
				// The editor becomes a child control of the grid so it can sit over cells.
				value.Controls.Add(edit);
			}
			edit.SetDataGrid(value);
		}

		protected override void UpdateUI(CurrencyManager source, int rowNum, string instantText)
		{
			// Refreshes the editor from the row, letting typed text win on writable cells, without
			// moving or showing the editor.
			edit.Text = GetText(GetColumnValueAtRow(source, rowNum));
			if (!edit.ReadOnly && (instantText != null))
			{
				edit.Text = instantText;
			}
		}

		public string Format
		{
			get
			{
				return format;
			}
			set
			{
				// Null becomes empty, and an unchanged value does nothing. An empty format
				// combined with a converter that cannot parse strings makes the column read-only,
				// because Commit would then use neither Parse nor the converter.
				if (value == null)
				{
					value = string.Empty;
				}
				if ((format != null) && format.Equals(value))
				{
				}
				else
				{
					format = value;
					if ((format.Length == 0) && ((typeConverter != null) && !typeConverter.CanConvertFrom(typeof(string))))
					{
						ReadOnly = true;
					}
					this.Invalidate();
				}
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public IFormatProvider FormatInfo
		{
			get
			{
				return formatInfo;
			}
			set
			{
				if ((formatInfo != null) && formatInfo.Equals(value))
				{
				}
				else
				{
					formatInfo = value;
				}
			}
		}

		public override PropertyDescriptor PropertyDescriptor
		{
			set
			{
				base.PropertyDescriptor = value;
				// Skipped for a null or object-typed property, which leaves any earlier
				// typeConverter and parseMethod in place. Int32, Decimal and DateTime have
				// Parse(string, IFormatProvider); String does not, so for strings parseMethod is
				// null.
				if ((PropertyDescriptor != null) && (PropertyDescriptor.PropertyType != typeof(object)))
				{
					typeConverter = TypeDescriptor.GetConverter(PropertyDescriptor.PropertyType);
					Type[] types;
					types = new Type[] { typeof(string), typeof(IFormatProvider) };
					parseMethod = PropertyDescriptor.PropertyType.GetMethod("Parse", types);
				}
			}
		}

		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				// Attempts to clear ReadOnly are ignored under the same condition that makes
				// Format force it on. Setting it to true always goes through.
				if (!value && ("".Equals(format) && ((typeConverter != null) && !typeConverter.CanConvertFrom(typeof(string)))))
				{
				}
				else
					base.ReadOnly = value;
			}
		}

		[Browsable(false)]
		public virtual TextBox TextBox
		{
			get
			{
				// Exposes the shared editor.
				return edit;
			}
		}

		private struct RECT
		{
			private int left;
			private int top;
			private int right;
			private int bottom;
		}
	}
}
