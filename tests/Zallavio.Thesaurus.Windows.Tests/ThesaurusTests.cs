using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zallavio.Thesaurus.Model;
using Zallavio.Thesaurus.Windows;

namespace Zallavio.Thesaurus.Windows.Tests
{
    public class ThesaurusTests
    {
        /// <summary>
        /// List items as strings, ready to compare.
        /// </summary>
        static string[] Texts(ListBox list) => list.Items.Cast<object>().Select(o => o.ToString()).ToArray();

        static IThesaurusControl ShowOn(TextBox box, out Thesaurus thesaurus)
        {
            thesaurus = Harness.NewThesaurus();
            thesaurus.TextBoxBase = box;
            thesaurus.Show();
            var control = thesaurus.ThesaurusControl;
            // The meanings list fills asynchronously, so this waits for the first entry.
            Harness.WaitFor(() => control.MeaningsListBox.Items.Count > 0);
            return control;
        }

        [Fact]
        public void WithoutLicenceTheNoLicenceFormShowsOnceAndTheKeylessEngineWorks()
        {
            Harness.ResetLicenceMessage();
            int before = Harness.LicenceMessages.Count;
            var first = Harness.NewThesaurus();
            Harness.NewThesaurus();
            // Two thesauruses produce one message, because the form shows only once until the flag
            // is reset.
            Assert.Equal(new[] { "You do not have a license to compile/run." }, Harness.LicenceMessages.Skip(before));
            Assert.IsType<ThesaurusEngine>(first.ThesaurusEngine);
            Assert.NotEmpty(first.ThesaurusEngine.GetMatchingTerms("house"));
        }

        [Fact]
        public void DialogLooksUpTheWordAtTheCaretThenAnotherWordAndGoesBack()
        {
            // Caret 5 lies inside "big" (characters 4 to 6), so "big" is looked up.
            var c = ShowOn(Harness.NewTextBox("The big house", 5), out var t);
            Assert.Equal("big", c.LookUpListComboBox.SelectedItem);
            Assert.Equal("large (adjective)", c.MeaningsListBox.Items[0].ToString());
            Assert.Equal("large", Texts(c.SynonymsListBox)[0]);
            Assert.Contains("ample", Texts(c.SynonymsListBox));
            Assert.Equal("large", c.ReplaceTextBox.Text);

            c.ReplaceTextBox.Text = "house";
            c.LookUpButton.PerformClick();
            Harness.WaitFor(() => c.MeaningsListBox.Items[0].ToString() == "dwelling (noun)");
            Assert.True(c.PreviousButton.Enabled);

            c.PreviousButton.PerformClick();
            Harness.WaitFor(() => c.MeaningsListBox.Items[0].ToString() == "large (adjective)");
            Assert.Equal("big", c.LookUpListComboBox.SelectedItem);
            t.DialogForm.Close();
        }

        [Fact]
        public void ReplacePutsTheChosenSynonymIntoTheTextInTheWordsCase()
        {
            var box = Harness.NewTextBox("Big houses", 1);
            var c = ShowOn(box, out _);
            c.SynonymsListBox.SelectedIndex = c.SynonymsListBox.Items.IndexOf("huge");
            Assert.Equal("huge", c.ReplaceTextBox.Text);
            c.ReplaceButton.PerformClick();
            // The synonym takes the replaced word's case ("Big" gives "Huge"), and replacing
            // disposes the dialog.
            Assert.Equal("Huge houses", box.Text);
            Assert.True(c.IsDisposed);
        }

        [Fact]
        public void ReplaceWordTakesAnAllUpperOrAllLowerCaseOverWhole()
        {
            var box = Harness.NewTextBox("BIG and big", 0);
            var t = Harness.NewThesaurus();
            t.TextBoxBase = box;
            // The word at 8 is replaced first, so offset 0 is not shifted. In the other order,
            // "large" would move "big" away from 8.
            t.ReplaceWord(8, "big", "Brobdingnagian");
            t.ReplaceWord(0, "BIG", "large");
            Assert.Equal("LARGE and brobdingnagian", box.Text);
        }

        [Fact]
        public void ContextMenuOffersSynonymsOfTheRightClickedWordAndAClickReplacesIt()
        {
            var box = Harness.NewTextBox("a happy day", 0);
            var t = Harness.NewThesaurus();
            t.TextBoxBase = box;
            Point p = box.GetPositionFromCharIndex(4);
            // OnMouseDown is protected, so it is invoked through reflection. It fakes a
            // right-click a little inside character 4 of "happy".
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Right, 1, p.X + 1, p.Y + 2, 0) });
            Assert.Equal(4, t.FocusCharacterPosition);

            var items = t.GetSuggestionToolStripItems();
            Assert.Equal(new[] { "felicitous", "glad", "well-chosen", "blessed", "blissful", "bright", "golden", "halcyon" },
                items.Select(i => i.Text));
            // items[1] is "glad".
            items[1].PerformClick();
            Assert.Equal("a glad day", box.Text);
        }

        [Fact]
        public void AWordWithNoEntryGivesAlphabeticalSuggestionsOrRelatedWords()
        {
            var c = ShowOn(Harness.NewTextBox("thesaurusx", 0), out var t);
            Assert.Equal(new[] { "Alphabetical list" }, Texts(c.MeaningsListBox));
            // The alphabetical fallback lists 20 nearby words.
            Assert.Equal(20, c.SynonymsListBox.Items.Count);
            Assert.Contains("thesaurus", Texts(c.SynonymsListBox));

            c.ReplaceTextBox.Text = "cats";
            c.LookUpButton.PerformClick();
            Harness.WaitFor(() => c.MeaningsListBox.Items[0].ToString() == "Related words");
            Assert.Contains("rain cats and dogs", Texts(c.SynonymsListBox));
            t.DialogForm.Close();
        }

        [Fact]
        public void EngineSplitsMeaningsMarksDescriptorsAndLeavesOutAntonyms()
        {
            var engine = new ThesaurusEngine();
            // The lookup ignores case.
            var first = (Term)engine.GetMatchingTerms("BIG")[0];
            Assert.Equal("large", first.Value);
            Assert.Equal("Adjective", first.WordType);
            Assert.Contains("ample [similar term]", first.Synonyms.Cast<string>());
            // Antonyms such as "small" and "little" are left out.
            Assert.DoesNotContain(first.Synonyms.Cast<string>(), s => s.StartsWith("small") || s.StartsWith("little"));

            var all = engine.GetAllSynonyms("big").Cast<string>().ToList();
            Assert.Equal("large", all[0]);
            Assert.Contains("ample", all);
            Assert.DoesNotContain("big", all);
            Assert.DoesNotContain("small", all);
            // No synonym appears twice.
            Assert.Equal(all.Count, all.Distinct().Count());
        }

        [Fact]
        public void ShowingTheOpenDialogAgainStillReplacesOnce()
        {
            var box = Harness.NewTextBox("Big houses", 1);
            var c = ShowOn(box, out var t);
            // Showing the already open dialog again must not replace the word twice.
            t.Show();
            c.SynonymsListBox.SelectedIndex = c.SynonymsListBox.Items.IndexOf("huge");
            c.ReplaceButton.PerformClick();
            Assert.Equal("Huge houses", box.Text);
        }

        [Fact]
        public void ReplaceAfterASymbolsOnlyWordPutsTheTypedWordInItsPlace()
        {
            var box = Harness.NewTextBox("Wait...", 5);
            var t = Harness.NewThesaurus();
            t.TextBoxBase = box;
            t.Show();
            var c = t.ThesaurusControl;
            Harness.WaitFor(() => t.DialogForm.Visible);
            // Caret 5 lies in "...". That symbols-only word is what gets replaced, giving "Wait!".
            c.ReplaceTextBox.Text = "!";
            c.ReplaceButton.PerformClick();
            Assert.Equal("Wait!", box.Text);
        }
    }
}
