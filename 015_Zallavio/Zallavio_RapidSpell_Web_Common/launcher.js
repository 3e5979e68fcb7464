// RapidSpell Web: the client side of RapidSpellWebLauncher. The page creates one
// RSWL_<ClientID> = new RapidSpellWebLauncher(...) per launcher, next to its text component
// interface object rsTCInt<ClientID> (getText/setText).
function RapidSpellWebLauncher(clientID, rapidSpellWebPage, spellCheckText, windowWidth, windowHeight, fields) {
	this.clientID = clientID;
	this.rapidSpellWebPage = rapidSpellWebPage;
	this.spellCheckText = spellCheckText;
	this.windowWidth = windowWidth;
	this.windowHeight = windowHeight;
	this.fields = fields;
}

// Posts the text and the launcher's settings to the RapidSpellWeb page: in 'popup' mode into
// the window 'rspellwin' (or, when RapidSpellWebMultiple moves on to its next text box, into
// that window's hidden addWordFrame, which updates the open dialog), else in this window.
RapidSpellWebLauncher.prototype.OnSpellButtonClicked = function () {
	var interfaceObject = 'rsTCInt' + this.clientID;
	var values = { textToCheck: window[interfaceObject].getText(), InterfaceObject: interfaceObject };
	for (var i = 0; i < this.fields.keys.length; i++) values[this.fields.keys[i]] = this.fields.values[i];
	var action = rsw_absoluteURL(this.rapidSpellWebPage);
	if (values.mode != 'popup') {
		rsw_postFields(document, action, values);
		return;
	}
	var win = window.open('', 'rspellwin', 'resizable=yes,scrollbars=auto,dependent=yes,toolbar=no,left=100,top=100,status=no,location=no,menubar=no,width=' +
		this.windowWidth + ',height=' + this.windowHeight);
	var doc;
	if (typeof(rsw_mult_use_update) != 'undefined' && rsw_mult_use_update && win.frames['addWordFrame']) {
		values.UseUpdate = 'true';
		doc = win.frames['addWordFrame'].document;
	} else {
		doc = win.document;
		doc.open();
		doc.write("<html><body><font face='arial, helvetica' size=2>" + this.spellCheckText + "</font></body></html>");
		doc.close();
	}
	rsw_postFields(doc, action, values);
	win.focus();
};

function rsw_absoluteURL(url) {
	var a = document.createElement('a');
	a.href = url;
	return a.href;
}

function rsw_postFields(doc, action, values) {
	var form = doc.createElement('form');
	form.method = 'post';
	form.action = action;
	for (var name in values) {
		var input = doc.createElement('input');
		input.type = 'hidden';
		input.name = name;
		input.value = values[name];
		form.appendChild(input);
	}
	(doc.body || doc.documentElement).appendChild(form);
	form.submit();
}

// For TextComponentInterface=Automatic: a text box's value, or else the element's HTML.
function RSAutomaticInterface(tbElementName) {
	this.tbName = tbElementName;
	this.getText = function () {
		var el = document.getElementById(this.tbName);
		if (!el) { alert('Error: element ' + this.tbName + ' does not exist, check TextComponentName.'); return ''; }
		return (typeof(el.value) == 'string') ? el.value : el.innerHTML;
	};
	this.setText = function (text) {
		var el = document.getElementById(this.tbName);
		if (!el) return;
		if (typeof(el.value) == 'string') el.value = text; else el.innerHTML = text;
	};
}
