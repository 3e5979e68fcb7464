// RapidSpell Web: the checker dialog (RapidSpellWeb control). The page sets the settings
// (badWords, text, mode, callBack, userDicFile, noSuggestionsText, removeDuplicateWordText,
// newlineRule, scriptFilterLevel, documentTextBoxStyle, cssLink, addingText, guiLanguage,
// enableUndo), finish(), finishedMessageJS(), noErrorsMessageJS() and changeNotifyCode(index);
// this file holds the dialog's logic.
var badWords = [];
var spellCheckFinished = false;
var duplicateWord = false;
var showXMLTags = true;
var userDicFile = '';
var mode = 'popup';
var callBack = '';
var currentWordIndex = 0;
var ignoreWordIndexes = {};
var documentTextBoxStyle = '';
var addingWord = false;
var undoStack = [];

function rsw_form() {
	return document.forms['RapidSpellCheckerForm'] || document.forms[0];
}

function rsw_setButtons(enabled) {
	var names = ['changeButton', 'changeAllButton', 'ignoreButton', 'ignoreAllButton', 'addButton'];
	for (var i = 0; i < names.length; i++)
		if (rsw_form()[names[i]]) rsw_form()[names[i]].disabled = !enabled;
	if (rsw_form().undoButton) rsw_form().undoButton.disabled = !(enableUndo && undoStack.length > 0);
}

// Called after the text of the next text box was loaded into this window (RapidSpellWebMultiple).
function activateButtons() {
	spellCheckFinished = false;
	ignoreWordIndexes = {};
	undoStack = [];
	rsw_setButtons(currentWordIndex < badWords.length);
}

function rsw_saveUndo() {
	if (typeof(enableUndo) == 'undefined' || !enableUndo) return;
	var offsets = [];
	for (var i = 0; i < badWords.length; i++) offsets[i] = [badWords[i].start, badWords[i].end];
	var ignored = {};
	for (var k in ignoreWordIndexes) ignored[k] = ignoreWordIndexes[k];
	undoStack.push({ text: text, index: currentWordIndex, offsets: offsets, ignored: ignored });
}

function undoChange() {
	if (undoStack.length == 0) return;
	var s = undoStack.pop();
	text = s.text;
	currentWordIndex = s.index;
	ignoreWordIndexes = s.ignored;
	for (var i = 0; i < badWords.length; i++) { badWords[i].start = s.offsets[i][0]; badWords[i].end = s.offsets[i][1]; }
	spellCheckFinished = false;
	rsw_setButtons(true);
	refresh();
}

function change() {
	if (currentWordIndex < badWords.length) { rsw_saveUndo(); changeWord(currentWordIndex); nextWord(); }
}

function changeAll() {
	if (currentWordIndex < badWords.length) {
		rsw_saveUndo();
		var currentWord = badWords[currentWordIndex].text;
		changeWord(currentWordIndex);
		for (var i = currentWordIndex + 1; i < badWords.length; i++) {
			if (!ignoreWordIndexes[i] && badWords[i].text == currentWord) {
				changeWord(i);
				ignoreWordIndexes[i] = true;
			}
		}
		nextWord();
	}
}

function ignoreCurrent() {
	if (currentWordIndex < badWords.length) { rsw_saveUndo(); nextWord(); }
}

function ignoreAll() {
	if (currentWordIndex < badWords.length) {
		rsw_saveUndo();
		var currentWord = badWords[currentWordIndex].text;
		for (var i = currentWordIndex + 1; i < badWords.length; i++)
			if (!ignoreWordIndexes[i] && badWords[i].text == currentWord) ignoreWordIndexes[i] = true;
		nextWord();
	}
}

// The placeholder entry shown when there are no suggestions never goes into the word box.
function changeSuggestions() {
	var box = rsw_form().suggestions;
	var suggestion = box.options[box.selectedIndex].text;
	if (suggestion != noSuggestionsText) rsw_form().word.value = suggestion;
}

function nextWord() {
	while (currentWordIndex++ < badWords.length && ignoreWordIndexes[currentWordIndex]);
	if (currentWordIndex >= badWords.length) rsw_setButtons(false);
	else if (rsw_form().undoButton) rsw_form().undoButton.disabled = !(enableUndo && undoStack.length > 0);
	refresh();
}

function textToHtml(t) {
	if (showXMLTags) t = t.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;');
	return t.replace(new RegExp(newlineRule, 'g'), '<br>');
}

function rsw_writePreview(body) {
	var doc = window.frames['documentTextPanel'].document;
	doc.open();
	doc.write('<html><head>' + documentTextBoxStyle + cssLink + '</head><body style="margin:4px">' + body + '</body></html>');
	doc.close();
	return doc;
}

function refresh() {
	var f = rsw_form();
	if (currentWordIndex < badWords.length) {
		var w = badWords[currentWordIndex];
		var doc = rsw_writePreview(ftr(textToHtml(text.substring(0, w.start)), scriptFilterLevel) +
			'<span id="highlight" class="badWordHighlight">' + ftr(text.substring(w.start, w.end), scriptFilterLevel) + '</span>' +
			ftr(textToHtml(text.substring(w.end, text.length)), scriptFilterLevel));
		var hl = doc.getElementById('highlight');
		if (hl && hl.scrollIntoView) hl.scrollIntoView();
		f.suggestions.options.length = 0;
		var n = w.suggestions.length;
		if (n == 0) {
			f.word.value = w.text;
			f.suggestions.options[0] = new Option(noSuggestionsText);
			duplicateWord = false;
		} else if (w.suggestions[0] == removeDuplicateWordText) {
			// A repeated word: an empty word box removes it together with the space before it.
			f.suggestions.options[0] = new Option(w.suggestions[0]);
			f.suggestions.selectedIndex = 0;
			f.word.value = '';
			duplicateWord = true;
		} else {
			f.word.value = w.suggestions[0];
			for (var i = 0; i < n; i++) f.suggestions.options[i] = new Option(w.suggestions[i]);
			f.suggestions.selectedIndex = 0;
			duplicateWord = false;
		}
		f.word.select();
	} else {
		rsw_writePreview(textToHtml(text));
		f.word.value = '';
		f.suggestions.options.length = 0;
		f.suggestions.options[0] = new Option(noSuggestionsText);
		if (badWords.length > 0) finishedMessageJS(); else noErrorsMessageJS();
		spellCheckFinished = true;
		finish(false);
	}
}

function changeWord(index) {
	changeNotifyCode(index);
	var word = rsw_form().word.value;
	if (duplicateWord && word == '') badWords[index].start--;
	var newText = text.substring(0, badWords[index].start) + word + text.substring(badWords[index].end, text.length);
	moveWordOffsets(word.length - (badWords[index].end - badWords[index].start), index + 1);
	text = newText;
}

function moveWordOffsets(delta, start) {
	for (var i = start; i < badWords.length; i++) { badWords[i].start += delta; badWords[i].end += delta; }
}

// The word goes to the same page in the hidden addWordFrame; its answer calls onWordAdded().
function addCurrent() {
	if (currentWordIndex >= badWords.length) return;
	var f = rsw_form();
	if (f.addButton) { f.addButton.value = addingText; f.addButton.disabled = true; }
	addingWord = true;
	window.frames['addWordFrame'].location.href = document.location.href.split('?')[0] + '?fMessage=addWord&UserDictionaryFile=' +
		encodeURIComponent(userDicFile) + '&word=' + badWords[currentWordIndex].e + '&GuiLanguage=' + guiLanguage;
	ignoreAll();
}

function onWordAdded() {
	addingWord = false;
}

// Script filters for the preview pane; the level is a sum of 1 (script blocks), 2 (event
// handlers), 4 (javascript: URLs) and 8 (PUBLIC tags).
function ftr(tt, level) {
	if (level & 8) tt = rsw_removeAll(tt, [/<PUBLIC *:[^<]*< *\/PUBLIC *>/i, /<PUBLIC *:[^<]*\/ *>/i, /<PUBLIC *:[^<]*>/i]);
	if (level & 4) tt = rsw_replaceAll(tt, /(<[^>]*)=\s*["']?\s*javascript:[^ >]*([^>]*>)/i, '$1$2');
	if (level & 2) tt = rsw_replaceAll(tt, /(<[^>]*)\son[a-z]+\s*=\s*("[^"]*"|'[^']*'|[^ >]*)([^>]*>)/i, '$1$3');
	if (level & 1) tt = rsw_removeAll(tt, [/<script[^<]*< *\/ *script *>/i, /<script[^<]*\/ *>/i, /<script[^<]*>/i]);
	return tt;
}

function rsw_replaceAll(tt, exp, by) {
	while (exp.test(tt)) tt = tt.replace(exp, by);
	return tt;
}

function rsw_removeAll(tt, exps) {
	for (var i = 0; i < exps.length; i++) tt = rsw_replaceAll(tt, exps[i], '');
	return tt;
}
