using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Grid;

namespace Zallavio.RapidSpell.Tests
{
    public class GridTests : FormTests
    {
        [Fact]
        public void DataGridViewManagerFlagsTheCellWithAMisspelling()
        {
            DataGridView grid = new DataGridView();
            grid.SetBounds(0, 0, 400, 200);
            grid.Columns.Add(new AYTDataGridViewTextBoxColumn());
            grid.Columns[0].Width = 300;
            grid.Rows.Add("This is right");
            grid.Rows.Add("Thiss is rong");
            form.Controls.Add(grid);
            DataGridView_AYT_Manager manager = new DataGridView_AYT_Manager();
            manager.RapidSpellAsYouType = NewAsYouType();
            manager.DataGridView = grid;
            // Glyph only: a misspelt cell is painted by the manager, which shows here as Handled.
            manager.ShowErrorGlyph = true;
            manager.ShowErrorUnderline = false;
            Dictionary<int, bool> flagged = new Dictionary<int, bool>();
            // Attached after manager.DataGridView is set, so this handler runs after any the
            // manager attached and sees the Handled it left.
            grid.CellPainting += delegate(object s, DataGridViewCellPaintingEventArgs e)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex == 0)
                    flagged[e.RowIndex] = e.Handled;
            };
            grid.Refresh();
            // Each row must be painted at least once; row 1 holds the misspellings.
            Assert.True(Pump(() => flagged.Count >= 2));
            Assert.False(flagged[0]);
            Assert.True(flagged[1]);

            // A misspelling typed into a cell is checked while the cell is edited.
            grid.CurrentCell = grid[0, 0];
            // BeginEdit returns false when editing cannot start.
            Assert.True(grid.BeginEdit(false));
            AYTTextBox editor = Assert.IsAssignableFrom<AYTTextBox>(grid.EditingControl);
            Type(editor, " and wrng");
            Assert.True(Pump(() => manager.RapidSpellAsYouType.GetNumberOfCurrentSpellingErrors((IAYTTextBox)editor) == 1));
        }

        [Fact]
        public void SpellCheckableCellsAreCorrectedThroughTheDialog()
        {
            DataGridView grid = new DataGridView();
            grid.Columns.Add("text", "text");
            grid.Rows.Add("A tset");
            grid.Rows.Add("Anothr one");
            form.Controls.Add(grid);
            DialogDriver d = new DialogDriver(TempFile(".xml"));
            // Cells are checked in array order, so the queries come as "tset" then "Anothr".
            d.dialog.ThirdPartyTextComponentsToCheck = new ISpellCheckableTextComponent[] {
                new SpellCheckableDataGridViewCell(grid[0, 0]), new SpellCheckableDataGridViewCell(grid[0, 1]) };
            bool finished = false;
            d.dialog.SpellCheckFinished += delegate { finished = true; };
            d.dialog.Check();
            d.Answer("tset", "test", "changeButton");
            d.Answer("Anothr", "Another", "changeButton");
            Assert.True(Pump(() => finished));
            Assert.Equal("A test", grid[0, 0].Value);
            Assert.Equal("Another one", grid[0, 1].Value);
        }

        [Fact]
        public void EditingStartsBeforeACheckerIsSet()
        {
            DataGridView grid = new DataGridView();
            grid.Columns.Add(new AYTDataGridViewTextBoxColumn());
            grid.Rows.Add("Thiss is rong");
            form.Controls.Add(grid);
            DataGridView_AYT_Manager manager = new DataGridView_AYT_Manager();
            // No RapidSpellAsYouType is set, yet editing must still start with the AYT editor.
            manager.DataGridView = grid;
            grid.CurrentCell = grid[0, 0];
            Assert.True(grid.BeginEdit(false));
            Assert.IsAssignableFrom<AYTTextBox>(grid.EditingControl);
        }

        [Fact]
        public void OneLetterMisspellingIsUnderlinedInItsCell()
        {
            DataGridView grid = new DataGridView();
            grid.SetBounds(0, 0, 400, 200);
            grid.Columns.Add(new AYTDataGridViewTextBoxColumn());
            grid.Columns[0].Width = 300;
            grid.Rows.Add("Thiss is rong");
            // A cell of a single character, expected to be painted by the manager like the
            // misspelt row.
            grid.Rows.Add("\u00e0");
            form.Controls.Add(grid);
            DataGridView_AYT_Manager manager = new DataGridView_AYT_Manager();
            manager.RapidSpellAsYouType = NewAsYouType();
            manager.DataGridView = grid;
            Dictionary<int, bool> painted = new Dictionary<int, bool>();
            grid.CellPainting += delegate(object s, DataGridViewCellPaintingEventArgs e)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex == 0)
                    painted[e.RowIndex] = e.Handled;
            };
            grid.Refresh();
            Assert.True(Pump(() => painted.Count >= 2));
            Assert.True(painted[0]);
            Assert.True(painted[1], "the cell with one letter fell back to the grid's own painting");
        }

        [Fact]
        public void UnderlineLiesUnderTheTextOfAPaddedCell()
        {
            DataGridView grid = new DataGridView();
            grid.SetBounds(0, 0, 400, 200);
            grid.Columns.Add(new AYTDataGridViewTextBoxColumn());
            grid.Columns[0].Width = 300;
            // A 60 px left padding: the text must start past it and the underline must start with
            // the text.
            grid.Columns[0].DefaultCellStyle.Padding = new Padding(60, 0, 0, 0);
            grid.Rows.Add("Thiss is rong");
            form.Controls.Add(grid);
            DataGridView_AYT_Manager manager = new DataGridView_AYT_Manager();
            manager.RapidSpellAsYouType = NewAsYouType();
            manager.DataGridView = grid;
            Application.DoEvents();
            // With no selected cell the default colours hold, which the pixel thresholds below
            // rely on.
            grid.ClearSelection();
            Rectangle cell = grid.GetCellDisplayRectangle(0, 0, false);
            Bitmap bmp = new Bitmap(grid.Width, grid.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // Painting into a bitmap through OnPaint reads pixels without a screen capture.
                typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                    new object[] { new PaintEventArgs(g, new Rectangle(0, 0, grid.Width, grid.Height)) });
            }
            // The leftmost column of the cell with a dark (text) pixel, and with a red (underline) one.
            int text = -1, underline = -1;
            // Columns are scanned left to right, so the first hit of each kind is its leftmost
            // column.
            for (int x = cell.Left; x < cell.Right; x++)
                for (int y = cell.Top; y < cell.Bottom; y++)
                {
                    Color c = bmp.GetPixel(x, y);
                    if (text < 0 && c.R < 100 && c.G < 100 && c.B < 100)
                        text = x;
                    if (underline < 0 && c.R > 150 && c.G < 80 && c.B < 80)
                        underline = x;
                }
            Assert.True(text >= cell.Left + 60, "text drawn at " + text + ", inside the padding");
            // Text at 64 and underline at 62 give -2 and pass; more than 4 px apart fails.
            Assert.InRange(underline - text, -4, 4);
        }
    }
}
