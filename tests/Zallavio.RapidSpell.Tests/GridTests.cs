using System.Collections.Generic;
using System.Data;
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
            manager.ShowErrorGlyph = true;
            manager.ShowErrorUnderline = false;
            Dictionary<int, bool> flagged = new Dictionary<int, bool>();
            grid.CellPainting += delegate(object s, DataGridViewCellPaintingEventArgs e)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex == 0)
                    flagged[e.RowIndex] = e.Handled;
            };
            grid.Refresh();
            Assert.True(Pump(() => flagged.Count >= 2));
            Assert.False(flagged[0]);
            Assert.True(flagged[1]);
        }

        [Fact]
        public void SpellCheckableCellsAreCorrectedThroughTheDialog()
        {
            DataGridView grid = new DataGridView();
            grid.Columns.Add("text", "text");
            grid.Rows.Add("A tset");
            grid.Rows.Add("Anothr one");
            form.Controls.Add(grid);
            RapidSpellDialog dialog = new RapidSpellDialog();
            dialog.OptionsStorageLocation = Zallavio.RapidSpell.Options.UserOptions.StorageType.FileSystem;
            dialog.OptionsFileName = TempFile(".xml");
            dialog.Modal = false;
            dialog.ShowFinishedBoxAtEnd = false;
            dialog.ThirdPartyTextComponentsToCheck = new ISpellCheckableTextComponent[] {
                new SpellCheckableDataGridViewCell(grid[0, 0]), new SpellCheckableDataGridViewCell(grid[0, 1]) };
            string query = null;
            bool finished = false;
            dialog.UserQuery += delegate(object s, Zallavio.RapidSpell.Event.UserQueryEventArgs e) { query = e.BadWord.Word; };
            dialog.SpellCheckFinished += delegate { finished = true; };
            dialog.Check();
            foreach (string[] answer in new string[][] { new string[] { "tset", "test" }, new string[] { "Anothr", "Another" } })
            {
                Assert.True(Pump(() => query == answer[0]), "query " + query);
                Form view = (Form)dialog.UserInterfaceFormPresenter.DialogView;
                ListBox list = (ListBox)view.Controls.Find("suggestionsList", true)[0];
                Assert.True(Pump(() => list.Items.Contains(answer[1])));
                list.SelectedItem = answer[1];
                query = null;
                Click(view, "changeButton");
            }
            Assert.True(Pump(() => finished));
            Assert.Equal("A test", grid[0, 0].Value);
            Assert.Equal("Another one", grid[0, 1].Value);
        }

        [Fact]
        public void DataGridColumnStyleEditsWithAnAsYouTypeTextBox()
        {
            DataTable table = new DataTable();
            table.Columns.Add("text");
            table.Rows.Add("Some text");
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

            DataGridAYTTextBox editor = (DataGridAYTTextBox)ayt.TextComponent;
            Assert.Same(editor, column.TextBox);
            editor.Text = "Some txet and moar text";
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors((IAYTTextBox)editor) == 2), "errors " + ayt.GetNumberOfCurrentSpellingErrors((IAYTTextBox)editor));
        }
    }
}
