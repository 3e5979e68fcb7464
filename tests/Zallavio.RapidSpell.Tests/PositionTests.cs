using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Grid;

namespace Zallavio.RapidSpell.Tests
{
    /// <summary>
    /// Where the underline lies and which word a right-click picks, for the three text boxes that
    /// ask Win32 for positions.
    /// </summary>
    public class PositionTests : FormTests
    {
        const string Text = "Thiss is sume text";

        /// <summary>
        /// Reads the private agents list and returns the adapter of the last agent; each test here
        /// registers a single box.
        /// </summary>
        static object Utility(RapidSpellAsYouType ayt)
        {
            object utility = null;
            foreach (object agent in (IEnumerable)typeof(RapidSpellAsYouType).GetField("agents", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ayt))
                utility = agent.GetType().GetField("currentTbUtilityAdapter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(agent);
            return utility;
        }

        /// <summary>
        /// Whether the underline layer has a pixel of the underline colour in columns from..to.
        /// </summary>
        static bool Underlined(object utility, int from, int to)
        {
            Type type = utility.GetType();
            // prePaint redraws the layer from the current errors before it is read; any pixel that
            // is not fully transparent counts.
            type.GetMethod("prePaint", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(utility, null);
            Bitmap layer = (Bitmap)type.GetField("bmp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(utility);
            // from is clamped at 0 and to at the layer's width.
            for (int x = Math.Max(0, from); x <= to && x < layer.Width; x++)
                for (int y = 0; y < layer.Height; y++)
                    if (layer.GetPixel(x, y).A > 0)
                        return true;
            return false;
        }

        void Check(RapidSpellAsYouType ayt, TextBoxBase box)
        {
            // Two errors: "Thiss" and "sume".
            Assert.True(Pump(() => (box is IAYTTextBox ? ayt.GetNumberOfCurrentSpellingErrors((IAYTTextBox)box) : ayt.GetNumberOfCurrentSpellingErrors(box)) == 2));
            object utility = Utility(ayt);
            int sumeStart = box.GetPositionFromCharIndex(Text.IndexOf("sume")).X;
            int sumeEnd = box.GetPositionFromCharIndex(Text.IndexOf("sume") + 4).X;
            int isStart = box.GetPositionFromCharIndex(Text.IndexOf(" is") + 1).X;
            // Guards against positions that all come back as 0, which would make the range checks
            // prove nothing.
            Assert.True(sumeStart > 20);
            // Narrowed by a pixel or two so edges of neighbouring glyphs do not count; the span of
            // "is " must stay clear.
            Assert.True(Underlined(utility, sumeStart + 1, sumeEnd - 2), box.GetType().Name + ": no underline under sume");
            Assert.False(Underlined(utility, isStart + 1, sumeStart - 3), box.GetType().Name + ": underline under is");

            // The third letter of "sume", offset a little into the glyph.
            Point sume = box.GetPositionFromCharIndex(Text.IndexOf("sume") + 2);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box,
                new object[] { new MouseEventArgs(MouseButtons.Right, 1, sume.X + 1, sume.Y + 3, 0) });
            Assert.Equal("sume", ayt.GetSuggestionContextMenuInformation().BadWord.Word);
        }

        [Fact]
        public void UnderlineAndRightClickOnTextBoxAndAYTTextBox()
        {
            foreach (TextBoxBase box in new TextBoxBase[] { new TextBox(), new AYTTextBox() })
            {
                box.Width = 300;
                form.Controls.Add(box);
                RapidSpellAsYouType ayt = NewAsYouType();
                if (box is AYTTextBox)
                    ayt.TextComponent = (AYTTextBox)box;
                else
                    ayt.TextBoxBase = box;
                box.Focus();
                Type(box, Text);
                Check(ayt, box);
            }
        }

        [Fact]
        public void UnderlineAndRightClickOnTheGridTextBox()
        {
            DataTable table = new DataTable();
            table.Columns.Add("text");
            table.Rows.Add(Text);
            DataGrid grid = new DataGrid();
            grid.SetBounds(0, 0, 400, 200);
            DataGridTableStyle style = new DataGridTableStyle();
            style.MappingName = table.TableName;
            DataGridAYTTextBoxColumn column = new DataGridAYTTextBoxColumn();
            column.MappingName = "text";
            column.Width = 300;
            RapidSpellAsYouType ayt = NewAsYouType();
            column.RapidSpellAsYouType = ayt;
            style.GridColumnStyles.Add(column);
            grid.TableStyles.Add(style);
            grid.DataSource = table;
            form.Controls.Add(grid);
            grid.CurrentCell = new DataGridCell(0, 0);
            Application.DoEvents();
            // The column's editor becomes the component's text component once its cell is current.
            Assert.Same(column.TextBox, ayt.TextComponent);
            Check(ayt, (DataGridAYTTextBox)ayt.TextComponent);
        }

        [Fact]
        public void PaintNotificationsGoOnAfterTheTextBoxRecreatesItsHandle()
        {
            TextBox box = new TextBox();
            box.Width = 300;
            form.Controls.Add(box);
            RapidSpellAsYouType ayt = NewAsYouType();
            IAYTTextBox adapter = TextBoxBaseIAYTAdapter.Create(box, false);
            ayt.TextComponent = adapter;
            int paints = 0;
            adapter.ControlPaint += delegate { paints++; };
            // As a property change that needs a new window does.
            typeof(Control).GetMethod("RecreateHandle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, null);
            Application.DoEvents();
            // Reset so only paints after the new handle count.
            paints = 0;
            box.Invalidate();
            box.Update();
            Assert.True(Pump(() => paints > 0, 3000), "no paint notification after the handle was recreated");
        }
    }
}
