// The screens' shared script, loaded by Pages/Pages/Shared/_Layout.cshtml (plain JavaScript, no library).
//
// 1. An input marked data-encrypt (the login's password) is encrypted before its form posts, in
//    Common.Encrypt's scheme, so that Common.DecryptStringAES gives back what was typed.
// 2. A control marked data-handler="Name" calls the page's JSON handler OnPostName (?handler=Name of
//    the page), with the form's antiforgery token in the RequestVerificationToken header:
//    - when: a button or link on click, any other control on change; data-on="load" when the page
//      opens, or names another event; data-from="Field" when that field (id or name) changes, for a
//      second handler of one select (the control is then a hidden input without a name);
//    - the body: the named fields of the control's form as one JSON object (a checkbox true/false, a
//      multiple select a list, every other value as its text); a field with data-key="K" goes under K
//      too (several keys space-separated; "A.B" puts it in the member B of the object A), and the
//      control's own value (or its data-from field's) goes under its data-key last; the fields inside
//      an element data-rows="Key" go as the list Key, one object a row (each data-row element, else
//      each table row, a row with nothing filled in left out), named without their "List[i]." prefix;
//      a control inside a data-row also sends its own row's fields; data-body="Key" sends the member
//      Key alone, data-body="A B" the list [A, B] of those members as lists ("." names the form's own
//      fields, an object goes as a list of one);
//    - the answer: a link opens; each element that data-target names (ids or names, space-separated)
//      shows it, or its member that the element's data-field names ("A.B" reaches into A, "0.B" into
//      a list's first record; a JSON text is read): a select takes a value/text list (or option
//      markup) as its options, a checkbox a true/false, another input a value, any other element a
//      record list as a table (in a data-rows grid with a field a value, so that the rows go back as
//      its list, and each row the buttons of the grid's <template>, which send their row's fields),
//      its messages (Message, ErrorMessage, Tempvalue...), or shows itself for true; with no target it
//      is shown after the control.
// 3. data-method="get" on such a control sends that body as the query string of a GET to ?handler=Name
//    (a list's records as Key[i].Field, an object's members as A.B); data-method="form" posts the form's
//    fields, files included, as multipart/form-data (the antiforgery token as its field), the body's
//    data-keys added as fields. An answer that is a file (Content-Disposition: attachment, or neither
//    JSON, HTML nor text) is downloaded under its name; any other answer is shown as above.
//    data-text="Name" (a second name for a second parameter) sends that body as one JSON text under
//    Name too, as a query value or form field, for the handlers that parse one text (string str).
// 4. An answer (or its data-field member) that is HTML markup, as a partial view's fragment, is placed as
//    markup in its target; a whole HTML page replaces the screen.
(function (global) {
    'use strict';

    // Common.Encrypt: AES-CBC with PKCS#7 padding; the key is SHA-256 of the key text, the IV the first
    // 16 bytes of SHA-256 of the key; the result is Base64 of IV + cipher text (UTF-8 plain text).
    var encryptionKey = 'YOUR_ENCRYPTION_KEY';

    async function encryptString(plainText) {
        var subtle = global.crypto.subtle;
        var keyBytes = new Uint8Array(await subtle.digest('SHA-256', new TextEncoder().encode(encryptionKey)));
        var iv = new Uint8Array(await subtle.digest('SHA-256', keyBytes)).slice(0, 16);
        var key = await subtle.importKey('raw', keyBytes, { name: 'AES-CBC' }, false, ['encrypt']);
        var cipher = new Uint8Array(await subtle.encrypt({ name: 'AES-CBC', iv: iv }, key, new TextEncoder().encode(plainText)));
        var text = '';
        iv.forEach(function (b) { text += String.fromCharCode(b); });
        cipher.forEach(function (b) { text += String.fromCharCode(b); });
        return global.btoa(text);
    }
    global.encryptString = encryptString;

    if (typeof global.document === 'undefined') return;
    var document = global.document;

    document.addEventListener('submit', function (event) {
        var form = event.target;
        var inputs = form.querySelectorAll('input[data-encrypt]');
        if (!inputs.length || form.dataset.encrypted === 'true') return;
        event.preventDefault();
        Promise.all(Array.prototype.map.call(inputs, function (input) {
            return input.value ? encryptString(input.value).then(function (cipher) { input.value = cipher; }) : null;
        })).then(function () {
            var submitter = event.submitter;
            if (submitter && submitter.name) {
                var pressed = document.createElement('input');
                pressed.type = 'hidden';
                pressed.name = submitter.name;
                pressed.value = submitter.value;
                form.appendChild(pressed);
            }
            form.dataset.encrypted = 'true';
            form.submit();
        });
    }, true);

    function fieldValue(el) {
        if (el.type === 'checkbox') return el.checked;
        if (el.tagName === 'SELECT' && el.multiple) {
            return Array.prototype.filter.call(el.options, function (o) { return o.selected; }).map(function (o) { return o.value; });
        }
        return el.value;
    }

    // The named fields as one object: the hidden "false" that asp-for writes after a checkbox is left out.
    function collect(fields, keyOf) {
        var body = {}, checkboxes = {};
        fields.forEach(function (el) {
            var name = el.name;
            if (!name || name === '__RequestVerificationToken' || /^(file|submit|button|reset|image)$/.test(el.type)) return;
            if ((el.type === 'radio' && !el.checked) || (el.type === 'hidden' && checkboxes[name])) return;
            if (el.type === 'checkbox') checkboxes[name] = true;
            var value = fieldValue(el);
            body[keyOf(name)] = value;
            if (el.dataset.key) el.dataset.key.split(/\s+/).forEach(function (key) { put(body, key, value); });
        });
        return body;
    }

    // A key "A.B" puts the value in the member B of the object A.
    function put(body, key, value) {
        var path = key.split('.');
        var last = path.pop();
        path.forEach(function (part) { body = body[part] && typeof body[part] === 'object' ? body[part] : (body[part] = {}); });
        body[last] = value;
    }

    function fieldsOf(scope) {
        return Array.prototype.slice.call(scope.querySelectorAll('input,select,textarea'));
    }

    function rowKey(name) {
        return name.replace(/^.*\]\./, '');
    }

    function rowsOf(grid) {
        var rows = grid.querySelectorAll('[data-row]');
        if (!rows.length) rows = grid.querySelectorAll('tr');
        return Array.prototype.filter.call(rows, function (row) { return row.querySelector('[name]'); })
            .map(function (row) { return collect(fieldsOf(row), rowKey); })
            .filter(function (row) { return Object.keys(row).some(function (k) { return typeof row[k] !== 'boolean' && String(row[k]) !== ''; }); });
    }

    function bodyOf(control) {
        var scope = control.form || control.closest('form') || document;
        var body = collect(fieldsOf(scope).filter(function (el) { return !el.closest('[data-rows]'); }), function (name) { return name; });
        scope.querySelectorAll('[data-rows]').forEach(function (grid) { body[grid.dataset.rows] = rowsOf(grid); });
        var row = control.closest('[data-row]');
        if (row) Object.assign(body, collect(fieldsOf(row), rowKey));
        var source = control.dataset.from ? fieldNamed(control.dataset.from) : control;
        if (control.dataset.key && source) control.dataset.key.split(/\s+/).forEach(function (key) {
            put(body, key, isClicked(source) ? source.getAttribute('value') : fieldValue(source));
        });
        if (!control.dataset.body) return body;
        var members = control.dataset.body.split(/\s+/).map(function (key) { return key === '.' ? body : body[key]; });
        return members.length === 1 ? members[0] : members.map(function (m) { return Array.isArray(m) ? m : [m]; });
    }

    function fieldNamed(idOrName) {
        return document.getElementById(idOrName) || document.getElementsByName(idOrName)[0];
    }

    // The member of an object answer by name, whatever its case ("A.B": the member B of its member A;
    // "0.B": the member B of a list's first record).
    function member(answer, name) {
        return name.split('.').reduce(function (value, part) {
            if (Array.isArray(value) && /^\d+$/.test(part)) return value[Number(part)];
            if (!value || typeof value !== 'object' || Array.isArray(value)) return value === answer ? answer : undefined;
            var key = Object.keys(value).filter(function (k) { return k.toLowerCase() === part.toLowerCase(); })[0];
            return key === undefined ? undefined : value[key];
        }, answer);
    }

    function messagesOf(answer) {
        return Object.keys(answer).filter(function (k) {
            var v = answer[k];
            return /message|msg|tempvalue/i.test(k) && typeof v === 'string' && v.trim() !== '' && isNaN(Number(v));
        }).map(function (k) { return answer[k]; });
    }

    function cellText(value) {
        return value === null || value === undefined ? '' : typeof value === 'object' ? JSON.stringify(value) : String(value);
    }

    // A record list as a table; in a data-rows grid each value is a field named after its column, so the
    // rows can be changed and go back as that grid's list.
    function table(records, editable, actions) {
        var result = document.createElement('table');
        result.className = 'table table-bordered';
        var columns = [];
        records.forEach(function (r) { Object.keys(r).forEach(function (k) { if (columns.indexOf(k) < 0) columns.push(k); }); });
        var head = result.createTHead().insertRow();
        columns.forEach(function (c) { head.appendChild(document.createElement('th')).textContent = c; });
        var body = result.createTBody();
        records.forEach(function (r) {
            var row = body.insertRow();
            if (actions) row.setAttribute('data-row', '');
            columns.forEach(function (c) {
                var cell = row.insertCell();
                if (!editable) return void (cell.textContent = cellText(r[c]));
                var input = cell.appendChild(document.createElement('input'));
                input.name = c;
                if (typeof r[c] === 'boolean') { input.type = 'checkbox'; input.checked = r[c]; }
                else input.value = cellText(r[c]);
            });
            if (actions) row.insertCell().appendChild(actions.content.cloneNode(true));
        });
        return result;
    }

    function fillSelect(select, items) {
        var first = select.options[0];
        var keep = first && (first.value === '' || first.value === '0') ? first : null;
        select.innerHTML = '';
        if (keep) select.appendChild(keep);
        (Array.isArray(items) ? items : []).forEach(function (item) {
            var option = document.createElement('option');
            if (item && typeof item === 'object') {
                var keys = Object.keys(item);
                var value = member(item, 'value'), text = member(item, 'text');
                option.value = cellText(value !== undefined ? value : item[keys[0]]);
                option.textContent = cellText(text !== undefined ? text : item[keys[1] || keys[0]]);
            } else {
                option.value = option.textContent = cellText(item);
            }
            select.appendChild(option);
        });
    }

    function show(place, answer) {
        if (typeof answer === 'string' && place.tagName !== 'INPUT' && place.tagName !== 'TEXTAREA') answer = parse(answer);
        if (place.tagName === 'SELECT') {
            if (answer && typeof answer === 'object' && !Array.isArray(answer)) answer = [answer];
            if (typeof answer === 'string' && /<option/i.test(answer)) place.innerHTML = answer;
            else if (Array.isArray(answer) || answer === '' || answer === null) fillSelect(place, answer);
            else place.value = cellText(answer);
        } else if (place.type === 'checkbox') {
            place.checked = answer === true || answer === 'true';
        } else if (/^(INPUT|TEXTAREA)$/.test(place.tagName)) {
            place.value = cellText(answer);
        } else if (typeof answer === 'boolean') {
            place.hidden = !answer;
        } else if (typeof answer === 'string' && /^\s*<[a-z!]/i.test(answer)) {
            place.innerHTML = answer;
        } else {
            var actions = 'rows' in place.dataset ? place.querySelector('template') : null;
            place.innerHTML = '';
            if (Array.isArray(answer) && answer.length && answer.every(function (r) { return r && typeof r === 'object'; })) {
                place.appendChild(table(answer, 'rows' in place.dataset, actions));
            } else if (Array.isArray(answer)) {
                place.textContent = answer.map(cellText).join(', ');
            } else if (answer && typeof answer === 'object') {
                var messages = messagesOf(answer);
                if (messages.length) place.textContent = messages.join(' ');
                else place.appendChild(table([answer]));
            } else {
                place.textContent = cellText(answer);
            }
            if (actions) place.insertBefore(actions, place.firstChild);
        }
    }

    function placesOf(control) {
        var places = (control.dataset.target || '').split(/\s+/).filter(Boolean).map(fieldNamed).filter(Boolean);
        if (places.length) return places;
        if (!control.answerPlace) {
            control.answerPlace = document.createElement('div');
            control.answerPlace.className = 'handler-answer';
            control.insertAdjacentElement('afterend', control.answerPlace);
        }
        return [control.answerPlace];
    }

    // A JSON text, or rows joined without their brackets (clConn.DataTableToJSON), or the text itself.
    function parse(text) {
        try { return JSON.parse(text); } catch (e) { }
        try { return /^\s*\{/.test(text) ? JSON.parse('[' + text + ']') : text; } catch (e) { return text; }
    }

    // The body as name/value pairs, as model binding reads them: a list's records as Key[i].Field, an
    // object's members as A.B, a list of values as one pair a value.
    function pairsOf(value, prefix, pairs) {
        if (Array.isArray(value)) {
            var records = value.some(function (v) { return v && typeof v === 'object'; });
            value.forEach(function (v, i) { pairsOf(v, records ? prefix + '[' + i + ']' : prefix, pairs); });
        } else if (value && typeof value === 'object') {
            Object.keys(value).forEach(function (k) { pairsOf(value[k], prefix ? prefix + '.' + k : k, pairs); });
        } else if (prefix) {
            pairs.push([prefix, value === null || value === undefined ? '' : String(value)]);
        }
        return pairs;
    }

    // The body's pairs, and under each name of data-text the body as one JSON text.
    function textPairsOf(control, body) {
        var texts = (control.dataset.text || '').split(/\s+/).filter(Boolean);
        return pairsOf(body, '', []).concat(texts.map(function (name) { return [name, JSON.stringify(body === undefined ? null : body)]; }));
    }

    function requestOf(control, url, token) {
        var method = control.dataset.method, body = bodyOf(control);
        if (method === 'get') {
            textPairsOf(control, body).forEach(function (p) { url.searchParams.delete(p[0]); });
            textPairsOf(control, body).forEach(function (p) { url.searchParams.append(p[0], p[1]); });
            return { method: 'GET' };
        }
        if (method === 'form') {
            var data = new FormData();
            textPairsOf(control, body).forEach(function (p) { data.append(p[0], p[1]); });
            fieldsOf(control.form || control.closest('form') || document).forEach(function (el) {
                if (el.type === 'file' && el.name) Array.prototype.forEach.call(el.files, function (f) { data.append(el.name, f); });
            });
            data.append('__RequestVerificationToken', token);
            return { method: 'POST', body: data };
        }
        return {
            method: 'POST',
            headers: { 'Content-Type': 'application/json', 'RequestVerificationToken': token },
            body: JSON.stringify(body === undefined ? null : body)
        };
    }

    // A file answer is saved under the name its Content-Disposition gives.
    async function download(response) {
        var disposition = response.headers.get('Content-Disposition') || '';
        var name = /filename\*=UTF-8''([^;]+)/i.exec(disposition) || /filename="?([^";]+)"?/i.exec(disposition);
        var link = document.createElement('a');
        link.href = URL.createObjectURL(await response.blob());
        link.download = name ? decodeURIComponent(name[1]) : 'download';
        document.body.appendChild(link);
        link.click();
        link.remove();
    }

    function isFile(response) {
        var type = response.headers.get('Content-Type') || '';
        return /attachment/i.test(response.headers.get('Content-Disposition') || '') || (type !== '' && !/json|html|^text\//i.test(type));
    }

    async function callHandler(control) {
        var url = new URL(global.location.href);
        url.searchParams.set('handler', control.dataset.handler);
        var scope = control.form || control.closest('form') || document;
        var token = scope.querySelector('input[name="__RequestVerificationToken"]') || document.querySelector('input[name="__RequestVerificationToken"]');
        var request = requestOf(control, url, token ? token.value : '');
        var response = await global.fetch(url.toString(), request);
        if (response.ok && isFile(response)) return download(response);
        var text = await response.text();
        if (response.redirected) {
            global.location.assign(response.url);
            return;
        }
        if (!response.ok) {
            placesOf(control).forEach(function (place) { show(place, 'Request failed (' + response.status + ')'); });
            return;
        }
        if (/text\/html/.test(response.headers.get('Content-Type') || '') && /^\s*<(!doctype|html)/i.test(text)) {
            document.open();
            document.write(text);
            document.close();
            return;
        }
        var answer = parse(text);
        if (typeof answer === 'string') answer = parse(answer);
        if (typeof answer === 'string' && /^(https?:\/\/|\/)/i.test(answer)) {
            if (!global.open(answer, '_blank')) global.location.assign(answer);
            return;
        }
        placesOf(control).forEach(function (place) {
            show(place, place.dataset.field ? member(answer, place.dataset.field) : answer);
        });
    }
    global.callHandler = callHandler;

    function isClicked(el) {
        return /^(BUTTON|A)$/.test(el.tagName) || /^(button|submit|image)$/.test(el.type);
    }

    function listen(event) {
        var field = event.target;
        if (event.type === 'change' && (field.id || field.name)) {
            document.querySelectorAll('[data-handler][data-from]').forEach(function (control) {
                if (control.dataset.from === field.id || control.dataset.from === field.name) callHandler(control);
            });
        }
        var control = field.closest && field.closest('[data-handler]');
        if (!control || control.dataset.from) return;
        var on = control.dataset.on || (isClicked(control) ? 'click' : 'change');
        if (on !== event.type) return;
        if (event.type === 'click') event.preventDefault();
        callHandler(control);
    }

    ['click', 'change', 'input'].forEach(function (type) { document.addEventListener(type, listen); });
    document.addEventListener('DOMContentLoaded', function () {
        document.querySelectorAll('[data-handler][data-on="load"]').forEach(function (control) { callHandler(control); });
    });
})(typeof window !== 'undefined' ? window : globalThis);
