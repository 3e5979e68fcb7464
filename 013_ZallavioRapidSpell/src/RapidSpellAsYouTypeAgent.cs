/*
 * Spell-checks one text component as the user types. It hooks the component's focus, key, mouse,
 * text-change and context-menu events, and uses a diff against the last checked text to find the
 * changed span. It widens that span to whole surrounding words, runs the parent's checker on it,
 * and underlines errors through the component's utility adapter. It also builds a suggestions menu
 * for the word at the last right-click, and that menu's clicks replace, ignore or add the word.
 * State shared across calls: currentOldText drives the diff, checkFromPosition maps
 * checker-relative positions into the box, and contextMenuInformation must be built by
 * CreateMenuItems before OnPopUpClick reads it. The dictionary is loaded on a background worker
 * the first time a scan is requested, and that scan is replayed when loading ends.
 */
using System;

using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System.Collections;
using Zallavio.RapidSpell.Event;
using System.Text;
using System.ComponentModel;

namespace Zallavio.RapidSpell {
    /// <summary>
    /// Holds the state for one component at a time; the parent owns the checker, the text boundary
    /// and the settings this class reads on every scan.
    /// </summary>
    public class RapidSpellAsYouTypeAgent {

        /// <summary>
        /// Set only when initTextBoxesToCheck had to create a ContextMenuStrip because the
        /// component had none, so Dispose disposes only a strip this agent made.
        /// </summary>
        private bool contextMenuStripNeedsDispose;

        /// <summary>
        /// Its signature matches the two-argument scanChange overload.
        /// </summary>
        internal delegate void scanChangeDelegate(bool forceIncludeLastWord, TextChangeHint hint);

        private bool debugMessages;

        /// <summary>
        /// Built by CreateMenuItems for the word at the last right-click and read by every click
        /// handler; set to null when no word lies under that position, so click handlers assume a
        /// menu was built first.
        /// </summary>
        private ContextMenuInformation contextMenuInformation;
        /// <summary>
        /// Start index, in the box, of the span last given to the checker; checker word positions
        /// are relative to it. Example: a word the checker reports at 3..7 with this set to 20 is
        /// underlined at 23..27.
        /// </summary>
        protected int checkFromPosition;
        /// <summary>
        /// Exclusive end of that span; CheckNewText can push it further to reach an XML bracket.
        /// </summary>
        protected int checkToPosition;
        /// <summary>
        /// Comes from the component's GetTBU(); it draws and removes underlines, raises the key,
        /// mouse and text events hooked here, and records the last right-click character.
        /// </summary>
        internal TextBoxUtilityAdapter currentTbUtilityAdapter;
        /// <summary>
        /// Text as of the last check that actually ran; IdentifyChange diffs against it, and
        /// ForceCheckAll empties it so the whole text counts as new.
        /// </summary>
        private string currentOldText = "";
        protected internal IAYTTextBox theCurrentTextComponent;
        protected RapidSpellAsYouType parent;

        /// <summary>
        /// Set by OnKeyPress and cleared at the end of every scanChange, so together with
        /// lastKeyPress it describes only the key that led to the current scan.
        /// </summary>
        private bool lastKeyPressCausedChange;
        private char lastKeyPress;

        private IAYTContextMenuManager _aytCMM;
        /// <summary>
        /// Chosen lazily on first use from parent.ContextMenuStripEnabled at that moment; the
        /// cached manager is kept even if that setting changes later.
        /// </summary>
        private IAYTContextMenuManager AYTCMManager
        {
            get
            {
                if (_aytCMM == null)
                {
                    if(parent.ContextMenuStripEnabled)
                        _aytCMM = new AYTContextMenuStripManager();
                    else
                        _aytCMM = new AYTContextMenuManager();
                }
                return _aytCMM;
            }
        }

        /// <summary>
        /// Assigned only when the manager reports it creates ToolStripItems, and set to null when
        /// no word lies at the right-click position.
        /// </summary>
        private ToolStripItem[] toolStripMenuItems;

        /// <summary>
        /// Caret position captured by OnKeyDown before an editing key; OnTextChanged consumes it
        /// once and clears it.
        /// </summary>
        private TextChangeHint keyUpHint;

        /// <summary>
        /// Loads the dictionary off the UI thread the first time scanChange finds it not loaded.
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        public RapidSpellAsYouTypeAgent(RapidSpellAsYouType parent) {
            this.parent = parent;
        }

        /// <summary>
        /// Unwraps the adapter around a WinForms text box; returns null for any other IAYTTextBox
        /// implementation.
        /// </summary>
        public TextBoxBase TextBoxBase
        {
            get {
                if (theCurrentTextComponent is TextBoxBaseIAYTAdapter)
                    return (theCurrentTextComponent as TextBoxBaseIAYTAdapter).tbb;
                else if (theCurrentTextComponent is TextBoxBase)
                    return theCurrentTextComponent as TextBoxBase;

                return null;
            }
        }
        #region public methods:
        #region clearall/haveunderlines

        /// <summary>
        /// Needs currentTbUtilityAdapter, which exists only after TextComponent has been set to a
        /// component.
        /// </summary>
        public void ClearAllHighlights()
        {
            currentTbUtilityAdapter.RemoveAllUnderlines();
        }

        #endregion

        #region repaint
        public void RepaintUnderlines() {
            RepaintUnderlines(false);
        }

        /// <summary>
        /// The adapter repaint is skipped when no component is attached, but TXPaint is still
        /// called.
        /// </summary>
        private void RepaintUnderlines(bool txRefresh) {
            if (currentTbUtilityAdapter != null) {
                currentTbUtilityAdapter.FullPaint(true);
            }
            TXPaint(txRefresh);
        }

        #endregion

        #region txcode

        internal void TXPaint(bool refresh)
        {
        }

        internal void TXPainterUpdate()
        {
         }
        #endregion //txcode

        /// <summary>
        /// True only when the parent enables checking, the box is writable or read-only boxes are
        /// checked, and the box is enabled or disabled boxes are checked. Example: an enabled
        /// read-only box with CheckReadOnlyTextBoxes off gives false.
        /// </summary>
        public bool CheckAsYouType {
            get {
                if (parent.CheckAsYouType) {
                    if(!theCurrentTextComponent.ReadOnly || parent.CheckReadOnlyTextBoxes)
                        return theCurrentTextComponent.Enabled || parent.CheckDisabledTextBoxes;
                }
                return false;
            }
        }

        [Category("Behavior")]
        [Description("The IAYTTextBox text box to check as the user types/modifies text.")]
        public IAYTTextBox TextComponent {
            // Setting a new component first unhooks the old one; setting null only unhooks and
            // leaves the adapter field as it was.
            get {
                return this.theCurrentTextComponent;
            }
            set {
                if (this.theCurrentTextComponent != null) {
                    this.RemoveHandlers();
                }
                this.theCurrentTextComponent = value;

                if (value != null)
                {
                    // check() then subscribes to the new component's events and runs a full check
                    // if checking applies.
                    this.currentTbUtilityAdapter = theCurrentTextComponent.GetTBU();
                    check();
                }
            }
        }
        /// <summary>
        /// Mirror of initTextBoxesToCheck and needs currentTbUtilityAdapter to be non-null; the
        /// wrapper adapter is disposed first, then the adapter's events are removed before Finish
        /// is called on it.
        /// </summary>
        private void RemoveHandlers() {
            if (theCurrentTextComponent is TextBoxBaseIAYTAdapter)
                ((TextBoxBaseIAYTAdapter)theCurrentTextComponent).Dispose();

            theCurrentTextComponent.Enter -= new EventHandler(this.OnFocus);
            theCurrentTextComponent.Disposed -= new EventHandler(this.OnTBDisposed);

            currentTbUtilityAdapter.TextChanged -= new EventHandler(this.OnTextChanged);

            currentTbUtilityAdapter.KeyUp -= new KeyEventHandler(this.OnKeyUp);
            currentTbUtilityAdapter.KeyDown -= new KeyEventHandler(this.OnKeyDown);
            currentTbUtilityAdapter.KeyPress -= new KeyPressEventHandler(this.OnKeyPress);
            currentTbUtilityAdapter.Leave -= new EventHandler(this.OnLeave);
            currentTbUtilityAdapter.MouseReleased -= new MouseEventHandler(this.OnMouseUp);
            currentTbUtilityAdapter.RequestingContextMenu -= currentTbUtilityAdapter_RequestingContextMenu;

            currentTbUtilityAdapter.Finish();

            // The strip handlers are removed only if the component still has a strip; a strip
            // replaced in the meantime keeps its handlers.
            if (theCurrentTextComponent.ContextMenuStrip != null) {
                theCurrentTextComponent.ContextMenuStrip.Opening -= new CancelEventHandler(this.OnPopup);
                theCurrentTextComponent.ContextMenuStrip.Closed -= new ToolStripDropDownClosedEventHandler(this.OnPopupClosed);
            }
        }
        /// <summary>
        /// Any exception is written to the console and swallowed; the finally block clears both
        /// references, so a second call does nothing.
        /// </summary>
        internal void Dispose() {
            if (theCurrentTextComponent != null) {
                try {
                    if(contextMenuStripNeedsDispose && theCurrentTextComponent.ContextMenuStrip!=null)
                        theCurrentTextComponent.ContextMenuStrip.Dispose();
                    this.RemoveHandlers();
                }
                catch (Exception exception) {
                    Console.WriteLine(exception.Message);
                    Console.WriteLine(exception.StackTrace);
                }
                finally {
                    theCurrentTextComponent = null;
                    currentTbUtilityAdapter = null;
                }
            }
        }

        /// <summary>
        /// False from the start of check() until initTextBoxesToCheck finishes, so ForceCheckAll
        /// triggered by focus events during hookup does nothing.
        /// </summary>
        bool textBoxesInitialized = false;
        public void ForceCheckAll() {
            if (textBoxesInitialized && CheckAsYouType) {
                // With currentOldText empty, IdentifyChange takes its n == 0 branch and returns
                // the whole text as changed.
                currentOldText = ""; //force first text change to highlight words

                if (theCurrentTextComponent != null) {
                    // forceIncludeLastWord true bypasses canShortCut and makes breakType true, so
                    // the word at the caret is checked as well.
                    this.scanChange(true);
                }
            }
        }

        protected virtual void HighlightText(BadWord theBadWord) {
            // BadWord positions are relative to the checked span, so checkFromPosition is added to
            // reach box positions.
            currentTbUtilityAdapter.Underline(theBadWord.GetStartPosition() + checkFromPosition, theBadWord.GetEndPosition() + checkFromPosition, parent.UnderlineStyle, parent.UnderlineColor, theBadWord);
        }

        protected virtual void DeHighlightText(BadWord theBadWord) {
                // Uses the same relative-to-absolute mapping as HighlightText; callers holding
                // absolute positions subtract checkFromPosition first.
                currentTbUtilityAdapter.RemoveUnderline(theBadWord.GetStartPosition() + checkFromPosition, theBadWord.GetEndPosition() + checkFromPosition, parent.UnderlineStyle, parent.UnderlineColor, false);
        }
        #endregion
        /// <summary>
        /// Hooked to the strip's Closed event in initTextBoxesToCheck.
        /// </summary>
        private void OnPopupClosed(object sender, ToolStripDropDownClosedEventArgs e) {
            RepaintUnderlines();
        }
        /// <summary>
        /// Hooked to the strip's Opening event; it acts only for this component's strip and needs a
        /// recorded right-click character. If suggestions are on and items were built, the strip's
        /// items are swapped for the generated ones and opening is allowed. Otherwise
        /// ShowExistingCM decides what shows. The parent's menu-request event is raised whenever
        /// items exist, even if they were not placed in the strip.
        /// </summary>
        public virtual void OnPopup(object sender, EventArgs e) {
            bool handled = false; //for runner - don't want to show previous menu...
            if (theCurrentTextComponent != null && sender == theCurrentTextComponent.ContextMenuStrip) {
                int pos = currentTbUtilityAdapter.LastRightClickChar;
                if (pos != -1) {
                    if (theCurrentTextComponent.SelectionLength == 0 || parent.ShowSuggestionsWhenTextIsSelected) {
                        if (parent.ShowSuggestionsContextMenu || parent.IsSpellContextMenuRequestHandlers()) {
                            CreateMenuItems();
                            if (toolStripMenuItems != null && parent.ShowSuggestionsContextMenu) {
                                theCurrentTextComponent.ContextMenuStrip.Items.Clear();
                                theCurrentTextComponent.ContextMenuStrip.Items.AddRange(toolStripMenuItems);
                                if(e is CancelEventArgs)
                                    ((CancelEventArgs)e).Cancel = false;
                                handled = true;
                            }
                            else {
                                ShowExistingCM(e);
                                handled = true;
                            }

                            // Word bounds reuse the boundary text that CreateMenuItems just set,
                            // hence resetText false.
                            int wordStart = FindWordStart(pos, false);
                            int wordEnd = FindWordEnd(pos, false);
                            if (toolStripMenuItems != null) {
                                this.parent.OnSpellContextMenuRequest(new SpellContextMenuEventArgs(toolStripMenuItems, pos, wordStart, wordEnd));
                            }

                        }
                    }
                }

                if (!handled)
                    ShowExistingCM(e);
            }
        }

        /// <summary>
        /// With suggestions enabled, the strip holds only generated items, so it is emptied and its
        /// opening cancelled rather than shown blank.
        /// </summary>
        private void ShowExistingCM(EventArgs e) {
            if (theCurrentTextComponent.ContextMenuStrip != null) {
                //remove our parts we added onto the existing context menu
                if (parent.ShowSuggestionsContextMenu) {
                    theCurrentTextComponent.ContextMenuStrip.Items.Clear();
                    if (e is CancelEventArgs)
                        ((CancelEventArgs)e).Cancel = true;
                }
            }

            // When a default strip exists and is hidden, the component's own strip is suppressed
            // and the default strip is shown instead.
            if(parent.ContextMenuStripEnabled && theCurrentTextComponent.ContextMenuStripDefault != null && !theCurrentTextComponent.ContextMenuStripDefault.Visible)
            {
                theCurrentTextComponent.ContextMenuStrip.Items.Clear();
                if (e is CancelEventArgs)
                    ((CancelEventArgs)e).Cancel = true;

                //if the default context menu strip is set, we are in runner or emulating runner's behaviour - so nothing normally shows when you right click
                //therefore we must show the defaultContextMenuStrip manually.
                if (theCurrentTextComponent.ContextMenuStripDefault != null && !theCurrentTextComponent.ContextMenuStripDefault.Visible)
                {
                    // A keyboard-invoked menu opens at the strip's location; a mouse-invoked one
                    // opens at the current mouse position.
                    if (theCurrentTextComponent.GetTBU().LastContextMenuFromKeyboard)
                        theCurrentTextComponent.ContextMenuStripDefault.Show(theCurrentTextComponent.ContextMenuStrip.Location);
                    else
                        theCurrentTextComponent.ContextMenuStripDefault.Show(Control.MousePosition);
                }
            }
        }

        /// <summary>
        /// Rebuilds the menu for the last right-click before returning the items, so the result
        /// reflects the current text and underlines.
        /// </summary>
        public virtual ToolStripItem[] GetSuggestionsToolStripItems()
        {
            GetSuggestionContextMenuInformation();
            return toolStripMenuItems;
        }

        /// <summary>
        /// Rebuilds on every call; returns null when no word lies at the last right-click position.
        /// </summary>
        public ContextMenuInformation GetSuggestionContextMenuInformation() {
            CreateMenuItems();
            return contextMenuInformation;
        }

        /// <summary>
        /// Finds the word around the last right-click character and looks up the underline there to
        /// learn why it was flagged. A capitalization error gets one suggestion, the capitalized
        /// word; a duplicate gets one item, the parent's remove-duplicate text; any other word gets
        /// the checker's suggestions. Any NullReferenceException is swallowed, which can leave the
        /// menu fields partly updated.
        /// </summary>
        private void CreateMenuItems() {
            try{
            if (currentTbUtilityAdapter == null || theCurrentTextComponent == null) {
                toolStripMenuItems = null;
                return;
            }

            int pos = currentTbUtilityAdapter.LastRightClickChar;

            //Now we have the selected word, can find the suggestions, etc.
            if (pos != -1) {
                contextMenuInformation = new ContextMenuInformation();
                // This overload reloads the boundary text, which the FindWordEnd call below then
                // reuses.
                int startPos = FindWordStart(pos);
                int endPos = FindWordEnd(pos, false);//false because must keep the same pos as FindWordStart as we use these values for underline length calc.
                string firstWord = "";
                // Example: in "a cat", a right-click on 'a' at 3 gives the word "cat" if the
                // boundary puts its edges at 2 and 5.
                if (endPos - startPos > 0)
                    firstWord = theCurrentTextComponent.Text.Substring(startPos, endPos - startPos);
                
                if (firstWord.Length > 0) {
                    int underLineRightClicked;
                    Zallavio.RapidSpell.FrameWorkSpecific.Underline foundUnderline = currentTbUtilityAdapter.FindUnderLineAt(startPos, endPos, out underLineRightClicked, false);
                    // The reason comes only from an underline that carries its original BadWord;
                    // otherwise the word is treated as a spelling error.
                    bool duplicatesMenu = foundUnderline != null &&  (foundUnderline.OriginalBadWord!= null)&& foundUnderline.OriginalBadWord.Reason == BadWord.REASON_DUPLICATE;
                    bool capitalizationMenu = foundUnderline != null && (foundUnderline.OriginalBadWord != null) && foundUnderline.OriginalBadWord.Reason == BadWord.REASON_CAPITALIZATION;
                    ArrayList suggestions;
                    if (capitalizationMenu)
                    {
                        suggestions = new ArrayList(new string[] { RapidSpellChecker.MakeCap(firstWord) });
                    }
                    else if (duplicatesMenu)
                    {
                        suggestions = new ArrayList(new string[] { parent.RemoveDuplicateWordText });
                    }
                    else
                    {
                        suggestions = parent.RapidSpellChecker.FindSuggestions(firstWord);
                    }

                    // The add item is marked valid only when a user dictionary exists and reports
                    // itself valid.
                    bool addMenuValid = parent.RapidSpellChecker.userDictionary != null && parent.RapidSpellChecker.userDictionary.IsValid();

                    //create menu items
                    object createdMenuItems = AYTCMManager.CreateMenuItems(suggestions, addMenuValid, this, parent.ShowAddMenuOption, parent.AddMenuText, parent.IgnoreAllMenuText, parent.IgnoreMenuText, !(duplicatesMenu || capitalizationMenu));
                    if(AYTCMManager.CreatesToolStripItems){
                        toolStripMenuItems = (ToolStripItem[])createdMenuItems;
                    }
   
                    // These flags describe the tail of the item list, and OnPopUpClick uses them
                    // to map a clicked index to an action; ignore-once is always present.
                    contextMenuInformation.menuHasAdd = !(duplicatesMenu || capitalizationMenu) && parent.ShowAddMenuOption;
                    contextMenuInformation.menuHasIgnore = true;
                    contextMenuInformation.menuHasIgnoreAll = !(duplicatesMenu || capitalizationMenu);
                    contextMenuInformation.suggestions = suggestions;
                    contextMenuInformation.addMenuValid = addMenuValid;
                    contextMenuInformation.menuItems = createdMenuItems;

                    // Positions here are absolute in the box, unlike the checker-relative BadWords
                    // built while scanning.
                    BadWord badWord = new BadWord(firstWord, startPos, endPos, (foundUnderline == null || foundUnderline.OriginalBadWord == null)?BadWord.REASON_SPELLING:foundUnderline.OriginalBadWord.Reason);

                    contextMenuInformation.badWord = badWord;
                }
                else {
                    contextMenuInformation = null;
                    toolStripMenuItems = null;
                }
            }
            else {
                contextMenuInformation = null;
                toolStripMenuItems = null;
            }
            }catch(NullReferenceException){}
        }

        /// <summary>
        /// Reads items from contextMenuInformation, so a menu must have been built first. The index
        /// tests assume the list ends with ignore-once, ignore-all, add, each included per the
        /// flags. Example: with 3 suggestions and both flags, numItems is 6; 5 adds, 4 ignores all,
        /// 3 ignores once, and 0–2 replace the word.
        /// </summary>
        public virtual void OnPopUpClick(object sender, EventArgs e) {
            int badWordClicked = -1;
            int numItems = -1;
            string text = "";
            // When the sender is not found among the last built menu's items (of either manager),
            // its own text is used and it is treated as a word change.
            object[] menuItems = (object[])contextMenuInformation.menuItems;
            badWordClicked = AYTCMManager.GetItemIndex(sender,menuItems);

            string first_suggestion = AYTCMManager.GetMenuItemText(menuItems[0]);
            numItems = menuItems.Length;

            //Make sure one of the buttons is not the one clicked.  
            if (badWordClicked > -1)
            {
                text = AYTCMManager.GetMenuItemText(menuItems[badWordClicked]);
            }

            if (badWordClicked < 0)
            {
                text = AYTCMManager.GetMenuItemText(sender);
            }

            // A click is handled only if the item was found or has text, and only while a
            // right-click position is still recorded.
            if (badWordClicked > -1 || text.Length > 0) {

                if (currentTbUtilityAdapter.LastRightClickChar != -1) {
                    // Detected by text, so any item whose text equals RemoveDuplicateWordText is
                    // handled as removal.
                    bool isRemoveDuplicateItem = text == parent.RemoveDuplicateWordText;
                    if (contextMenuInformation.menuHasAdd && badWordClicked == numItems - 1) //add the word to the dictionary
                    {
                        AddMenuItem_Click();
                    }
                    else if ((contextMenuInformation.menuHasIgnoreAll && contextMenuInformation.menuHasAdd && badWordClicked == numItems - 2) || (contextMenuInformation.menuHasIgnoreAll && !contextMenuInformation.menuHasAdd && badWordClicked == numItems - 1))  //ignore all
                    {
                        IgnoreAllMenuItem_Click();
                    }
                    else if ((contextMenuInformation.menuHasIgnoreAll && contextMenuInformation.menuHasAdd && badWordClicked == numItems - 3) || (contextMenuInformation.menuHasIgnoreAll && !contextMenuInformation.menuHasAdd && badWordClicked == numItems - 2) || (!contextMenuInformation.menuHasIgnoreAll && !contextMenuInformation.menuHasAdd && badWordClicked == numItems - 1))  //ignore once
                    {
                        IgnoreOnceMenuItem_Click();
                    }
                    else //otherwise this must be a word change
                    {
                        ChangeWordMenuItem_Click(text, isRemoveDuplicateItem);
                    }
                }
            }
        }

        /// <summary>
        /// The stored BadWord is absolute, so checkFromPosition is subtracted to cancel the one
        /// DeHighlightText adds. Example: a word at 20..25 with checkFromPosition 8 becomes 12..17
        /// and is un-underlined at 20..25.
        /// </summary>
        public virtual void ChangeWordMenuItem_Click(string replacementWord, bool isRemoveDuplicateItem)
            //shared in runner engines - but word is in the currenttextbox - so no display issue, only text is changed
        {            
            string originalWord = this.contextMenuInformation.BadWord.Word;

            //de-highlight
            this.DeHighlightText(new BadWord(originalWord, contextMenuInformation.BadWord.StartPosition - checkFromPosition, contextMenuInformation.BadWord.EndPosition - checkFromPosition));

            if (!isRemoveDuplicateItem)
                ChangeWord(this.contextMenuInformation.BadWord.StartPosition, this.contextMenuInformation.BadWord.EndPosition, replacementWord, false, null);
            else
                ChangeWord(this.contextMenuInformation.BadWord.StartPosition - 1, this.contextMenuInformation.BadWord.EndPosition, "", false, null);

            BadWord changedWord = contextMenuInformation.BadWord.Clone();
            // The event gets a clone, so handlers cannot alter contextMenuInformation's word, plus
            // the checker's undo point taken after the change.
            this.parent.OnWordChanged(new WordChangedEventArgs(false, changedWord, replacementWord, this.parent.RapidSpellChecker.GetUndoableStatePoint(), null, 0, theCurrentTextComponent));
            this.RepaintUnderlines();

            // Marked modified because the text was changed by code rather than typed.
            if (theCurrentTextComponent is TextBoxBase){
                ((TextBoxBase)theCurrentTextComponent).Modified = true;
            }
        }

        public virtual void IgnoreOnceMenuItem_Click(){
            // Uses the absolute positions stored by CreateMenuItems.
            this.IgnoreOnce(contextMenuInformation.BadWord);
        }

        public virtual void IgnoreAllMenuItem_Click() {
            // Only the checker is told to ignore the word; underlines are not repainted here.
            string badWord = this.contextMenuInformation.BadWord.Word;  
            parent.RapidSpellChecker.IgnoreAll(badWord);
        }

        public virtual void AddMenuItem_Click() { //shared in runner engines - but shouldnt try and repaint underlines
            // Adds the word to the checker, with no repaint here.
            string badWord = this.contextMenuInformation.BadWord.Word;
            parent.RapidSpellChecker.AddWord(badWord);
        }

        protected void OnTextChanged(object sender, EventArgs e) {
            // Only the caret location is copied from keyUpHint, and the stored hint is cleared so
            // a later text change with no key press gets no stale location.
            if (CheckAsYouType) {
             {
                 TextChangeHint optionalHint = null;
                 if (keyUpHint != null)
                 {
                     optionalHint = new TextChangeHint();
                     optionalHint.ActionLocation = keyUpHint.ActionLocation;
                     keyUpHint = null; //once the textchanged has fired, this is no longer useful
                 }
                 scanChange(false, optionalHint);
             }
            }
        }

        protected virtual void OnKeyUp(object sender, KeyEventArgs e) {
            // Only caret-movement keys rescan here; editing keys are handled through
            // OnTextChanged.
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Home || e.KeyCode == Keys.End || e.KeyCode == Keys.PageDown || e.KeyCode == Keys.PageUp) {
                if (CheckAsYouType) {
                    TextChangeHint hint = new TextChangeHint();
                    // IdentifyChange returns no change when the text still equals currentOldText,
                    // but if an earlier scan deferred its check the text differs and the pending
                    // span is checked now.
                    hint.ActionUnlikelyToMeanChangeMade = true;
                    scanChange(false, hint);
                    TXPaint(false);
                }
            }
        }

        protected virtual void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            //spaces etc into the buffer after the autocorrect operation can cause a second checking
            //we need to distinguish these keys...
            this.lastKeyPress = e.KeyChar;
            // Cleared at the end of the next scanChange, so it marks only the change this key
            // causes.
            this.lastKeyPressCausedChange = true;
        }
        protected virtual void OnKeyDown(object sender, KeyEventArgs e) {
            // For editing keys the caret is captured before the key acts. Example: typing at caret
            // 5 inserts the character at 5, which is the location IdentifyChange verifies.
            if (e.KeyCode != Keys.Down && e.KeyCode != Keys.Up && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Home && e.KeyCode != Keys.End && e.KeyCode != Keys.PageDown && e.KeyCode != Keys.PageUp) {
                if (this.theCurrentTextComponent != null) {
                    keyUpHint = new TextChangeHint();
                    keyUpHint.ActionLocation = this.theCurrentTextComponent.SelectionStart;
                }
            }
        }

        protected void OnLeave(object sender, EventArgs e) {
            // Leaving the box forces a full check, which includes the word at the caret that
            // typing scans may have deferred.
            this.ForceCheckAll();
        }
        protected void OnMouseUp(object sender, MouseEventArgs e) {
            // Only a right-button release rescans, marked as unlikely to be an edit.
            if (e.Button == MouseButtons.Right) {
                TextChangeHint hint = new TextChangeHint();
                hint.ActionUnlikelyToMeanChangeMade = true;

                if (CheckAsYouType)
                {
                    scanChange(false, hint);
                    TXPaint(false);
                }
            }
        }
        protected void OnFocus(object sender, EventArgs e) {
            // Besides the full check, focus makes this agent the parent's current one.
            this.ForceCheckAll();
            parent.CurrentAgent = this;
        }

        #region check/check change/check new text functions
        /// <summary>
        /// Returns true, letting scanChange skip the whole check, when the hint holds a real edit
        /// location and the boundary reports a right boundary just after it. As a side effect it
        /// loads the current text into the shared boundary.
        /// </summary>
        private bool canShortCut(TextChangeHint hint) {
            if (hint != null && hint.ActionLocation> -1 && !hint.ActionUnlikelyToMeanChangeMade) {
                parent.TextBoundary.SetText(theCurrentTextComponent.Text);
                if (parent.TextBoundary.IsBoundaryRight(hint.ActionLocation+1)) {
                    return true;
                }
            }
            return false;
        }
        private void scanChange(bool forceIncludeLastWord) {
            this.scanChange(forceIncludeLastWord, null);
        }

        /// <summary>
        /// Carries the original scanChange arguments through the worker so the replayed scan uses
        /// the request that started the load.
        /// </summary>
        internal class LoadDictionaryWorkInfo
        {
            internal bool forceIncludeLastWord;
            internal TextChangeHint hint;
        }
        /// <summary>
        /// Runs on a worker thread; the argument is forwarded as the result so the completion
        /// handler can read it back.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            parent.RapidSpellChecker.LoadDictionaryCallback(e.Argument);
            e.Result = e.Argument;
        }

        /// <summary>
        /// Skipped if the component was detached during loading; with a window handle the scan is
        /// posted to the UI thread, otherwise it runs directly.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadDictionaryWorkInfo info = e.Result as LoadDictionaryWorkInfo;
            if (theCurrentTextComponent != null)
            {
                if (theCurrentTextComponent.IsHandleCreated)
                {
                    theCurrentTextComponent.BeginInvoke((MethodInvoker)delegate
                    {
                        this.scanChange(info.forceIncludeLastWord, info.hint);
                    });
                }
                else
                {
                    this.scanChange(info.forceIncludeLastWord, info.hint);
                }
            }
        }

        /// <summary>
        /// The steps are: make sure the dictionary is loaded, diff the text, widen the span to
        /// words, check it, raise WordsEntered, then pass each error to HandleMisspeltWord.
        /// Requests made while the dictionary loads are dropped. Because currentOldText does not
        /// advance, the replayed scan still sees every change made meanwhile.
        /// </summary>
        private void scanChange(bool forceIncludeLastWord, TextChangeHint hint) {
            if (!parent.RapidSpellChecker.IsDictionaryLoaded() && !backgroundWorker.IsBusy)
            {
                //load dictionary in background
                backgroundWorker.DoWork += backgroundWorker_DoWork;

                //When the worker has completed the requested asynchronous operation, it raises the RunWorkerCompleted event. RunWorkerCompleted can indicate whether the operation completed, was canceled by the user, or failed with an error
                backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
                LoadDictionaryWorkInfo info = new LoadDictionaryWorkInfo();
                info.forceIncludeLastWord = forceIncludeLastWord;
                info.hint = hint;
                backgroundWorker.RunWorkerAsync(info);
                 return; 
            }
            else if (backgroundWorker.IsBusy)
            {
                //the dictionary is still loading, the check runs once it has finished.
                return;
            }
            
            ArrayList newErrors = null;

            ArrayList errors = new ArrayList();

            // lockScanText is static, so it suspends scanning for every agent at once.
            if (!RapidSpellAsYouType.lockScanText && theCurrentTextComponent != null && !theCurrentTextComponent.IsDisposed)
            {
                if (!forceIncludeLastWord && canShortCut(hint)) {
                    return;
                }

                // Positions are [from, to) in the current text; a start of -1 means nothing
                // changed.
                int[] positions = IdentifyChange(hint);
                if (positions[0] > -1) {
                    parent.TextBoundary.SetText(theCurrentTextComponent.Text);

                    //only break on the last word if this is a case that we know must be within a single word. Because where the text contains a double space, sometimes changing the space to a letter
                    //is sensed as an insertion so both the words are checked in one go.
                    bool breakType = theCurrentTextComponent.TextLength < this.currentOldText.Length | forceIncludeLastWord || parent.TextBoundary.IsBoundaryLeft(positions[1]) ||
                        !parent.TextBoundary.IsBoundaryRight(theCurrentTextComponent.SelectionStart);
                    int[] originalIncludeNormal = AdjustAroundWords(positions, parent.TextBoundary, breakType, theCurrentTextComponent.SelectionStart);

                    int originalFrom = originalIncludeNormal[0];
                    int originalEnd = originalIncludeNormal[1];

                    // Widens the span by neighbouring words; comparing against the pre-widening
                    // bounds tells CheckNewText whether a previous or next word was added.
                    positions = AdjustIncludeSurroundingWord(originalIncludeNormal, parent.TextBoundary);

                    bool includesPreviousWord = positions[0] < originalFrom;
                    bool includesNextWord = positions[1] > originalEnd;

                    this.checkFromPosition = positions[0];
                    this.checkToPosition = positions[1];
                    // An empty span is still checked after a deletion, so underlines around the
                    // removed text get refreshed.
                    if (checkToPosition > checkFromPosition || (positions[0] == positions[1] && theCurrentTextComponent.TextLength < this.currentOldText.Length))
                    {
                            // When the span's first word is the last word of the text and nothing
                            // was deleted or forced, the check is deferred while that trailing
                            // word is still being typed.
                            if (((this.checkFromPosition < theCurrentTextComponent.TextLength && !currentWordIsLast())
                                || theCurrentTextComponent.TextLength < this.currentOldText.Length) | breakType) {

                                newErrors = CheckNewText(includesPreviousWord, includesNextWord, errors);
                                // currentOldText advances only when a check ran, so a deferred
                                // change is diffed again by the next scan.
                                this.currentOldText = theCurrentTextComponent.Text;

                            }
                    }
                }

                if (newErrors != null) {
                    parent.OnWordsEntered(new WordsEnteredEventArgs(newErrors, theCurrentTextComponent));
                }



                // Autocorrect can change lengths, so offset shifts each later error by the total
                // change so far. Example: if the first error is replaced by a word two characters
                // longer, every later error moves right by 2. offsetPos turns span-relative
                // positions into box positions.
                int offset = 0;
                int offsetPos = checkFromPosition;
                StringBuilder theCurrentText = new StringBuilder(theCurrentTextComponent.Text); //need to get this again because of autocorrect
                foreach (BadWord badWord in errors) {
                    badWord.Shift(offset);
                    offset += HandleMisspeltWord(badWord, theCurrentText, offsetPos);
                }
            }
            lastKeyPressCausedChange = false;
        }

        private bool currentWordIsLast()
        {
            // Relies on the boundary text having been set earlier in the same scan.
            int wordEnd = parent.TextBoundary.Following(checkFromPosition);
            return wordEnd == theCurrentTextComponent.TextLength;

        }

        //carries a degree of error - because it will return delete/insert ranges when a change is:
        //delete/insert letter
        //replace letter
        //replace word (special case)
        protected int[] IdentifyChange(TextChangeHint hint) {
            // Returns [from, to) in the current text, where to is exclusive; [-1, -1] is returned
            // only for a caret-movement hint with unchanged text.
            string currentTextForComparison = theCurrentTextComponent.Text;
            int mustCheckFromPositionIndex = -1;
            int mustCheckToIndex = -1;

            if (hint != null && hint.ActionUnlikelyToMeanChangeMade && currentTextForComparison == currentOldText)
            {
                return new int[] { -1, -1 }; //nothing changed
            }

            //for simple insert/delete cases this is  more accurate.
            if (hint != null && !hint.ActionUnlikelyToMeanChangeMade && hint.ActionLocation > -1 && currentTextForComparison.Length == (currentOldText.Length + 1) && hint.ActionLocation < currentOldText.Length )
            {
                // Confirms a one-character insertion at the hinted spot by matching prefix and
                // suffix. This matters for repeated letters. Example: old "aa", new "aaa" typed at
                // 0; the forward scan would say 2, while the hint gives 0..1.
                if (currentTextForComparison.Substring(0,hint.ActionLocation) == currentOldText.Substring(0,hint.ActionLocation)
                    && currentTextForComparison.Substring(hint.ActionLocation+1) == currentOldText.Substring(hint.ActionLocation))
                {
                    mustCheckFromPositionIndex = hint.ActionLocation;
                    mustCheckToIndex = hint.ActionLocation +1;
                }
            }

            //find first difference (which will include inserted too)
            int n = (currentTextForComparison.Length > currentOldText.Length ? currentOldText.Length : currentTextForComparison.Length);
            // Finds the first differing index within the shorter length n; it is skipped if the
            // hint already set the start.
            for (int i = 0; i < n && mustCheckFromPositionIndex < 0; ++i) {
                if (currentTextForComparison[i] != currentOldText[i]) {
                    mustCheckFromPositionIndex = i;
                    break;
                }
            }
            if (mustCheckFromPositionIndex == -1)   //if no difference found, and currenttext is longer than old text
                                                    //hence it can only include insertions at the end, set mustCheckFromPositionIndex to the length of the old text
                mustCheckFromPositionIndex = currentTextForComparison.Length > currentOldText.Length ? currentOldText.Length : currentTextForComparison.Length;

            //work backwards from end, until find a difference
            for (int i = 1; i <= (currentOldText.Length - mustCheckFromPositionIndex) && i <= (currentTextForComparison.Length - mustCheckFromPositionIndex) && mustCheckToIndex < 0; ++i) {
                // Compares tails backwards, bounded so neither string is read before the start
                // found above; the match end becomes the exclusive end in the new text.
                if (currentTextForComparison[currentTextForComparison.Length - i] != currentOldText[currentOldText.Length - i]) {
                    //difference has been found, so we stop looking for differences
                    mustCheckToIndex = currentTextForComparison.Length - (i - 1);
                    break;
                }
            }

            // Example: old "cat", new "cart"; from is 2 and the tails match for one character, so
            // to = 4 - (3 - 2) = 3, giving the range "r".
            if (mustCheckToIndex == -1)    //if no difference found, (i.e: new and old text are the same until the end of the shortest of the two)
                mustCheckToIndex = currentTextForComparison.Length - (currentOldText.Length - mustCheckFromPositionIndex);

            // When the start is at or past the old length, everything from there to the end of the
            // new text is new.
            if (mustCheckFromPositionIndex >= currentOldText.Length)
            { //inserted all at end
                mustCheckToIndex = currentTextForComparison.Length;
            }

            if (mustCheckToIndex == -1 && currentTextForComparison.Length > currentOldText.Length)
                mustCheckToIndex = currentTextForComparison.Length - currentOldText.Length;

            // Example: old "cart", new "cat"; from is 2 and to computes as 3 - (4 - 2) = 1, so it
            // is raised to 2, giving an empty range at the deletion.
            if (mustCheckToIndex < mustCheckFromPositionIndex)
                mustCheckToIndex = mustCheckFromPositionIndex; //may only be caused when textlen < oldtextlen, we want a remove change to aim at the change not select the word before

            // When either text is empty, for instance after ForceCheckAll cleared currentOldText,
            // the whole new text is the range.
            if (n == 0){
                mustCheckFromPositionIndex = 0;
                mustCheckToIndex = currentTextForComparison.Length;
            }


            int[] result = new int[2] { mustCheckFromPositionIndex, mustCheckToIndex };
            return result;
        }

        //include surrounding word and get spot to accurately re-check - assigns the surrounding word
        private int[] AdjustIncludeSurroundingWord(int[] positions, AdvancedTextBoundary tb) {
            // Moves the start back over up to two words and the end forward over one, using the
            // boundary text the caller set. It modifies and returns the same array.
            int from = positions[0];
            int end = positions[1];
            for (int i = 0; i < 2; ++i) {
                if (from > 0 && !tb.IsBoundaryLeft(from-1)) {
                    from = FindWordStart(from-1, false);
                }
            }
            if (from >= 0 && from < theCurrentTextComponent.Text.Length) {
                char c = theCurrentTextComponent.Text[from];

                // A start on '.', '!' or '?' is moved to the next boundary, so the span does not
                // begin on the punctuation.
                if (c == '.' || c == '!' || c == '?') {
                    //if we are at a sentence end, move on to the following word
                    from = tb.Following(from);
                }               
            }
            
            if (end < tb.Last()-1 && !tb.IsBoundaryRight(end+1)) {
                end = FindWordEnd(end+1, false);
            }

            positions[0] = from;
            positions[1] = end;
            return positions;
        }

        /// <summary>
        /// Pulls the start back to its word start, at most twice. With includeLastWord the end is
        /// pushed to its word end when the caret sits there or the end is not a right boundary;
        /// without it the end is pulled back to its word start. FindWordEnd and FindWordStart here
        /// reload the boundary text. The array is modified in place.
        /// </summary>
        private int[] AdjustAroundWords(int[] positions, SimpleTextBoundary stb, bool includeLastWord, int cursorPos) {
            int from = positions[0];
            int to = positions[1];

            if (!parent.TextBoundary.IsBoundaryLeft(from)) {
                from = FindWordStart(from,false);
            }
            if (!parent.TextBoundary.IsBoundaryLeft(from)) {
                from = FindWordStart(from, false);
            }
            if (includeLastWord) {
                if (cursorPos == to) {
                    to = FindWordEnd(to);
                }
                else if (!parent.TextBoundary.IsBoundaryRight(to)) {
                    to = FindWordEnd(to);
                }
            }
            else {
                to = FindWordStart(to);
            }
            positions[0] = from;
            positions[1] = to;
            return positions;
        }

        /// <summary>
        /// Checks the box text between checkFromPosition and checkToPosition. Each word is then
        /// underlined or un-underlined, and the words found are returned for the WordsEntered
        /// event. Errors are added to the caller's list with positions relative to the span.
        /// </summary>
        private ArrayList CheckNewText(bool includesPreviousWord, bool includesNextWord, ArrayList errors) {
          
            ArrayList newWords = null;
            string newText = theCurrentTextComponent.Text;

            string newTextValue = newText.Substring(checkFromPosition, checkToPosition - checkFromPosition);

            // The end is pushed so the span does not stop inside a tag. Example: text "x <b>y"
            // with span 0..3 has '<' at 2 and '>' at 4, so the end becomes 4 and the slice is "x
            // <b".
            if (parent.IgnoreXML) {
                int indexXMLStart = newTextValue.IndexOf("<");
                if (indexXMLStart > -1) {
                    int indexXMLEnd = newText.IndexOf(">", indexXMLStart + checkFromPosition);
                    if (indexXMLEnd == -1) {
                        indexXMLEnd = newText.Length;
                    }
                    if (indexXMLEnd > checkToPosition) {
                        this.checkToPosition = indexXMLEnd;
                    }
                    newTextValue = newText.Substring(checkFromPosition, checkToPosition - checkFromPosition);
                }
                else {
                    int indexXMLEnd = newTextValue.IndexOf(">");
                    if (indexXMLEnd > -1) {
                        indexXMLStart = newText.IndexOf("<", indexXMLEnd + checkFromPosition);
                        if (indexXMLStart == -1) {
                            indexXMLStart = newText.Length;
                        }
                        if (indexXMLStart > checkToPosition) {
                            this.checkToPosition = indexXMLStart;
                        }
                        newTextValue = newText.Substring(checkFromPosition, checkToPosition - checkFromPosition);
                    }
                }
            }
            // The checker is locked because its word iteration state is shared with the background
            // dictionary load.
            lock (parent.RapidSpellChecker)
            {
                // The second argument is true only when the slice begins at index 0 of the box
                // text.
                parent.RapidSpellChecker.Check(newTextValue, checkFromPosition == 0);
            }


            int selectionStart = theCurrentTextComponent.SelectionStart;


            // The words list exists only when someone listens, so scanChange raises WordsEntered
            // only then.
            if (parent.IsWordsEnteredListeners()) {
                newWords = new ArrayList();
            }

            string word;
            string lastWord = null;
            int thelaststart = 0;
            int theLastEnd = 0;
            int currentDifference = 0;
            int shorterThan = 0;
            while ((word = parent.RapidSpellChecker.GetNextWord()) != null) {
                // With duplicate warnings on, the first word of a span widened backwards is
                // skipped, with no event entry and no underline change, when the checker's IsWord
                // passes on thelaststart..theLastEnd (both 0 before the first word). It still
                // becomes lastWord below, so the next word is compared with it.
                if (parent.WarnDuplicates && (lastWord == null && parent.RapidSpellChecker.IsWord(thelaststart, theLastEnd) && includesPreviousWord)) {
                    //dont flag this case, the word belongs to the previously checked text
                }
                else {
                    if (newWords != null) {
                        newWords.Add(new WordOccurrence(word, parent.RapidSpellChecker._WordStart + checkFromPosition + currentDifference, parent.RapidSpellChecker._WordEnd + checkFromPosition + currentDifference));
                    } 


                    // A word that is correct, on the ignore list or inside an XML tag can still be
                    // flagged as a duplicate or as a lowercase sentence start; otherwise its
                    // underline is cleared.
                    if (!parent.RapidSpellChecker.Flagged(word)
                            || parent.RapidSpellChecker.IgnoreList.Contains(word) || IsInIgnorePos(checkFromPosition + parent.RapidSpellChecker._WordStart + currentDifference)) {

                        if (parent.WarnDuplicates && RapidSpellChecker.IsDuplicateWord(lastWord, word, parent.RapidSpellChecker._WordStart + currentDifference, parent.RapidSpellChecker.Text)) {                        
                            errors.Add(new BadWord(word, parent.RapidSpellChecker._WordStart, parent.RapidSpellChecker._WordEnd, BadWord.REASON_DUPLICATE));
                            HighlightText((BadWord)errors[errors.Count - 1]);
                        }
                        else if (!parent.RapidSpellChecker._IgnoreIncorrectSentenceCapitalization && (parent.RapidSpellChecker.TextBoundary.IsStartOfSentence(parent.RapidSpellChecker._WordStart)) && Char.IsLetter(word[0]) && Char.IsLower(word[0])) {
                            errors.Add(new BadWord(word, parent.RapidSpellChecker._WordStart, parent.RapidSpellChecker._WordEnd, BadWord.REASON_CAPITALIZATION));
                            HighlightText((BadWord)errors[errors.Count - 1]);
                        }
                        else {
                            DeHighlightText(new BadWord(word,  parent.RapidSpellChecker._WordStart + currentDifference, parent.RapidSpellChecker._WordEnd + currentDifference));
                        }
                    }
                    else { //flagged and not ignored
                        // Flagged and not ignored, so it is recorded with the default reason.
                        errors.Add(new BadWord(word, parent.RapidSpellChecker._WordStart, parent.RapidSpellChecker._WordEnd));
                        HighlightText((BadWord)errors[errors.Count - 1]);
                    }
                }
                // The previous word is remembered so the next iteration can test for a duplicate.
                lastWord = word;
                thelaststart = parent.RapidSpellChecker._WordStart + shorterThan;
                theLastEnd = parent.RapidSpellChecker._WordEnd + shorterThan;
                shorterThan = currentDifference;
            }


            currentTbUtilityAdapter.FullPaint(this.parent.repaintTimer == 0);  //must be called outside the lock, as it calls getClientRectangle() (UI component call), which can cause deadlock.
            return newWords;
        }

        /// <summary>
        /// Replaces by selecting the range and assigning SelectedText, the same path as a user
        /// edit. With preserveCaretPosition a caret after the word moves by the length change.
        /// Example: caret 12, word 4..7 replaced by a 5-letter word gives 12 - (3 - 5) = 14; a
        /// caret at or before the start stays put.
        /// </summary>
        private void ChangeWord(int wordStart, int wordEnd, string newWord, bool preserveCaretPosition, StringBuilder currentText) {
            int oldSelection = 0;
            if (preserveCaretPosition)
                oldSelection = theCurrentTextComponent.SelectionStart;

            theCurrentTextComponent.SelectionStart = wordStart;
            theCurrentTextComponent.SelectionLength = wordEnd - wordStart;
            theCurrentTextComponent.SelectedText = newWord;

            if (theCurrentTextComponent != null) {

                if (preserveCaretPosition) {
                    if (wordStart<oldSelection)
                        theCurrentTextComponent.SelectionStart = (oldSelection - ((wordEnd - wordStart) - newWord.Length));
                    else
                        theCurrentTextComponent.SelectionStart = oldSelection;
                }

                // When a buffer is supplied, the adapter is updated with that text.
                if (currentText != null)
                    currentTbUtilityAdapter.DoUpdates(currentText.ToString());
            }
        }

        private bool LastChangeFromAutoCorrectableSource
        {
            get
            {
                // True only when the key since the last scan was a space, '.', '!', '?' or ',';
                // autocorrect therefore waits until a word is ended instead of rewriting it
                // mid-typing.
                return this.lastKeyPressCausedChange && (lastKeyPress == ' ' || lastKeyPress == '.' ||lastKeyPress == '!' || lastKeyPress =='?' || lastKeyPress == ',');
            }
        }

        /// <summary>
        /// Runs only when error handlers exist or autocorrect is on. Handlers receive a clone
        /// shifted to box positions, while the original stays span-relative because DeHighlightText
        /// adds checkFromPosition itself. Returns the length change for shifting later errors.
        /// Example: replacing "u" with "you" returns +2.
        /// </summary>
        private int HandleMisspeltWord(BadWord badWord, StringBuilder currentText, int positionOffset) {
            //fire an event containing the misspelt word, and replace the text with the returned replacement value
            //only replace if the previous change came from an autocorrectable key
            //0 means nothing changed
            int difChange = 0;
            if (this.parent.HasFoundSpellingErrorEventHandlers()
                ||this.parent.AutoCorrectEnabled) {
                BadWord cloned = badWord.Clone();
                cloned.Shift(positionOffset);
                FoundSpellingErrorEventArgs args = new FoundSpellingErrorEventArgs(cloned, theCurrentTextComponent);
                this.parent.OnFoundSpellingError(args, true);
                if (args.Replacement != null) {
                        if (LastChangeFromAutoCorrectableSource)
                        {
                            DeHighlightText(badWord);
                            currentText.Replace(badWord.Word, args.Replacement, badWord.StartPosition + positionOffset, badWord.EndPosition - badWord.StartPosition);
                            this.ChangeWord(badWord.StartPosition + positionOffset, badWord.EndPosition + positionOffset, args.Replacement, true, currentText);
                            difChange = args.Replacement.Length - (badWord.EndPosition - badWord.StartPosition);
                        }
                }
            }
            return difChange;
        }

        protected virtual bool IsInIgnorePos(int pos) {
            // Position 0 cannot lie inside a tag.
            if (pos == 0) {
                return false;
            }
            if (parent.IgnoreXML) {
                int testpos = pos - 1;
                string tes = theCurrentTextComponent.Text.Substring(0, pos);
                // Walks back to the nearest '<' or '>' and reports whether a '<' came first.
                // Example: "<b>x" gives true at 1 ('<' at 0) and false at 3 ('>' at 2); with no
                // bracket the walk stops at index 0 and tests that character.
                while (testpos > 0 && (tes[testpos] != '>' && tes[testpos] != '<')) {
                    testpos--;
                }
                return tes[testpos] == '<';
            }
            return false;
        }
        #endregion
        #region find start/end
        private int FindWordStart(int pos) {
            return FindWordStart(pos, true);
        }

        /// <summary>
        /// Returns pos unchanged when it is outside the text or already a left boundary; otherwise
        /// it returns the boundary's preceding position, clamped at 0. With resetText false the
        /// boundary must already hold the current text.
        /// </summary>
        private int FindWordStart(int pos, bool resetText) {
            int start = pos;
            if (resetText) {
                parent.TextBoundary.SetText(theCurrentTextComponent.Text);
            }
            if (pos < theCurrentTextComponent.Text.Length && pos >= 0 && !parent.TextBoundary.IsBoundaryLeft(pos)) {
                start = parent.TextBoundary.Preceding(pos);
            }
            if (start < 0)
                start = 0;
            return start;
        }

        private int FindWordEnd(int pos) {
            return FindWordEnd(pos, true);
        }

        /// <summary>
        /// Returns pos unchanged when it is at or past the text end or is a right boundary;
        /// otherwise it returns the boundary's following position, clamped at 0.
        /// </summary>
        private int FindWordEnd(int pos, bool resetText) {
            int end = pos;
            if (resetText) {
                parent.TextBoundary.SetText(theCurrentTextComponent.Text);
            }
            if (theCurrentTextComponent.Text.Length > pos && !parent.TextBoundary.IsBoundaryRight(pos)
                && !parent.TextBoundary.IsBoundaryRight(pos)) {
                end = parent.TextBoundary.Following(pos);
            }
            if (end < 0)
                end = 0;
            return end;
        }
        #endregion
        #region check input components
        private void check() {
            // Clearing the flag first keeps focus events raised during hookup from starting a
            // check.
            textBoxesInitialized = false;

            initTextBoxesToCheck();
        }
        private void TXAdapter_Ready(object s, EventArgs e) {
            // Runs the same hookup as check() without clearing textBoxesInitialized first.
            initTextBoxesToCheck();
        }
        /// <summary>
        /// Subscribes to the component's and the adapter's events and records the current text as
        /// already checked. If checking applies, ForceCheckAll then clears that record and checks
        /// the whole text. textBoxesInitialized becomes true even when no usable component is
        /// attached.
        /// </summary>
        private void initTextBoxesToCheck() {
            if (theCurrentTextComponent != null && !theCurrentTextComponent.IsDisposed) {
                theCurrentTextComponent.Enter += new EventHandler(this.OnFocus);
                theCurrentTextComponent.Disposed += new EventHandler(this.OnTBDisposed);

                currentOldText = theCurrentTextComponent.Text;

                currentTbUtilityAdapter = theCurrentTextComponent.GetTBU();

                currentTbUtilityAdapter.TextChanged += new EventHandler(this.OnTextChanged);
                currentTbUtilityAdapter.KeyUp += new KeyEventHandler(this.OnKeyUp);
                currentTbUtilityAdapter.KeyDown += new KeyEventHandler(this.OnKeyDown);
                currentTbUtilityAdapter.KeyPress += new KeyPressEventHandler(this.OnKeyPress);
                currentTbUtilityAdapter.Leave += new EventHandler(this.OnLeave);
                currentTbUtilityAdapter.MouseReleased += new MouseEventHandler(this.OnMouseUp);
                currentTbUtilityAdapter.RequestingContextMenu += currentTbUtilityAdapter_RequestingContextMenu;

                if (parent.ContextMenuStripEnabled) {
                    // A strip created here is flagged so Dispose can release it.
                    if (theCurrentTextComponent.ContextMenuStrip == null)
                    {
                        contextMenuStripNeedsDispose = true;
                        theCurrentTextComponent.ContextMenuStrip = new ContextMenuStrip();
                    }
                    
                    // Mono's TextBox shows its built-in menu ahead of the strip until ContextMenu is set.
                    theCurrentTextComponent.ContextMenu = null;
                    theCurrentTextComponent.ContextMenuStrip.Opening += new CancelEventHandler(this.OnPopup);
                    theCurrentTextComponent.ContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(this.OnPopupClosed);
                }
            }
            textBoxesInitialized = true;
            if(CheckAsYouType)
                ForceCheckAll();
        }

        private void currentTbUtilityAdapter_RequestingContextMenu(object sender, EventArgs e)
        {
                // Whichever agent's box requests a menu becomes the parent's current agent, so
                // menu actions go to this box.
                parent.CurrentAgent = this;
        }

        private void OnTBDisposed(object s, EventArgs e) {
            // The parent is asked to remove the component when it is disposed.
            parent.RemoveTextComponent(s as IAYTTextBox);
        }
        #endregion

        public virtual void UnignoreWord(BadWord badWord) {
            // Reverses ProcessIgnoreOnce using the same absolute positions.
            currentTbUtilityAdapter.UnhideUnderline(badWord.StartPosition, badWord.EndPosition);            
        }

        public virtual void IgnoreOnce(BadWord badWord) {
            // The underline is hidden before the event is raised, so handlers see the word already
            // ignored.
            ProcessIgnoreOnce(badWord);
            parent.OnWordIgnored(new WordIgnoredEventArgs(false, badWord, theCurrentTextComponent, null));
        }

        internal void ProcessIgnoreOnce(BadWord badWord)
        {
            // Hides rather than removes the underline, which is what lets UnignoreWord restore it.
            currentTbUtilityAdapter.HideUnderline(badWord.StartPosition, badWord.EndPosition);
        }


        /// <summary>
        /// Count the current number of spelling error's or words flagged with an underline.
        /// </summary>
        /// <returns>Returns the error count.</returns>
        public int GetNumberOfCurrentSpellingErrors() {
            // The count comes from the adapter's underlines, so it needs a component to be
            // attached.
            return currentTbUtilityAdapter.GetNumberOfCurrentSpellingErrors();
        }
	}
}
