// RapidSpell Web: inline checking. RapidSpellCheckerClient sends text to the page holding the
// RapidSpellWInlineHelper control (through the hidden iframe 'rswinline'); the answer calls
// _rsCallBack(html, numberOfErrors), where each error is a <span class=rs_err_hl> whose mouse
// handler calls rsw_showMenu([suggestions], span, event). RapidSpellWInline shows the marked text
// over its text box; RSWITextBox is the editable iframe of RapidSpellWInlineTextBox.
if (typeof(rsw_tbs) == 'undefined') {
	var rsw_tbs = [];
	var rsw_tbConfigs = [];
	var rsw_aux_oninit_handlers = [];
	var rsw_pendingCallBack = null;
	var rsw_menu = null;
}

// ---- requests to the helper page ----

function RapidSpellCheckerClient(helperPageURL) {
	this.helperPageURL = helperPageURL;
	this.config = { keys: [], values: [] };
}

RapidSpellCheckerClient.prototype.post = function (values) {
	for (var i = 0; i < this.config.keys.length; i++) values[this.config.keys[i]] = this.config.values[i];
	var form = document.createElement('form');
	form.method = 'post';
	form.action = this.helperPageURL;
	form.target = 'rswinline';
	for (var name in values) {
		var input = document.createElement('input');
		input.type = 'hidden';
		input.name = name;
		input.value = values[name];
		form.appendChild(input);
	}
	document.body.appendChild(form);
	form.submit();
	document.body.removeChild(form);
};

// callBack(html, numberOfErrors) receives the text with the errors marked.
RapidSpellCheckerClient.prototype.check = function (text, ignoreAllWords, callBack) {
	rsw_pendingCallBack = callBack;
	this.post({ textToCheck: text, IAW: ignoreAllWords.join('|'), resp: 'iframe' });
};

RapidSpellCheckerClient.prototype.addWord = function (word) {
	this.post({ action: 'add', w: word });
};

RapidSpellCheckerClient.prototype.canAddWords = function () {
	for (var i = 0; i < this.config.keys.length; i++)
		if (this.config.keys[i] == 'UserDictionaryFile') return this.config.values[i] != '';
	return false;
};

function _rsCallBack(html, numberOfErrors) {
	var callBack = rsw_pendingCallBack;
	rsw_pendingCallBack = null;
	if (callBack) callBack(html, numberOfErrors);
}

// ---- marked text: the owner is an element holding the helper's html ----

function rsw_textOf(el) {
	return el.innerText !== undefined ? el.innerText : el.textContent;
}

function rsw_ownerOf(span) {
	for (var el = span; el; el = el.parentNode)
		if (el.rsw_owner) return el.rsw_owner;
	return null;
}

function rsw_replaceSpan(span, word) {
	var owner = rsw_ownerOf(span);
	if (word == null) {
		// '#Remove duplicate word': the span holds the space before the repeated word.
		span.parentNode.removeChild(span);
	} else {
		span.parentNode.replaceChild(span.ownerDocument.createTextNode(word), span);
	}
	if (owner) owner.textChanged();
}

function rsw_unmark(root, word) {
	var spans = root.getElementsByTagName('span');
	for (var i = spans.length - 1; i >= 0; i--)
		if (spans[i].className == 'rs_err_hl' && rsw_textOf(spans[i]) == word)
			spans[i].parentNode.replaceChild(spans[i].ownerDocument.createTextNode(word), spans[i]);
}

// Shows the suggestions menu for a marked word.
function rsw_showMenu(suggestions, span, ev) {
	rsw_hideCM();
	var owner = rsw_ownerOf(span);
	var word = rsw_textOf(span);
	var menu = document.createElement('div');
	menu.className = 'rs_menu';
	function item(label, action) {
		var d = document.createElement('div');
		d.className = 'rs_menu_item';
		d.appendChild(document.createTextNode(label));
		d.onclick = function () { rsw_hideCM(); action(); };
		menu.appendChild(d);
	}
	if (suggestions.length == 0) {
		var none = document.createElement('div');
		none.className = 'rs_menu_none';
		none.appendChild(document.createTextNode('No Suggestions.'));
		menu.appendChild(none);
	}
	for (var i = 0; i < suggestions.length; i++) {
		var s = suggestions[i].replace(/\^apos\^/g, "'").replace(/\^qt\^/g, '"');
		if (s.charAt(0) == '#')
			item(s.substring(1), function () { rsw_replaceSpan(span, null); });
		else
			item(s, (function (w) { return function () { rsw_replaceSpan(span, w); }; })(s));
	}
	var sep = document.createElement('div');
	sep.className = 'rs_menu_sep';
	menu.appendChild(sep);
	item('Ignore All', function () { if (owner) owner.ignoreAll(word); });
	if (owner && owner.checker.canAddWords())
		item('Add To Dictionary', function () { owner.checker.addWord(word); owner.ignoreAll(word); });

	// A span inside an iframe editor is placed by the iframe's position on this page.
	var x = ev.clientX, y = ev.clientY;
	var frame = span.ownerDocument.defaultView.frameElement;
	if (frame && span.ownerDocument != document) {
		var r = frame.getBoundingClientRect();
		x += r.left; y += r.top;
	}
	menu.style.left = (x + (window.pageXOffset || 0)) + 'px';
	menu.style.top = (y + (window.pageYOffset || 0) + 4) + 'px';
	document.body.appendChild(menu);
	rsw_menu = menu;
}

function rsw_hideCM() {
	if (rsw_menu && rsw_menu.parentNode) rsw_menu.parentNode.removeChild(rsw_menu);
	rsw_menu = null;
}

function rsw__resize() {
	rsw_hideCM();
}

// ---- RapidSpellWInline: the checked text shown over its text box ----

function RapidSpellWInline(clientID, helperPageURL, textBoxID, multipleID, buttonID, checkText, resumeText, config) {
	this.clientID = clientID;
	this.textBoxID = textBoxID;
	this.multipleID = multipleID;
	this.buttonID = buttonID;
	this.checkText = checkText;
	this.resumeText = resumeText;
	this.state = 'edit';
	this.ignored = [];
	this.checker = new RapidSpellCheckerClient(helperPageURL);
	this.checker.config = config;
	this.overlay = null;
}

RapidSpellWInline.prototype.OnSpellButtonClicked = function () {
	var self = this;
	if (this.state == 'overlay') {
		this.resume();
		this.notifyDone();
		return;
	}
	var tb = document.getElementById(this.textBoxID);
	if (!tb) { alert('Error: element ' + this.textBoxID + ' does not exist, check TextComponentName.'); return; }
	this.checker.check(tb.value, this.ignored, function (html, n) { self.show(html); self.notifyDone(); });
};

RapidSpellWInline.prototype.notifyDone = function () {
	if (this.multipleID && window[this.multipleID + '_NotifyDone']) window[this.multipleID + '_NotifyDone'](true);
};

RapidSpellWInline.prototype.setButton = function (label) {
	var b = document.getElementById(this.buttonID);
	if (b) b.value = label;
};

RapidSpellWInline.prototype.show = function (html) {
	var tb = document.getElementById(this.textBoxID);
	var editor = rsw_findTB(this.textBoxID);
	if (editor && editor.ifDoc) {
		// A RapidSpellWInlineTextBox shows the marks in its own editor.
		editor.mark(html, this);
	} else {
		var o = document.createElement('div');
		o.className = 'rs_overlay';
		o.style.width = tb.offsetWidth + 'px';
		o.style.height = tb.offsetHeight + 'px';
		o.innerHTML = html;
		o.rsw_owner = this;
		tb.parentNode.insertBefore(o, tb);
		tb.style.display = 'none';
		this.overlay = o;
	}
	this.state = 'overlay';
	this.setButton(this.resumeText);
};

RapidSpellWInline.prototype.resume = function () {
	var editor = rsw_findTB(this.textBoxID);
	if (this.overlay) {
		this.overlay.parentNode.removeChild(this.overlay);
		document.getElementById(this.textBoxID).style.display = '';
		this.overlay = null;
	} else if (editor && editor.ifDoc) {
		editor.unmarkAll();
	}
	rsw_hideCM();
	this.state = 'edit';
	this.setButton(this.checkText);
};

RapidSpellWInline.prototype.textChanged = function () {
	if (this.overlay) document.getElementById(this.textBoxID).value = rsw_textOf(this.overlay);
	else if (rsw_findTB(this.textBoxID)) rsw_findTB(this.textBoxID).textChanged();
};

RapidSpellWInline.prototype.ignoreAll = function (word) {
	this.ignored.push(word);
	rsw_unmark(this.overlay || rsw_findTB(this.textBoxID).ifDoc.body, word);
};

// ---- RSWITextBox: the editable iframe of a RapidSpellWInlineTextBox ----

function rsw_addTBConfig(config) {
	rsw_tbConfigs.push(config);
}

function rsw_findTB(shadowID) {
	for (var i = 0; i < rsw_tbs.length; i++)
		if (rsw_tbs[i].shadowTB && rsw_tbs[i].shadowTB.id == shadowID) return rsw_tbs[i];
	return null;
}

function RSWITextBox(clientID) {
	this.clientID = clientID;
	this.shadowTB = document.getElementById(clientID);
	this.iframe = document.getElementById(clientID + '_IF');
	this.ifDoc = null;
	rsw_tbs.push(this);
}

RSWITextBox.prototype.init = function () {
	var config = null;
	for (var i = 0; i < rsw_tbConfigs.length; i++)
		if (rsw_tbConfigs[i].values[0] == this.iframe.id) config = rsw_tbConfigs[i];
	var settings = {};
	for (var j = 0; config && j < config.keys.length; j++) settings[config.keys[j]] = config.values[j];
	var css = "<link rel='stylesheet' type='text/css' href='" + rsw_rs_styleURL + "'>";
	if (settings.CssSheetURL) css += "<link rel='stylesheet' type='text/css' href='" + settings.CssSheetURL + "'>";
	this.ifDoc = this.iframe.contentWindow.document;
	this.ifDoc.open();
	this.ifDoc.write('<html><head>' + css + '</head><body></body></html>');
	this.ifDoc.close();
	var targets = { iframe: this.iframe, ifDoc: this.ifDoc };
	for (var key in settings) {
		var path = key.split('.');
		if (path.length < 2 || !targets[path[0]]) continue;
		var obj = targets[path[0]];
		for (var k = 1; k < path.length - 1; k++) obj = obj[path[k]];
		// Style values come quoted for evaluation, e.g. "'21px'".
		obj[path[path.length - 1]] = eval(settings[key]);
	}
	this.multiline = settings.multiline != 'false';
	this.ifDoc.body.contentEditable = settings.enabled != 'false';
	var self = this;
	var win = this.iframe.contentWindow;
	win.rsw_showMenu = function (s, span, ev) { rsw_showMenu(s, span, ev); };
	this.ifDoc.onclick = function (ev) {
		var t = ev.target;
		if (t.className != 'rs_err_hl' && (!t.parentNode || t.parentNode.className != 'rs_err_hl')) rsw_hideCM();
	};
	this.ifDoc.body.oninput = function () { self.textChanged(); };
	this.ifDoc.onkeydown = function (ev) { if (!self.multiline && ev.keyCode == 13) { ev.preventDefault(); } };
	this.updateIframe();
};

// Fills the editor from the hidden text box (after its text was set from outside).
RSWITextBox.prototype.updateIframe = function () {
	if (!this.ifDoc) return;
	this.ifDoc.body.textContent = this.shadowTB.value;
};

RSWITextBox.prototype.textChanged = function () {
	this.shadowTB.value = rsw_textOf(this.ifDoc.body).replace(/\u00a0/g, ' ');
};

RSWITextBox.prototype.mark = function (html, owner) {
	this.ifDoc.body.innerHTML = html;
	this.ifDoc.body.rsw_owner = owner;
};

RSWITextBox.prototype.unmarkAll = function () {
	this.updateIframe();
};

// Runs on page load (rsw_TB_includes): sets up the editors, then the queued start-up handlers.
function rsw__init() {
	for (var i = 0; i < rsw_tbs.length; i++) rsw_tbs[i].init();
	for (var j = 0; j < rsw_aux_oninit_handlers.length; j++) eval(rsw_aux_oninit_handlers[j]);
	var form = document.forms[0];
	if (form && rsw_tbs.length > 0) {
		var oldSubmit = form.onsubmit;
		form.onsubmit = function () {
			for (var k = 0; k < rsw_tbs.length; k++) if (rsw_tbs[k].ifDoc) rsw_tbs[k].textChanged();
			return oldSubmit ? oldSubmit.apply(this, arguments) : true;
		};
	}
}
