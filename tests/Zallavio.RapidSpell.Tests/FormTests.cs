using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Options;

namespace Zallavio.RapidSpell.Tests
{
    /// <summary>
    /// For WinForms jobs under xvfb: one form per test, the message loop pumped until a
    /// condition holds.
    /// </summary>
    public abstract class FormTests : IDisposable
    {
        protected Form form = new Form();
        private ArrayList tempFiles = new ArrayList();

        /// <summary>
        /// A path in the temp folder, deleted after the test.
        /// </summary>
        protected string TempFile(string extension)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            tempFiles.Add(file);
            return file;
        }

        /// <summary>
        /// An as-you-type component keeping its settings in a temp file.
        /// </summary>
        protected RapidSpellAsYouType NewAsYouType()
        {
            RapidSpellAsYouType ayt = new RapidSpellAsYouType();
            ayt.OptionsStorageLocation = UserOptions.StorageType.FileSystem;
            ayt.OptionsFileName = TempFile(".xml");
            return ayt;
        }

        public FormTests()
        {
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            foreach (string file in tempFiles)
                File.Delete(file);
        }

        protected static bool Pump(Func<bool> done, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Application.DoEvents();
            return done();
        }

        /// <summary>
        /// Types text as the keyboard would: a KeyPress event, then the character.
        /// </summary>
        protected static void Type(TextBoxBase tb, string text)
        {
            MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (char c in text)
            {
                onKeyPress.Invoke(tb, new object[] { new KeyPressEventArgs(c) });
                tb.SelectedText = c.ToString();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Puts the caret at position and asks for the context menu from the keyboard (Apps key),
        /// then builds the menu as its popup does.
        /// </summary>
        protected static ContextMenuInformation MenuAt(RapidSpellAsYouType ayt, TextBoxBase tb, int position)
        {
            tb.Select(position, 0);
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tb, new object[] { new KeyEventArgs(Keys.Apps) });
            Application.DoEvents();
            return ayt.GetSuggestionContextMenuInformation();
        }

        /// <summary>
        /// Right-clicks the character at position through the box's own mouse messages, and
        /// returns the box's strip once it shows.
        /// </summary>
        protected static ContextMenuStrip RightClick(TextBoxBase tb, int position)
        {
            // Mono's built-in menu, while it stands, would open (and wait) in place of the strip.
            FieldInfo monoMenu = typeof(Control).GetField("context_menu", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True(monoMenu == null || monoMenu.GetValue(tb) == null, "Mono's own menu stands ahead of the strip");
            System.Drawing.Point p = tb.GetPositionFromCharIndex(position);
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (int msg in new int[] { 0x204, 0x205 }) // WM_RBUTTONDOWN, WM_RBUTTONUP
                wndProc.Invoke(tb, new object[] { Message.Create(tb.Handle, msg, (IntPtr)(msg == 0x204 ? 2 : 0), (IntPtr)(((p.Y + 4) << 16) | (p.X + 2))) });
            Assert.True(Pump(() => tb.ContextMenuStrip != null && tb.ContextMenuStrip.Visible), "the strip did not open");
            return tb.ContextMenuStrip;
        }

        /// <summary>
        /// Runs action once dialog is shown (for modal dialogs).
        /// </summary>
        protected static void OnShown(Form dialog, Action action)
        {
            dialog.Shown += delegate { dialog.BeginInvoke(action); };
        }

        protected static void Click(Control parent, string name)
        {
            ((Button)parent.Controls.Find(name, true)[0]).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// The spell check dialog as its Windows Forms view shows it, driven by its buttons.
        /// </summary>
        protected class DialogDriver
        {
            internal RapidSpellDialog dialog = new RapidSpellDialog();
            internal string query;

            internal DialogDriver(string settings)
            {
                dialog.OptionsStorageLocation = UserOptions.StorageType.FileSystem;
                dialog.OptionsFileName = settings;
                dialog.Modal = false;
                dialog.ShowFinishedBoxAtEnd = false;
                dialog.UserQuery += delegate(object s, Zallavio.RapidSpell.Event.UserQueryEventArgs e) { query = e.BadWord.Word; };
            }

            internal Form View
            {
                get { return (Form)dialog.UserInterfaceFormPresenter.DialogView; }
            }

            internal T Find<T>(string name) where T : Control
            {
                return (T)View.Controls.Find(name, true)[0];
            }

            /// <summary>
            /// Waits for the query of word, then picks suggestion (if any) and clicks button.
            /// </summary>
            internal void Answer(string word, string suggestion, string button)
            {
                Assert.True(Pump(() => query == word), "query " + query + " instead of " + word);
                if (suggestion != null)
                {
                    ListBox list = Find<ListBox>("suggestionsList");
                    Assert.True(Pump(() => list.Items.Contains(suggestion)), "no suggestion " + suggestion);
                    list.SelectedItem = suggestion;
                }
                query = null;
                Find<Button>(button).PerformClick();
                Application.DoEvents();
            }
        }
    }

    public class AsYouTypeTests : FormTests
    {
        [Fact]
        public void AsYouTypeCountsErrorsAndAutoCorrectsOnEachKindOfTextBox()
        {
            TextBox textBox = new TextBox();
            RichTextBox richTextBox = new RichTextBox();
            AYTTextBox aytTextBox = new AYTTextBox();
            AYTRichTextBox aytRichTextBox = new AYTRichTextBox();
            Control[] boxes = new Control[] { textBox, richTextBox, aytTextBox, aytRichTextBox };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].SetBounds(10, 10 + 40 * i, 300, 30);
                form.Controls.Add(boxes[i]);
            }
            RapidSpellAsYouType ayt = NewAsYouType();
            ayt.TextBoxBase = textBox;
            ayt.AddTextBoxBase(richTextBox);
            ayt.AddTextComponent(aytTextBox);
            ayt.AddTextComponent(aytRichTextBox);
            foreach (TextBoxBase tb in boxes)
            {
                tb.Focus();
                Type(tb, "This is a nesessary tset of teh ");
                Assert.True(Pump(() => tb.Text == "This is a nesessary tset of the "), tb.GetType().Name + ": " + tb.Text);
                Assert.True(Pump(() => (tb is IAYTTextBox ? ayt.GetNumberOfCurrentSpellingErrors((IAYTTextBox)tb) : ayt.GetNumberOfCurrentSpellingErrors(tb)) == 2), tb.GetType().Name);
            }
        }

        [Fact]
        public void SuggestionMenuChangesIgnoresAndAddsAndCutCopyPasteMenuWorks()
        {
            string dictionary = TempFile(".txt");
            {
                TextBox tb = new TextBox();
                tb.Width = 400;
                form.Controls.Add(tb);
                RapidSpellAsYouType ayt = NewAsYouType();
                ayt.UserDictionaryFile = dictionary;
                ayt.TextBoxBase = tb;
                tb.Focus();
                Type(tb, "I saw sume dogz and sume catz and catz ");
                Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 5);
                Assert.Equal(5, ayt.GetNumberOfCurrentSpellingErrors(tb));

                foreach (ToolStripItem item in RightClick(tb, tb.Text.IndexOf("dogz") + 1).Items)
                    if (item.Text == "dogs")
                        item.PerformClick();
                Assert.StartsWith("I saw sume dogs and", tb.Text);
                Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 4);
                Assert.Equal(4, ayt.GetNumberOfCurrentSpellingErrors(tb));

                MenuAt(ayt, tb, tb.Text.IndexOf("sume") + 1);
                ayt.IgnoreOnceMenuItem_Click();
                Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 3);
                Assert.Equal(3, ayt.GetNumberOfCurrentSpellingErrors(tb));

                MenuAt(ayt, tb, tb.Text.IndexOf("catz") + 1);
                ayt.IgnoreAllMenuItem_Click();
                Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 1);
                Assert.Equal(1, ayt.GetNumberOfCurrentSpellingErrors(tb));

                Assert.True(MenuAt(ayt, tb, tb.Text.LastIndexOf("sume") + 1).AddMenuValid);
                ayt.AddMenuItem_Click();
                Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 0);
                Assert.Equal(0, ayt.GetNumberOfCurrentSpellingErrors(tb));
                Assert.Contains("sume", File.ReadAllLines(dictionary));

                AYTTextBox box = new AYTTextBox();
                box.ShowCutCopyPasteContextMenuStrip = true;
                box.Text = "I saw";
                box.Select(0, 2);
                foreach (ToolStripItem item in box.ContextMenuStripDefault.Items)
                    if (item.Text == "Delete")
                        item.PerformClick();
                Assert.Equal("saw", box.Text);
            }
        }

        [Fact]
        public void AmericanParserKeepsAContractionWhole()
        {
            TextBox tb = new TextBox();
            tb.Width = 400;
            form.Controls.Add(tb);
            RapidSpellAsYouType ayt = NewAsYouType();
            ayt.LanguageParser = LanguageType.AMERICAN;
            ayt.TextBoxBase = tb;
            tb.Focus();
            Type(tb, "It wuldn't work ");
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 1), tb.Text);
            Assert.Equal("wuldn't", MenuAt(ayt, tb, tb.Text.IndexOf("wuldn") + 1).BadWord.Word);
        }

        [Fact]
        public void ClassicMenuSuggestionChangesTheWord()
        {
            TextBox tb = new TextBox();
            tb.Width = 400;
            form.Controls.Add(tb);
            RapidSpellAsYouType ayt = NewAsYouType();
            ayt.ContextMenuStripEnabled = false;
            ayt.TextBoxBase = tb;
            tb.Focus();
            Type(tb, "I saw dogz ");
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 1), tb.Text);
            foreach (MenuItem item in (MenuItem[])MenuAt(ayt, tb, tb.Text.IndexOf("dogz") + 1).MenuItems)
                if (item.Text == "dogs")
                    item.PerformClick();
            Assert.Equal("I saw dogs ", tb.Text);
        }

        [Fact]
        public void AutoCorrectFollowsOnlyATypedKey()
        {
            TextBox tb = new TextBox();
            tb.Width = 400;
            form.Controls.Add(tb);
            RapidSpellAsYouType ayt = NewAsYouType();
            ayt.TextBoxBase = tb;
            tb.Focus();
            Type(tb, "I saw dogz.");
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 1), tb.Text);
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tb, new object[] { new KeyEventArgs(Keys.Left) });
            tb.SelectedText = " I saw teh cat ";
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 2), tb.Text);
            Assert.Equal("I saw dogz. I saw teh cat ", tb.Text);
        }

        [Fact]
        public void OptionChangeAfterTheCurrentBoxIsClearedAndCheckingGoesOn()
        {
            TextBox tb = new TextBox();
            tb.Width = 400;
            form.Controls.Add(tb);
            RapidSpellAsYouType ayt = NewAsYouType();
            ayt.UpdateAllTextBoxes = false;
            ayt.TextBoxBase = tb;
            ayt.ClearTextComponents();
            ayt.AllowAnyCase = true;
            ayt.AddTextBoxBase(tb);
            tb.Focus();
            Type(tb, "I saw sume dogs ");
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors(tb) == 1), tb.Text);
        }
    }
}
