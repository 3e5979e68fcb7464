using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.DialogViews;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.Options;

namespace Zallavio.RapidSpell.Tests
{
    public class DialogTests : FormTests
    {
        [Fact]
        public void DialogChangesIgnoresAddsAndUndoesOverTwoTextBoxes()
        {
            string dictionary = TempFile(".txt");
            {
                TextBox first = new TextBox();
                TextBox second = new TextBox();
                first.Text = "Thiss is sume tset and sume more.";
                second.Text = "Zorbly dogz and dogz again.";
                second.Top = 40;
                form.Controls.Add(first);
                form.Controls.Add(second);
                DialogDriver d = new DialogDriver(TempFile(".xml"));
                d.dialog.UserDictionaryFile = dictionary;
                d.dialog.TextBoxBasesToCheck = new TextBoxBase[] { first, second };
                bool finished = false;
                d.dialog.SpellCheckFinished += delegate { finished = true; };
                d.dialog.Check();

                d.Answer("Thiss", "This", "changeButton");
                d.Answer("sume", null, "ignoreButton");
                Assert.True(Pump(() => d.query == "tset"));
                Assert.True(d.Find<Button>("undoButton").Enabled);
                d.Find<Button>("undoButton").PerformClick();
                d.Answer("sume", "some", "changeAllButton");
                d.Answer("tset", null, "ignoreAllButton");
                d.Answer("Zorbly", null, "addButton");
                d.Answer("dogz", "dogs", "changeAllButton");

                Assert.True(Pump(() => finished));
                Assert.Equal("This is some tset and some more.", first.Text);
                Assert.Equal("Zorbly dogs and dogs again.", second.Text);
                Assert.Contains("Zorbly", File.ReadAllLines(dictionary));
            }
        }

        [Fact]
        public void OptionChangedInTheDialogIsSavedAndTakesEffectOnTheNextCheck()
        {
            string settings = TempFile(".xml");
            {
                TextBox box = new TextBox();
                box.Text = "See A10 and dogz here.";
                form.Controls.Add(box);
                DialogDriver d = new DialogDriver(settings);
                d.dialog.TextBoxBaseToCheck = box;
                d.dialog.CreateDialogViewOptions += delegate(object s, CreateDialogViewOptionsEventArgs e)
                {
                    WindowsFormsOptions view = new WindowsFormsOptions();
                    e.NewView = view;
                    OnShown(view, delegate
                    {
                        ((CheckBox)view.Controls.Find("ignoreWordsWithNumbersCB", true)[0]).Checked = false;
                        Click(view, "okBT");
                    });
                };
                d.dialog.Check();
                Assert.True(Pump(() => d.query == "dogz"));
                d.query = null;
                Click(d.View, "optionsButton");

                Assert.True(Pump(() => d.query == "A10"), "query " + d.query);
                UserOptions saved = new UserOptions();
                saved.StorageLocation = UserOptions.StorageType.FileSystem;
                saved.UserOptionsFileName = settings;
                saved.Load();
                Assert.False(saved.IgnoreWordsWithDigits);
                d.dialog.Close();
            }
        }

        /// <summary>
        /// The options view, once shown, opens the user dictionary view and then closes with OK.
        /// </summary>
        static void OpenUserDictionaryFromOptions(OptionsPresenter presenter)
        {
            presenter.CreateDialogViewOptions += delegate(object s, CreateDialogViewOptionsEventArgs e)
            {
                WindowsFormsOptions view = new WindowsFormsOptions();
                e.NewView = view;
                OnShown(view, delegate
                {
                    Click(view, "userDictionaryBT");
                    Click(view, "okBT");
                });
            };
        }

        [Fact]
        public void AfterAWordIsAddedThroughOptionsTheDialogGoesOnToTheNextBoxes()
        {
            TextBox[] boxes = new TextBox[3];
            string[] words = { "Zorbly", "dogz", "qwzx" };
            for (int i = 0; i < 3; i++)
            {
                boxes[i] = new TextBox();
                boxes[i].Text = "One " + words[i] + " here.";
                boxes[i].Top = 30 * i;
                form.Controls.Add(boxes[i]);
            }
            DialogDriver d = new DialogDriver(TempFile(".xml"));
            d.dialog.UserDictionaryFile = TempFile(".txt");
            d.dialog.TextBoxBasesToCheck = boxes;
            bool finished = false;
            d.dialog.SpellCheckFinished += delegate { finished = true; };
            OpenUserDictionaryFromOptions(d.dialog.OptionsPresenter);
            d.dialog.OptionsPresenter.CreateDialogViewUserDictionaryEdit += delegate(object s, CreateDialogViewUserDictionaryEditEventArgs e)
            {
                WindowsFormsUserDictionaryEdit view = new WindowsFormsUserDictionaryEdit();
                e.NewView = view;
                OnShown(view, delegate
                {
                    view.Controls.Find("wordTB", true)[0].Text = "Zorbly";
                    Click(view, "addBT");
                    Click(view, "okBT");
                });
            };
            d.dialog.Check();
            Assert.True(Pump(() => d.query == "Zorbly"));
            d.query = null;
            Click(d.View, "optionsButton");

            d.Answer("dogz", null, "ignoreButton");
            d.Answer("qwzx", null, "ignoreButton");
            Assert.True(Pump(() => finished));
        }

        [Fact]
        public void UserDictionaryEditedThroughItsView()
        {
            string file = TempFile(".txt");
            {
                File.WriteAllText(file, "Zorbly\nQuxx\n");
                UserOptions options = new UserOptions();
                options.StorageLocation = UserOptions.StorageType.FileSystem;
                options.UserOptionsFileName = TempFile(".xml");
                options.UserDictionary = new UserDictionary(file);
                OptionsPresenter presenter = new OptionsPresenter();
                OpenUserDictionaryFromOptions(presenter);
                presenter.CreateDialogViewUserDictionaryEdit += delegate(object s, CreateDialogViewUserDictionaryEditEventArgs e)
                {
                    WindowsFormsUserDictionaryEdit view = new WindowsFormsUserDictionaryEdit();
                    e.NewView = view;
                    OnShown(view, delegate
                    {
                        view.Controls.Find("wordTB", true)[0].Text = "dogz";
                        Click(view, "addBT");
                        ((ListBox)view.Controls.Find("wordsLB", true)[0]).SelectedItem = "Quxx";
                        Click(view, "deleteBT");
                        Click(view, "okBT");
                    });
                };
                Assert.True(presenter.Show(form, options));
                Assert.Equal(new string[] { "dogz", "Zorbly" }, File.ReadAllLines(file));
            }
        }

        /// <summary>
        /// The select view with the file dialog answered by the test.
        /// </summary>
        class SelectView : WindowsFormsUserDictionarySelect
        {
            internal string chosen;

            protected override string ChooseFile(bool newFile)
            {
                return chosen;
            }
        }

        [Fact]
        public void SeveralUserDictionariesChosenThroughTheSelectView()
        {
            string first = TempFile(".txt");
            string second = TempFile(".txt");
            {
                File.WriteAllText(second, "Zorbly\n");
                MultiFileUserDictionary dictionaries = new MultiFileUserDictionary(new List<UserDictionary>(new UserDictionary[] { new UserDictionary(first) }));
                RapidSpellAsYouType ayt = NewAsYouType();
                RapidSpellChecker checker = ayt.RapidSpellChecker;
                checker.SetUserDictionary(dictionaries);
                UserOptions options = ayt.Options;
                options.Load();
                options.UserDictionary = dictionaries;
                OptionsPresenter presenter = ayt.OptionsPresenter;
                OpenUserDictionaryFromOptions(presenter);
                presenter.CreateDialogViewUserDictionarySelect += delegate(object s, CreateDialogViewUserDictionarySelectEventArgs e)
                {
                    SelectView view = new SelectView();
                    view.chosen = second;
                    e.NewView = view;
                    OnShown(view, delegate
                    {
                        Click(view, "addBT");
                        ((ListBox)view.Controls.Find("filesLB", true)[0]).SelectedIndex = 1;
                        Click(view, "changeDefaultBT");
                        Click(view, "okBT");
                    });
                };
                Assert.True(presenter.Show(form, options));

                Assert.Equal(new string[] { first, second }, dictionaries.GetFileNames().ToArray());
                checker.Check("Zorbly was here");
                Assert.Null(checker.NextBadWord());

                // Saved, and read back on the next start with its default.
                options.Save();
                UserOptions next = new UserOptions();
                next.StorageLocation = UserOptions.StorageType.FileSystem;
                next.UserOptionsFileName = ayt.OptionsFileName;
                next.UserDictionary = new MultiFileUserDictionary(new List<UserDictionary>(new UserDictionary[] { new UserDictionary(first) }));
                next.Load();
                Assert.Equal(new string[] { first, second }, ((MultiFileUserDictionary)next.UserDictionary).GetFileNames().ToArray());
                Assert.True(next.UserDictionary.AddWord("Quxx"));
                Assert.Contains("Quxx", File.ReadAllLines(second));
            }
        }

        [Fact]
        public void WordIgnoredInTheDialogLosesItsUnderlineThroughTheCoupler()
        {
            TextBox box = new TextBox();
            box.Width = 400;
            form.Controls.Add(box);
            RapidSpellAsYouType ayt = NewAsYouType();
            ayt.TextBoxBase = box;
            box.Focus();
            Type(box, "Zorbly and qwzx went ");
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors(box) == 2));
            DialogDriver d = new DialogDriver(TempFile(".xml"));
            d.dialog.TextBoxBaseToCheck = box;
            RapidSpellAYTDialogCoupler coupler = new RapidSpellAYTDialogCoupler();
            coupler.RapidSpellDialog = d.dialog;
            coupler.RapidSpellAsYouType = ayt;
            box.Select(0, 0);
            d.dialog.Check();
            d.Answer("Zorbly", null, "ignoreAllButton");
            d.Answer("qwzx", null, "ignoreButton");
            Pump(() => ayt.GetNumberOfCurrentSpellingErrors(box) == 0);
            Assert.Equal(0, ayt.GetNumberOfCurrentSpellingErrors(box));
        }

        [Fact]
        public void EnglishParserKeepsAContractionWholeWhenTheCheckStartsInsideIt()
        {
            TextBox box = new TextBox();
            box.Text = "It isn't dogz.";
            form.Controls.Add(box);
            DialogDriver d = new DialogDriver(TempFile(".xml"));
            d.dialog.LanguageParser = LanguageType.ENGLISH;
            d.dialog.TextBoxBaseToCheck = box;
            bool finished = false;
            d.dialog.SpellCheckFinished += delegate { finished = true; };
            box.Select(box.Text.IndexOf("'t") + 1, 0);
            d.dialog.Check();
            d.Answer("dogz", null, "ignoreButton");
            Assert.True(Pump(() => finished || d.query != null));
            Assert.Null(d.query);
        }

        [Fact]
        public void FrenchGuiLanguageGivesFrenchDialogAndMenuTexts()
        {
            TextBox box = new TextBox();
            box.Text = "Zorbly";
            form.Controls.Add(box);
            DialogDriver d = new DialogDriver(TempFile(".xml"));
            d.dialog.GUILanguage = LanguageType.FRENCH;
            d.dialog.TextBoxBaseToCheck = box;
            d.dialog.Check();
            Assert.True(Pump(() => d.query == "Zorbly"));
            Assert.Equal("&Ignorer", d.Find<Button>("ignoreButton").Text);
            Assert.Equal("&Modifier", d.Find<Button>("changeButton").Text);
            Assert.Equal("Orthographe", d.View.Text);
            d.dialog.Close();

            TextBox typed = new TextBox();
            form.Controls.Add(typed);
            RapidSpellAsYouType ayt = NewAsYouType();
            ayt.GUILanguage = LanguageType.FRENCH;
            ayt.UserDictionaryFile = TempFile(".txt");
            ayt.TextBoxBase = typed;
            typed.Focus();
            Type(typed, "Zorbly ");
            Assert.True(Pump(() => ayt.GetNumberOfCurrentSpellingErrors(typed) == 1));
            MenuAt(ayt, typed, 2);
            ArrayList texts = new ArrayList();
            foreach (ToolStripItem item in ayt.GetSuggestionsToolStripItems())
                texts.Add(item.Text);
            Assert.Contains("Ignorer", texts.ToArray());
            Assert.Contains("&Ignorer tout", texts.ToArray());
            Assert.Contains("&Ajouter", texts.ToArray());
        }

        [Fact]
        public void EachCheckedBoxGetsItsHideSelectionBack()
        {
            TextBox first = new TextBox();
            TextBox second = new TextBox();
            first.Text = "One dogz here.";
            second.Text = "Two qwzx here.";
            second.Top = 40;
            form.Controls.Add(first);
            form.Controls.Add(second);
            DialogDriver d = new DialogDriver(TempFile(".xml"));
            d.dialog.TextBoxBasesToCheck = new TextBoxBase[] { first, second };
            bool finished = false;
            d.dialog.SpellCheckFinished += delegate { finished = true; };
            d.dialog.Check();

            Assert.True(Pump(() => d.query == "dogz"));
            Assert.False(first.HideSelection);
            d.Answer("dogz", null, "ignoreButton");
            d.Answer("qwzx", null, "ignoreButton");
            Assert.True(Pump(() => finished));
            Assert.True(first.HideSelection);
            Assert.True(second.HideSelection);
        }

        [Fact]
        public void ListEndingInANullBoxStillFinishes()
        {
            TextBox box = new TextBox();
            box.Text = "One dogz here.";
            form.Controls.Add(box);
            DialogDriver d = new DialogDriver(TempFile(".xml"));
            d.dialog.TextBoxBasesToCheck = new TextBoxBase[] { box, null };
            bool finished = false;
            d.dialog.SpellCheckFinished += delegate { finished = true; };
            d.dialog.Check();

            d.Answer("dogz", null, "ignoreButton");
            Assert.True(Pump(() => finished));
        }

        [Fact]
        public void OptionsSavedBeforeAnyLoadAreReadBack()
        {
            string settings = TempFile(".xml");
            UserOptions options = new UserOptions();
            options.StorageLocation = UserOptions.StorageType.FileSystem;
            options.UserOptionsFileName = settings;
            options.SetUserOptions(false, false, true, false, false, false, false, false, false);
            options.Save();

            UserOptions saved = new UserOptions();
            saved.StorageLocation = UserOptions.StorageType.FileSystem;
            saved.UserOptionsFileName = settings;
            saved.Load();
            Assert.True(saved.IgnoreWordsWithDigits);
        }
    }
}
