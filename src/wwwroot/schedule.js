/*
 * Browser script of the scheduler (window.sfBlazor.Schedule). The C# renders every view, but the
 * appointments of the Day/Week/WorkWeek, Month, Timeline and TimelineYear views come out hidden
 * with data-* hints only; this script places and reveals them (dataReady), sizes the content area,
 * keeps the headers in step with the scrolled content, shows and hides the quick, "+N more" and
 * header calendar popups, and turns the user's clicks, drags, resizes and keys into calls of the
 * component's [JSInvokable] methods.
 *
 * Dates: data-date, data-start and data-end hold the wall-clock time written as if it were UTC, in
 * milliseconds. They are read with UTC arithmetic and sent back as ISO text without a zone.
 */
(function () {
    'use strict';

    var sf = window.sfBlazor = window.sfBlazor || {};
    var DAY = 86400000;
    var EVENT_HEIGHT = 22;
    var ALL_DAY_ROWS = 3;
    var CELL_WIDTH = 50;
    var CELL_SELECTOR = 'td.e-work-cells[data-date], td.e-all-day-cells[data-date]';
    var LIST_VIEWS = '.e-agenda-view, .e-month-agenda-view, .e-year-view';
    var instances = {};
    var webMcpNames = {};
    var agendaCounts = {};

    // ------------------------------------------------------------------ dates and small helpers

    function parseWall(value) {
        if (value == null || value === '') { return null; }
        if (typeof value === 'number') { return value; }
        var m = /^(\d{4})-(\d{2})-(\d{2})(?:[T ](\d{2}):(\d{2})(?::(\d{2}))?)?/.exec(String(value));
        return m ? Date.UTC(+m[1], +m[2] - 1, +m[3], +(m[4] || 0), +(m[5] || 0), +(m[6] || 0)) : null;
    }

    function iso(ms) { return new Date(ms).toISOString().slice(0, 19); }

    function dayOf(ms) { return ms - (((ms % DAY) + DAY) % DAY); }

    function timeOfDay(text) {
        var p = String(text || '0:0').split(':');
        return ((+p[0] || 0) * 60 + (+p[1] || 0)) * 60000;
    }

    function num(value) { return value == null || value === '' ? null : +value; }

    function groupOf(el) { return el ? num(el.getAttribute('data-group-index')) : null; }

    function unit(value) { return /^\d+(\.\d+)?$/.test(String(value)) ? value + 'px' : value; }

    function toArray(list) { return Array.prototype.slice.call(list || []); }

    function rectOf(el) { return el.getBoundingClientRect(); }

    function unionRect(elements) {
        var r = null;
        elements.forEach(function (el) {
            var b = rectOf(el);
            r = r ? { left: Math.min(r.left, b.left), top: Math.min(r.top, b.top), right: Math.max(r.right, b.right), bottom: Math.max(r.bottom, b.bottom) } :
                { left: b.left, top: b.top, right: b.right, bottom: b.bottom };
        });
        if (r) { r.width = r.right - r.left; r.height = r.bottom - r.top; }
        return r;
    }

    function mouse(e) {
        e = e || {};
        return {
            detail: e.detail || 0, screenX: e.screenX || 0, screenY: e.screenY || 0, clientX: e.clientX || 0, clientY: e.clientY || 0,
            offsetX: e.offsetX || 0, offsetY: e.offsetY || 0, pageX: e.pageX || 0, pageY: e.pageY || 0,
            movementX: e.movementX || 0, movementY: e.movementY || 0, button: e.button || 0, buttons: e.buttons || 0,
            ctrlKey: !!e.ctrlKey, shiftKey: !!e.shiftKey, altKey: !!e.altKey, metaKey: !!e.metaKey, type: e.type || 'click'
        };
    }

    function call(s, name) {
        var args = toArray(arguments).slice(2);
        if (!s || !s.ref) { return Promise.resolve(null); }
        return s.ref.invokeMethodAsync.apply(s.ref, [name].concat(args)).catch(function (err) {
            console.warn('schedule: ' + name + ' failed', err);
            return null;
        });
    }

    function download(blob, fileName) {
        var url = URL.createObjectURL(blob);
        var a = document.createElement('a');
        a.href = url;
        a.download = fileName;
        a.style.display = 'none';
        document.body.appendChild(a);
        a.click();
        setTimeout(function () { URL.revokeObjectURL(url); a.remove(); }, 1000);
    }

    // ------------------------------------------------------------------ the view being shown

    function viewName(s) { return (s.view && s.view.option) || (s.opts && s.opts.currentView) || 'Week'; }

    function isVertical(s) { var v = viewName(s); return v === 'Day' || v === 'Week' || v === 'WorkWeek'; }

    function isTimeline(s) { return /^Timeline(Day|Week|WorkWeek|Month)$/.test(viewName(s)); }

    function timeScaleOn(s) { return !(s.view && s.view.timeScale && s.view.timeScale.enable === false); }

    function isTimedView(s) {
        var v = viewName(s);
        return timeScaleOn(s) && (isVertical(s) || v === 'TimelineDay' || v === 'TimelineWeek' || v === 'TimelineWorkWeek');
    }

    function slotMs(s) {
        var t = s.view && s.view.timeScale;
        var interval = (t && t.interval) || 60;
        var count = (t && t.slotCount) || 2;
        return interval / count * 60000;
    }

    function viewEl(s) { return s.el.querySelector('.e-table-container'); }

    function contentWrap(s) { var v = viewEl(s); return v ? v.querySelector('.e-content-wrap') : null; }

    function workCells(s) { var v = viewEl(s); return v ? toArray(v.querySelectorAll('td.e-work-cells[data-date]')) : []; }

    function allDayCells(s) { var v = viewEl(s); return v ? toArray(v.querySelectorAll('td.e-all-day-cells[data-date]')) : []; }

    // Start, end, all-day flag and group of a cell, as the C# CellClickEventArgs wants them.
    function cellRange(s, td) {
        var start = +td.getAttribute('data-date');
        var timed = !td.classList.contains('e-all-day-cells') && isTimedView(s);
        var len = DAY;
        if (timed) {
            len = slotMs(s);
            if (isTimeline(s)) {
                var next = td.nextElementSibling, prev = td.previousElementSibling, d = 0;
                if (next && next.hasAttribute('data-date')) { d = +next.getAttribute('data-date') - start; }
                if (!(d > 0 && d <= DAY) && prev && prev.hasAttribute('data-date')) { d = start - +prev.getAttribute('data-date'); }
                if (d > 0 && d <= DAY) { len = d; }
            }
        }
        return { start: start, end: start + len, isAllDay: !timed || len >= DAY, group: groupOf(td) };
    }

    function rangeOf(s, cells) {
        if (!cells || !cells.length) { return null; }
        var r = null;
        cells.forEach(function (td) {
            var c = cellRange(s, td);
            if (!r) { r = c; } else { r = { start: Math.min(r.start, c.start), end: Math.max(r.end, c.end), isAllDay: r.isAllDay, group: r.group }; }
        });
        return r;
    }

    function cellArgs(r) {
        return r ? { startTime: iso(r.start), endTime: iso(r.end), isAllDay: r.isAllDay, groupIndex: r.group || 0 } : null;
    }

    function cellAt(s, x, y) {
        var list = document.elementsFromPoint ? document.elementsFromPoint(x, y) : [document.elementFromPoint(x, y)];
        for (var i = 0; i < list.length; i++) {
            var c = list[i] && list[i].closest ? list[i].closest(CELL_SELECTOR) : null;
            if (c && s.el.contains(c)) { return c; }
        }
        return null;
    }

    // The time under a point: the cell's start plus the fraction of the cell the point is at (for
    // time slots), or the cell's start (for day cells).
    function timeAt(s, x, y) {
        var c = cellAt(s, x, y);
        if (!c) { return null; }
        var r = cellRange(s, c);
        var raw = r.start;
        var timed = !r.isAllDay;
        if (timed) {
            var b = rectOf(c);
            var f = isTimeline(s) ? (x - b.left) / (b.width || 1) : (y - b.top) / (b.height || 1);
            raw = r.start + Math.max(0, Math.min(1, f)) * (r.end - r.start);
        }
        return { cell: c, raw: raw, start: r.start, end: r.end, timed: timed, group: r.group || 0, allDayCell: c.classList.contains('e-all-day-cells') };
    }

    function intervalMinutes(s) { return isTimedView(s) ? slotMs(s) / 60000 : 1440; }

    function appGroup(app) {
        var g = groupOf(app);
        if (g == null) { g = groupOf(app.closest('[data-group-index]')); }
        return g || 0;
    }

    function visibleApp(s, guid, preferred) {
        if (preferred && preferred.isConnected && preferred.getAttribute('data-guid') === guid && preferred.offsetParent) { return preferred; }
        var list = toArray(s.el.querySelectorAll('[data-guid="' + guid + '"]'));
        for (var i = 0; i < list.length; i++) { if (list[i].offsetParent) { return list[i]; } }
        return list[0] || null;
    }

    // ------------------------------------------------------------------ placing appointments

    function reveal(el) {
        el.classList.remove('e-hidden-event');
        el.classList.remove('e-hidden');
        if (el.style.display === 'none') { el.style.display = ''; }
    }

    // Places an absolutely positioned element at client coordinates, measured against the box it
    // is positioned in, so the result holds whatever element the views wrap it in.
    function placeAt(el, x, y, w, h) {
        el.style.position = 'absolute';
        var cb = el.offsetParent;
        if (!cb) { return; }
        var r = rectOf(cb);
        el.style.left = (x - r.left - cb.clientLeft + cb.scrollLeft) + 'px';
        el.style.top = (y - r.top - cb.clientTop + cb.scrollTop) + 'px';
        if (w != null) { el.style.width = Math.max(w, 4) + 'px'; }
        if (h != null) { el.style.height = Math.max(h, 4) + 'px'; }
    }

    function cellsByGroup(cells) {
        var index = { all: [] };
        cells.forEach(function (td) {
            var item = { ms: +td.getAttribute('data-date'), td: td };
            index.all.push(item);
            var g = td.getAttribute('data-group-index');
            if (g != null) { (index[g] = index[g] || []).push(item); }
        });
        Object.keys(index).forEach(function (k) { index[k].sort(function (a, b) { return a.ms - b.ms; }); });
        return index;
    }

    // The cell a time falls in: the last cell starting at or before it, preferring a cell of the
    // same day.
    function findCell(index, group, ms) {
        var list = (group != null && index[group]) ? index[group] : index.all;
        var found = null;
        for (var i = 0; i < list.length; i++) {
            if (list[i].ms <= ms) { found = list[i]; } else { break; }
        }
        return found;
    }

    function cellLength(s, item, list) {
        if (!isTimedView(s)) { return DAY; }
        var i = list.indexOf(item);
        var next = list[i + 1];
        if (next && next.ms - item.ms > 0 && next.ms - item.ms <= DAY && next.td.parentElement === item.td.parentElement) { return next.ms - item.ms; }
        return slotMs(s);
    }

    function xAt(s, index, group, ms, isEnd) {
        var list = (group != null && index[group]) ? index[group] : index.all;
        var item = findCell(index, group, isEnd ? ms - 1 : ms);
        if (!item) { return list.length ? rectOf(list[0].td).left : 0; }
        var len = cellLength(s, item, list);
        var b = rectOf(item.td);
        return b.left + Math.max(0, Math.min(1, (ms - item.ms) / len)) * b.width;
    }

    function spanWidth(cell, count) {
        var w = 0, c = cell;
        for (var i = 0; i < count && c; c = c.nextElementSibling) {
            if (c.hasAttribute('data-date')) { w += rectOf(c).width; i++; }
        }
        return w;
    }

    function headerHeight(cell) {
        var h = cell.querySelector('.e-date-header');
        return h ? h.offsetHeight + 2 : 2;
    }

    // Day, Week and WorkWeek: timed appointments in td.e-day-wrapper columns.
    function layoutDayEvents(s) {
        var v = viewEl(s);
        if (!v) { return; }
        var wrappers = toArray(v.querySelectorAll('td.e-day-wrapper'));
        if (!wrappers.length) { return; }
        var cells = workCells(s);
        var slot = slotMs(s);
        wrappers.forEach(function (td, i) {
            var col = columnOf(s, td, cells, i);
            if (!col) { return; }
            toArray(td.querySelectorAll('.e-appointment, .e-block-appointment, .e-more-indicator')).forEach(function (app) {
                reveal(app);
                var top = col.top + (+app.getAttribute('data-top-start-duration') || 0) / slot * col.slotHeight;
                if (app.classList.contains('e-more-indicator')) {
                    placeAt(app, col.left + col.width - 26, top, null, null);
                    return;
                }
                var height = (+app.getAttribute('data-duration') || slot) / slot * col.slotHeight;
                var count = +app.getAttribute('data-columns-count') || 1;
                var index = +app.getAttribute('data-columns') || 0;
                var width = col.width * 0.92 / count;
                placeAt(app, col.left + index * width, top, width - 1, height - 1);
                placeBuffers(app, 60000 / slot * col.slotHeight, false);
            });
        });
    }

    // Buffer bands sit outside the appointment's box, before and after it, sized by their minutes:
    // above and below it in the day columns, left and right of it in the timeline rows.
    function placeBuffers(app, pxPerMinute, across) {
        toArray(app.querySelectorAll('.e-event-buffer')).forEach(function (buffer) {
            var px = (+buffer.getAttribute('data-buffer-duration') || 0) * pxPerMinute;
            buffer.style.position = 'absolute';
            buffer.style[across ? 'top' : 'left'] = '0';
            buffer.style[across ? 'bottom' : 'right'] = '0';
            buffer.style[across ? 'width' : 'height'] = px + 'px';
            buffer.style[across ? 'left' : 'top'] = buffer.classList.contains('e-event-buffer-before') ? (-px) + 'px' : '100%';
        });
    }

    // The rectangle of a day column: from its work cells when the wrapper says which day and
    // group it is, or from the wrapper cell itself.
    function columnOf(s, td, cells, index) {
        var date = num(td.getAttribute('data-date'));
        var group = groupOf(td);
        var own = [];
        if (date != null) {
            var day = dayOf(date);
            own = cells.filter(function (c) { return dayOf(+c.getAttribute('data-date')) === day && (group == null || groupOf(c) === group); });
        }
        if (!own.length) {
            var first = cells[0];
            if (!first) { return null; }
            var row = toArray(first.parentElement.children).filter(function (c) { return c.classList.contains('e-work-cells'); });
            var cell = row[index] || row[0];
            var t = rectOf(td);
            var fr = rectOf(cell);
            return { left: t.width ? t.left : fr.left, width: t.width || fr.width, top: fr.top, slotHeight: fr.height || 36 };
        }
        own.sort(function (a, b) { return +a.getAttribute('data-date') - +b.getAttribute('data-date'); });
        var f = rectOf(own[0]);
        var l = rectOf(own[own.length - 1]);
        return { left: f.left, width: f.width, top: f.top, slotHeight: own.length > 1 ? (l.bottom - f.top) / own.length : f.height };
    }

    // Day, Week and WorkWeek: the all-day row. The first call sizes the row, the second places.
    function layoutAllDay(s, place) {
        var v = viewEl(s);
        if (!v) { return; }
        var wrappers = toArray(v.querySelectorAll('td.e-all-day-appointment-wrapper'));
        var cells = allDayCells(s);
        if (!wrappers.length || !cells.length) { return; }
        var maxRow = -1;
        wrappers.forEach(function (td) {
            toArray(td.querySelectorAll('[data-row-index]')).forEach(function (app) { maxRow = Math.max(maxRow, +app.getAttribute('data-row-index') || 0); });
        });
        var rows = maxRow + 1;
        if (!s.allDayExpanded && rows > ALL_DAY_ROWS) { rows = ALL_DAY_ROWS + 1; }
        var height = Math.max(rows * EVENT_HEIGHT + 4, 26);
        if (!place) {
            cells.forEach(function (c) { c.style.height = height + 'px'; });
            return;
        }
        wrappers.forEach(function (td, i) {
            var date = td.getAttribute('data-date');
            var g = td.getAttribute('data-group-index');
            var cell = cells.filter(function (c) { return c.getAttribute('data-date') === date && c.getAttribute('data-group-index') === g; })[0] || cells[i];
            if (!cell) { return; }
            var b = rectOf(cell);
            toArray(td.querySelectorAll('.e-appointment, .e-block-appointment')).forEach(function (app) {
                reveal(app);
                var row = +app.getAttribute('data-row-index') || 0;
                var hidden = !s.allDayExpanded && row >= ALL_DAY_ROWS;
                app.style.display = hidden ? 'none' : 'block';
                if (hidden) { return; }
                var w = spanWidth(cell, +app.getAttribute('data-total-length') || 1);
                placeAt(app, b.left + 1, b.top + 2 + row * EVENT_HEIGHT, w - 3, EVENT_HEIGHT - 2);
            });
            toArray(td.querySelectorAll('.e-row-count-wrapper')).forEach(function (more) {
                more.style.display = s.allDayExpanded ? 'none' : 'block';
                if (!s.allDayExpanded) { placeAt(more, b.left + 1, b.top + 2 + ALL_DAY_ROWS * EVENT_HEIGHT, b.width - 3, EVENT_HEIGHT - 4); }
            });
        });
    }

    // Month, Timeline and TimelineYear: appointments in .e-appointment-container, placed over the
    // content cells they start in.
    function rowPlacements(s) {
        var cw = contentWrap(s);
        if (!cw) { return null; }
        var apps = toArray(cw.querySelectorAll('.e-appointment-container > .e-appointment, .e-appointment-container > .e-block-appointment, .e-appointment-container > .e-more-indicator'));
        if (!apps.length) { return null; }
        var index = cellsByGroup(toArray(cw.querySelectorAll('td.e-work-cells[data-date]')));
        var list = apps.map(function (app) {
            var g = groupOf(app);
            if (g == null) { g = groupOf(app.parentElement); }
            var start = num(app.getAttribute('data-start'));
            if (start == null) { start = num(app.getAttribute('data-date')); }
            var item = start == null ? null : findCell(index, g, start);
            return { app: app, group: g, start: start, cell: item ? item.td : null };
        });
        return { index: index, list: list };
    }

    function layoutRowEvents(s, placed) {
        if (!placed) { return; }
        var index = placed.index;
        var timed = isTimedView(s) && isTimeline(s);
        placed.list.forEach(function (p) {
            var app = p.app;
            reveal(app);
            if (!p.cell) { app.style.display = 'none'; return; }
            var b = rectOf(p.cell);
            var isMore = app.classList.contains('e-more-indicator');
            var end = num(app.getAttribute('data-end'));
            var x = b.left, w;
            if (timed && end != null && !isMore) {
                x = xAt(s, index, p.group, p.start, false);
                w = xAt(s, index, p.group, end, true) - x;
            } else if (isMore) {
                w = b.width;
            } else {
                w = spanWidth(p.cell, +app.getAttribute('data-total-length') || 1);
            }
            if (isMore) {
                placeAt(app, x + 1, b.bottom - 18, w - 3, 16);
            } else {
                var top = b.top + (isTimeline(s) ? 2 : headerHeight(p.cell)) + (+app.getAttribute('data-index') || 0) * EVENT_HEIGHT;
                placeAt(app, x + 1, top, w - 3, EVENT_HEIGHT - 2);
                if (timed && end > p.start) { placeBuffers(app, w / (end - p.start) * 60000, true); }
            }
        });
    }

    // With rowAutoHeight, each content row grows to hold its highest appointment row.
    function growRows(placed) {
        var rows = [];
        if (!placed) { return; }
        placed.list.forEach(function (p) {
            if (p.cell) { toArray(p.cell.parentElement.children).forEach(function (td) { td.style.height = ''; }); }
        });
        placed.list.forEach(function (p) {
            if (!p.cell || p.app.classList.contains('e-more-indicator')) { return; }
            var tr = p.cell.parentElement;
            var need = headerHeight(p.cell) + ((+p.app.getAttribute('data-index') || 0) + 1) * EVENT_HEIGHT + 6;
            var found = rows.filter(function (r) { return r.tr === tr; })[0];
            if (found) { found.need = Math.max(found.need, need); } else { rows.push({ tr: tr, need: need }); }
        });
        rows.forEach(function (r) {
            toArray(r.tr.children).forEach(function (td) { td.style.height = r.need + 'px'; });
        });
    }

    // Resource rows of the timeline views follow the height of their content rows.
    function syncResourceRows(s) {
        var v = viewEl(s);
        var cw = contentWrap(s);
        if (!v || !cw) { return; }
        var resTable = v.querySelector('.e-resource-column-wrap table, .e-month-header-wrapper table');
        var contentTable = cw.querySelector('table');
        if (!resTable || !contentTable) { return; }
        var resRows = toArray(resTable.rows);
        var rows = toArray(contentTable.rows);
        for (var i = 0; i < rows.length && i < resRows.length; i++) {
            resRows[i].style.height = '';
            rows[i].style.height = '';
        }
        for (i = 0; i < rows.length && i < resRows.length; i++) {
            var h = Math.max(rectOf(rows[i]).height, rectOf(resRows[i]).height);
            resRows[i].style.height = h + 'px';
            rows[i].style.height = h + 'px';
        }
    }

    function positionAll(s) {
        if (!s || !s.el.isConnected) { return; }
        layoutAllDay(s, false);
        var placed = rowPlacements(s);
        if (s.opts.rowAutoHeight) { growRows(placed); }
        layout(s);
        layoutAllDay(s, true);
        layoutDayEvents(s);
        layoutRowEvents(s, placed);
        toArray(s.el.querySelectorAll('.e-table-container .e-hidden-event')).forEach(reveal);
        applyEventSelection(s);
        updateTimeIndicator(s);
    }

    function schedulePosition(s) {
        if (s.positionFrame) { return; }
        s.positionFrame = requestAnimationFrame(function () { s.positionFrame = 0; positionAll(s); });
    }

    // ------------------------------------------------------------------ sizes and scrolling

    function layout(s) {
        var root = s.el, o = s.opts || {};
        if (o.width && o.width !== 'auto') { root.style.width = unit(o.width); }
        if (o.height && o.height !== 'auto') { root.style.height = unit(o.height); }
        var v = viewEl(s);
        var cw = contentWrap(s);
        if (!v || !cw) { return; }
        var rows = toArray(cw.querySelectorAll('.e-content-table > tbody > tr'));
        if (o.height && o.height !== 'auto') {
            // Measuring without a height drops the scroll position, so it is put back.
            var top = cw.scrollTop, left = cw.scrollLeft;
            cw.style.height = '';
            var avail = rectOf(root).bottom - rectOf(cw).top - 2;
            cw.style.height = Math.max(avail, 80) + 'px';
            cw.scrollTop = top;
            cw.scrollLeft = left;
            if (viewName(s) === 'Month' && !o.rowAutoHeight) {
                var h = rows.length ? Math.floor(cw.clientHeight / rows.length) - 1 : 0;
                rows.forEach(function (tr) { toArray(tr.children).forEach(function (td) { td.style.height = Math.max(h, 70) + 'px'; }); });
            } else if (viewName(s) === 'MonthAgenda') {
                // Day cells kept from the Month view drop the heights it gave them.
                rows.forEach(function (tr) { toArray(tr.children).forEach(function (td) { td.style.height = ''; }); });
            }
        }
        // Each week number stands beside its row of days.
        toArray(v.querySelectorAll('.e-week-number-wrapper tr')).forEach(function (tr, i) {
            if (rows[i]) { tr.style.height = rectOf(rows[i]).height + 'px'; }
        });
        var clientH = cw.clientHeight;
        toArray(v.querySelectorAll('.e-time-cells-wrap, .e-resource-column-wrap, .e-week-number-wrapper, .e-month-header-wrapper')).forEach(function (w) {
            if (cw.style.height) { w.style.height = clientH + 'px'; }
        });
        var bar = cw.offsetWidth - cw.clientWidth;
        toArray(v.querySelectorAll('.e-date-header-container')).forEach(function (h) { h.style.paddingRight = bar > 0 ? bar + 'px' : ''; });
        if (isTimeline(s) || viewName(s) === 'TimelineYear') {
            // Header and content tables share one width: at least the scroller's, and wide enough
            // for every slot, so the header scrolls along with the content.
            var first = cw.querySelector('table tr');
            var count = 0;
            toArray(first ? first.cells : []).forEach(function (td) { count += td.colSpan || 1; });
            var width = Math.max(cw.clientWidth, count * CELL_WIDTH);
            toArray(v.querySelectorAll('.e-date-header-wrap > table, .e-content-wrap > table')).forEach(function (t) { t.style.width = width + 'px'; });
            syncResourceRows(s);
        }
        virtualLayout(s);
        syncScroll(s);
    }

    function syncScroll(s) {
        var v = viewEl(s);
        var cw = contentWrap(s);
        if (!v || !cw) { return; }
        toArray(v.querySelectorAll('.e-date-header-wrap')).forEach(function (h) { h.scrollLeft = cw.scrollLeft; });
        toArray(v.querySelectorAll('.e-time-cells-wrap, .e-resource-column-wrap, .e-week-number-wrapper, .e-month-header-wrapper')).forEach(function (w) { w.scrollTop = cw.scrollTop; });
    }

    function scrollToTime(s, hour, dateMs) {
        var cw = contentWrap(s);
        var cells = workCells(s).filter(function (c) { return !c.classList.contains('e-all-day-cells'); });
        if (!cw || !cells.length) { return; }
        var days = cells.map(function (c) { return dayOf(+c.getAttribute('data-date')); });
        var day = dateMs != null ? dayOf(dateMs) : dayOf(parseWall(s.opts.selectedDate) || days[0]);
        if (days.indexOf(day) < 0) { day = days[0]; }
        var t = hour != null ? timeOfDay(hour) : null;
        var best = null, bestMs = 0;
        cells.forEach(function (c, i) {
            var ms = +c.getAttribute('data-date');
            if (days[i] !== day || (t != null && ms - day < t)) { return; }
            if (!best || ms < bestMs) { best = c; bestMs = ms; }
        });
        if (!best) { return; }
        var b = rectOf(best), r = rectOf(cw);
        if (isTimeline(s) || viewName(s) === 'TimelineYear') { cw.scrollLeft += b.left - r.left; } else if (t != null) { cw.scrollTop += b.top - r.top; }
        syncScroll(s);
    }

    function scrollToWorkStart(s) {
        if (!isTimedView(s)) { return; }
        var start = (s.opts.workHours && s.opts.workHours.start) || (s.view && s.view.startHour) || '08:00';
        scrollToTime(s, start, null);
    }

    // Resource virtual scrolling in the timeline views: the rows rendered by the C# sit at the
    // scrolled-to index, and the track gives the scroller the height of all rows.
    function virtualLayout(s) {
        var v = viewEl(s);
        var cw = contentWrap(s);
        var track = cw && cw.querySelector('.e-virtual-track');
        if (!track) { return; }
        var table = cw.querySelector('table');
        var rows = table ? toArray(table.rows) : [];
        if (!rows.length) { return; }
        s.rowHeight = rectOf(rows[0]).height || 60;
        var wrap = v.querySelector('.e-resource-column-wrap');
        var total = num(wrap && wrap.getAttribute('data-expanded-count')) || rows.length;
        s.virtualTotal = total;
        s.virtualRows = rows.length;
        track.style.height = (total * s.rowHeight) + 'px';
        var offset = 'translateY(' + ((s.virtualIndex || 0) * s.rowHeight) + 'px)';
        toArray(cw.querySelectorAll('.e-content-table, .e-event-table')).forEach(function (t) { t.style.transform = offset; });
        if (wrap) { toArray(wrap.querySelectorAll('table')).forEach(function (t) { t.style.transform = offset; }); }
    }

    function onVirtualScroll(s, cw) {
        if (!cw.querySelector('.e-virtual-track') || !s.rowHeight) { return; }
        var index = Math.floor(cw.scrollTop / s.rowHeight);
        index = Math.max(0, Math.min(index, (s.virtualTotal || 0) - (s.virtualRows || 0)));
        if (index === (s.virtualIndex || 0)) { return; }
        clearTimeout(s.virtualTimer);
        s.virtualTimer = setTimeout(function () {
            s.virtualIndex = index;
            call(s, 'OnContentUpdate', index);
        }, 60);
    }

    function onAgendaScroll(s, cw) {
        if (!(s.view && s.view.allowVirtualScrolling) || viewName(s) !== 'Agenda' || s.agendaBusy) { return; }
        var days = {};
        toArray(cw.querySelectorAll('.e-agenda-cells[data-date]')).forEach(function (c) { days[c.getAttribute('data-date')] = 1; });
        var shown = Math.max(Object.keys(days).length, 1);
        var index = s.agendaIndex || 0;
        if (cw.scrollTop + cw.clientHeight >= cw.scrollHeight - 2 && index + shown - 1 < (agendaCounts[s.id] || 0)) {
            index = index + Math.max(shown - 1, 1);
        } else if (cw.scrollTop <= 0 && index > 0) {
            index = Math.max(0, index - Math.max(shown - 1, 1));
        } else {
            return;
        }
        s.agendaIndex = index;
        s.agendaBusy = true;
        call(s, 'AgendaScroll', index).then(function () {
            s.agendaBusy = false;
            if (cw.isConnected && cw.scrollTop <= 0) { cw.scrollTop = 1; }
        });
    }

    function onScroll(s, e) {
        var cw = contentWrap(s);
        if (e.target !== cw) { return; }
        syncScroll(s);
        updateTimeIndicator(s);
        if (s.quickOpen) { closeQuick(s); }
        hidePopup(s.el.querySelector('.e-more-popup-wrapper'));
        if (s.opts.enableTooltip) {
            if (!s.scrolling) { s.scrolling = true; call(s, 'SuppressTooltip', true); }
            clearTimeout(s.scrollTimer);
            s.scrollTimer = setTimeout(function () { s.scrolling = false; call(s, 'SuppressTooltip', false); }, 200);
        }
        onVirtualScroll(s, cw);
        onAgendaScroll(s, cw);
    }

    // The current-time lines the C# renders in the content (one per today column) and the time
    // label in the time column: placed at their data-top-start-duration, as appointments are.
    function updateTimeIndicator(s) {
        var v = viewEl(s);
        if (!v) { return; }
        var cells = workCells(s);
        var slot = slotMs(s);
        toArray(v.querySelectorAll('.e-current-timeline, .e-current-time')).forEach(function (line) {
            var col = columnOf(s, line, cells, 0);
            if (!col) { return; }
            var top = col.top + (+line.getAttribute('data-top-start-duration') || 0) / slot * col.slotHeight;
            if (line.classList.contains('e-current-time')) {
                var wrap = rectOf(line.parentElement);
                placeAt(line, wrap.left, top - 7, wrap.width, null);
            } else {
                placeAt(line, col.left, top, col.width, null);
            }
        });
    }

    // ------------------------------------------------------------------ selection

    function selectCells(s, cells, focus) {
        s.sel.forEach(function (c) { c.classList.remove('e-selected-cell'); c.setAttribute('aria-selected', 'false'); });
        s.sel = cells.slice();
        s.sel.forEach(function (c) { c.classList.add('e-selected-cell'); c.setAttribute('aria-selected', 'true'); });
        if (cells.length) { s.focusCell = cells[cells.length - 1]; }
        if (focus && s.focusCell) {
            if (!s.focusCell.hasAttribute('tabindex')) { s.focusCell.setAttribute('tabindex', '-1'); }
            s.focusCell.focus({ preventScroll: true });
        }
    }

    function cellsBetween(s, a, b) {
        var lo = Math.min(+a.getAttribute('data-date'), +b.getAttribute('data-date'));
        var hi = Math.max(+a.getAttribute('data-date'), +b.getAttribute('data-date'));
        var g = groupOf(a);
        var list = a.classList.contains('e-all-day-cells') ? allDayCells(s) : workCells(s);
        return list.filter(function (c) {
            var ms = +c.getAttribute('data-date');
            return groupOf(c) === g && ms >= lo && ms <= hi && c.classList.contains('e-all-day-cells') === a.classList.contains('e-all-day-cells');
        });
    }

    function selectEvents(s, guids) {
        s.selEvents = guids.slice();
        applyEventSelection(s);
    }

    function applyEventSelection(s) {
        toArray(s.el.querySelectorAll('.e-appointment-border')).forEach(function (el) {
            if (s.selEvents.indexOf(el.getAttribute('data-guid')) < 0) { el.classList.remove('e-appointment-border'); el.setAttribute('aria-selected', 'false'); }
        });
        s.selEvents.forEach(function (guid) {
            toArray(s.el.querySelectorAll('[data-guid="' + guid + '"]')).forEach(function (el) { el.classList.add('e-appointment-border'); el.setAttribute('aria-selected', 'true'); });
        });
    }

    function liveSelection(s) {
        s.sel = s.sel.filter(function (c) { return c.isConnected; });
        return s.sel;
    }

    // ------------------------------------------------------------------ popups

    function showPopupAt(s, popup, rect) {
        if (!popup) { return; }
        popup.classList.remove('e-popup-close');
        popup.classList.add('e-popup-open');
        if (s.el.classList.contains('e-device')) { return; }
        popup.style.position = 'absolute';
        popup.style.visibility = 'hidden';
        var root = rectOf(s.el);
        var vw = document.documentElement.clientWidth, vh = document.documentElement.clientHeight;
        if (!rect) { rect = { left: root.left + root.width / 2, right: root.left + root.width / 2, top: root.top + 60, bottom: root.top + 60, width: 0, height: 0 }; }
        var pw = popup.offsetWidth, ph = popup.offsetHeight;
        var x = rect.right + 6;
        if (x + pw > vw) { x = rect.left - pw - 6; }
        if (x < 0) { x = Math.max(0, Math.min(vw - pw, rect.left)); }
        var y = rect.top;
        if (y + ph > vh) { y = vh - ph - 6; }
        if (y < 0) { y = 0; }
        popup.style.left = (x - root.left) + 'px';
        popup.style.top = (y - root.top) + 'px';
        popup.style.visibility = '';
    }

    function hidePopup(popup) {
        if (!popup || !popup.classList.contains('e-popup-open')) { return; }
        popup.classList.remove('e-popup-open');
        popup.classList.add('e-popup-close');
    }

    function isOpen(popup) { return !!popup && popup.classList.contains('e-popup-open'); }

    function closeQuick(s) {
        if (!s.quickOpen) { return; }
        s.quickOpen = false;
        call(s, 'CloseQuickInfoPopupAsync');
    }

    function closeAllPopups(s) {
        closeQuick(s);
        hidePopup(s.el.querySelector('.e-more-popup-wrapper'));
        hidePopup(s.el.querySelector('.e-header-popup'));
        removeInline(s);
    }

    // ------------------------------------------------------------------ inline editing

    function removeInline(s) {
        if (s.inline) {
            var input = s.inline.input;
            s.inline = null;
            input.remove();
        }
    }

    function startInline(s, rect, value, color, commit) {
        removeInline(s);
        var input = document.createElement('input');
        input.type = 'text';
        input.className = 'e-inline-subject';
        input.value = value || '';
        input.style.left = rect.left + 'px';
        input.style.top = rect.top + 'px';
        input.style.width = Math.max(rect.width, 80) + 'px';
        input.style.height = Math.max(Math.min(rect.height, 40), 24) + 'px';
        if (color) { input.style.borderLeft = '4px solid ' + color; }
        document.body.appendChild(input);
        var state = s.inline = { input: input };
        input.addEventListener('keydown', function (e) {
            e.stopPropagation();
            if (e.key === 'Enter') { e.preventDefault(); var text = input.value; removeInline(s); commit(text); }
            if (e.key === 'Escape') { removeInline(s); }
        });
        input.addEventListener('blur', function () { if (s.inline === state) { removeInline(s); } });
        input.focus();
        input.select();
    }

    // ------------------------------------------------------------------ gestures

    function inPopup(el) { return !!el.closest('.e-quick-popup-wrapper, .e-header-popup, .e-dialog, .e-schedule-dialog'); }

    function canEdit(app) {
        return !app.classList.contains('e-read-only') && !app.classList.contains('e-block-appointment') && app.getAttribute('aria-disabled') !== 'true';
    }

    function onPointerDown(s, e) {
        if (e.button !== 0 || inPopup(e.target)) { return; }
        var t = e.target;
        var app = t.closest('.e-appointment');
        var handle = t.closest('.e-event-resize');
        if (app && app.closest(LIST_VIEWS)) { return; }
        if (app && app.closest('.e-more-popup-wrapper')) { return; }
        if (app) {
            if (e.pointerType === 'touch') {
                var guid = app.getAttribute('data-guid');
                s.press = { kind: 'hold', app: app, x: e.clientX, y: e.clientY };
                var hold = s.press;
                hold.timer = setTimeout(function () {
                    hold.kind = 'held';
                    selectEvents(s, [guid]);
                    call(s, 'OnTapHold', guid, true);
                }, 750);
            } else if (handle && s.opts.allowResizing !== false && canEdit(app)) {
                e.preventDefault();
                s.press = { kind: 'resize', app: app, handle: handle, x: e.clientX, y: e.clientY };
            } else if (s.opts.allowDragAndDrop !== false && canEdit(app)) {
                s.press = { kind: 'drag', app: app, x: e.clientX, y: e.clientY };
            }
            return;
        }
        var cell = t.closest(CELL_SELECTOR);
        if (cell && s.el.contains(cell) && !cell.closest('.e-year-view') && !t.closest('.e-navigate')) {
            s.press = { kind: 'cells', anchor: cell, moved: false };
            if (!(e.shiftKey && s.opts.allowMultiCellSelection && s.anchor)) {
                s.anchor = cell;
                selectCells(s, [cell], true);
            }
        }
    }

    function onPointerMove(s, e) {
        var p = s.press;
        if (!p) { return; }
        var far = Math.abs(e.clientX - p.x) > 4 || Math.abs(e.clientY - p.y) > 4;
        if (p.kind === 'hold') {
            if (far) { clearTimeout(p.timer); s.press = null; }
        } else if (p.kind === 'drag') {
            if (!p.started && far) { beginDrag(s, e); }
            if (p.started) { moveDrag(s, e); }
        } else if (p.kind === 'resize') {
            if (!p.started && far) { beginResize(s, e); }
            if (p.started) { moveResize(s, e); }
        } else if (p.kind === 'cells' && s.opts.allowMultiCellSelection) {
            var cell = e.target.closest ? e.target.closest(CELL_SELECTOR) : null;
            if (cell && cell !== p.last && s.el.contains(cell) && cell.classList.contains('e-all-day-cells') === p.anchor.classList.contains('e-all-day-cells')) {
                p.last = cell;
                p.moved = cell !== p.anchor;
                selectCells(s, cellsBetween(s, p.anchor, cell), false);
            }
        }
    }

    function onPointerUp(s, e) {
        var p = s.press;
        if (!p) { return; }
        s.press = null;
        if (p.kind === 'hold') { clearTimeout(p.timer); }
        if (p.kind === 'held') { s.suppressUntil = Date.now() + 300; }
        if (p.kind === 'drag' && p.started) { endDrag(s, p, e); }
        if (p.kind === 'resize' && p.started) { endResize(s, p, e); }
        if (p.kind === 'cells' && p.moved) {
            s.suppressUntil = Date.now() + 300;
            if (s.opts.quickInfoOnSelectionEnd) { call(s, 'TriggerCellClick', cellArgs(rangeOf(s, liveSelection(s)))); }
        }
    }

    function beginDrag(s, e) {
        var p = s.press;
        p.started = true;
        s.suppressUntil = Date.now() + 300;
        closeQuick(s);
        var guid = p.guid = p.app.getAttribute('data-guid');
        var guids = s.opts.allowMultiDrag && s.selEvents.length > 1 && s.selEvents.indexOf(guid) >= 0 ? s.selEvents.slice() : [];
        var b = rectOf(p.app);
        var clone = p.app.cloneNode(true);
        clone.classList.add('e-drag-clone');
        clone.style.position = 'fixed';
        clone.style.left = b.left + 'px';
        clone.style.top = b.top + 'px';
        clone.style.width = b.width + 'px';
        clone.style.height = b.height + 'px';
        document.body.appendChild(clone);
        p.clone = clone;
        p.dx = p.x - b.left;
        p.dy = p.y - b.top;
        p.from = timeAt(s, p.x, p.y);
        p.srcGroup = appGroup(p.app);
        p.app.classList.add('e-drag-source');
        var args = {
            cancel: false, interval: intervalMinutes(s), navigation: { enable: false, timeDelay: 2000 },
            scroll: { enable: true, scrollBy: 30, timeDelay: 100 }, excludeSelectors: null, groupIndex: p.srcGroup, event: mouse(e)
        };
        p.ready = call(s, 'OnDragStart', args, guid, guids).then(function (result) {
            p.info = result;
            if (!result || !result.dragEventArgs || result.dragEventArgs.cancel) { stopDrag(p); }
            return result;
        });
    }

    function stopDrag(p) {
        p.cancelled = true;
        if (p.clone) { p.clone.remove(); p.clone = null; }
        if (p.app) { p.app.classList.remove('e-drag-source'); }
        if (p.navTimer) { clearTimeout(p.navTimer); }
    }

    function moveDrag(s, e) {
        var p = s.press;
        if (p.cancelled || !p.clone) { return; }
        p.clone.style.left = (e.clientX - p.dx) + 'px';
        p.clone.style.top = (e.clientY - p.dy) + 'px';
        var da = p.info && p.info.dragEventArgs;
        var exclude = da && da.excludeSelectors;
        var over = document.elementFromPoint(e.clientX, e.clientY);
        p.clone.classList.toggle('e-drag-blocked', !!(exclude && over && over.closest && over.closest(exclude)));
        var cw = contentWrap(s);
        if (!cw) { return; }
        var r = rectOf(cw);
        var by = (da && da.scroll && da.scroll.scrollBy) || 30;
        if (!da || !da.scroll || da.scroll.enable !== false) {
            if (e.clientY < r.top + 20) { cw.scrollTop -= by; }
            if (e.clientY > r.bottom - 20) { cw.scrollTop += by; }
            if (e.clientX < r.left + 20) { cw.scrollLeft -= by; }
            if (e.clientX > r.right - 20) { cw.scrollLeft += by; }
        }
        if (da && da.navigation && da.navigation.enable) {
            var dir = e.clientX < r.left + 20 ? 'Previous' : e.clientX > r.right - 20 ? 'Next' : null;
            if (dir && !p.navTimer) {
                p.navTimer = setTimeout(function () { p.navTimer = null; call(s, 'OnDateNavigate', dir); }, da.navigation.timeDelay || 2000);
            } else if (!dir && p.navTimer) {
                clearTimeout(p.navTimer);
                p.navTimer = null;
            }
        }
    }

    function endDrag(s, p, e) {
        var blocked = p.clone && p.clone.classList.contains('e-drag-blocked');
        var to = timeAt(s, e.clientX, e.clientY);
        stopDrag(p);
        p.ready.then(function (info) {
            if (!info || !info.dragEventArgs || info.dragEventArgs.cancel || !to || blocked || !p.from) { positionAll(s); return; }
            var da = info.dragEventArgs;
            var step = (!to.timed && !p.from.timed) ? DAY : (da.interval || intervalMinutes(s)) * 60000;
            var oStart = parseWall(info.startTime), oEnd = parseWall(info.endTime), oAllDay = !!info.isAllDay;
            var delta = Math.round((to.raw - p.from.raw) / step) * step;
            var start, end, allDay = oAllDay;
            if (to.allDayCell && !p.from.allDayCell && isVertical(s)) {
                start = to.start; end = start + DAY; allDay = true;
            } else if (to.timed && !p.from.timed && isVertical(s)) {
                start = Math.round(to.raw / step) * step; end = start + Math.max(slotMs(s), 1800000); allDay = false;
            } else {
                start = oStart + delta; end = oEnd + delta;
            }
            var shift = start - oStart;
            da.startTime = iso(start);
            da.endTime = iso(end);
            da.groupIndex = to.group;
            da.event = mouse(e);
            var selected = null;
            if (info.selectedData && info.selectedData.length) {
                selected = info.selectedData.map(function (d) {
                    return { startTime: iso(parseWall(d.startTime) + shift), endTime: iso(parseWall(d.endTime) + shift), isAllDay: !!d.isAllDay, guid: String(d.guid), groupIndex: to.group };
                });
            }
            var groupIndices = s.view && s.view.group && s.view.group.allowGroupEdit ? [to.group] : null;
            call(s, 'OnDragStop', da, p.guid, to.group === p.srcGroup, allDay, groupIndices, selected).then(function () { schedulePosition(s); });
        });
    }

    function beginResize(s, e) {
        var p = s.press;
        p.started = true;
        s.suppressUntil = Date.now() + 300;
        closeQuick(s);
        p.guid = p.app.getAttribute('data-guid');
        p.group = appGroup(p.app);
        p.box = rectOf(p.app);
        var h = p.handle.classList;
        p.side = h.contains('e-top-handler') ? 'top' : h.contains('e-bottom-handler') ? 'bottom' : h.contains('e-left-handler') ? 'left' : 'right';
        var args = { cancel: false, interval: intervalMinutes(s), scroll: { enable: true, scrollBy: 30, timeDelay: 100 }, groupIndex: p.group, event: mouse(e) };
        p.ready = call(s, 'OnResizeStart', args, p.guid).then(function (result) {
            p.info = result;
            if (!result || !result.resizeEventArgs || result.resizeEventArgs.cancel) { p.cancelled = true; schedulePosition(s); }
            return result;
        });
    }

    function moveResize(s, e) {
        var p = s.press;
        if (p.cancelled) { return; }
        var el = p.app, b = p.box, cb = el.offsetParent;
        if (!cb) { return; }
        var r = rectOf(cb);
        var dy = e.clientY - p.y, dx = e.clientX - p.x;
        if (p.side === 'bottom') { el.style.height = Math.max(b.height + dy, 8) + 'px'; }
        if (p.side === 'top') { el.style.top = (b.top + Math.min(dy, b.height - 8) - r.top + cb.scrollTop) + 'px'; el.style.height = Math.max(b.height - dy, 8) + 'px'; }
        if (p.side === 'right') { el.style.width = Math.max(b.width + dx, 8) + 'px'; }
        if (p.side === 'left') { el.style.left = (b.left + Math.min(dx, b.width - 8) - r.left + cb.scrollLeft) + 'px'; el.style.width = Math.max(b.width - dx, 8) + 'px'; }
    }

    function endResize(s, p, e) {
        var at = timeAt(s, e.clientX, e.clientY);
        p.ready.then(function (info) {
            if (!info || p.cancelled || !at) { schedulePosition(s); return; }
            var rea = info.resizeEventArgs || {};
            var step = at.timed ? (rea.interval || intervalMinutes(s)) * 60000 : DAY;
            var start = parseWall(info.startTime), end = parseWall(info.endTime);
            if (p.side === 'bottom' || p.side === 'right') {
                var newEnd = at.timed ? Math.round(at.raw / step) * step : at.start + DAY;
                end = Math.max(newEnd, start + step);
            } else {
                var newStart = at.timed ? Math.round(at.raw / step) * step : at.start;
                start = Math.min(newStart, end - step);
            }
            call(s, 'OnResizeStop', iso(start), iso(end), p.guid, p.group).then(function () { schedulePosition(s); });
        });
    }

    function navigateFrom(s, el) {
        var holder = el.closest('[data-date]');
        if (!holder) { return false; }
        var date = +holder.getAttribute('data-date');
        call(s, 'OnViewNavigate', iso(dayOf(date)), isTimeline(s) ? 'TimelineDay' : 'Day');
        return true;
    }

    function onClick(s, e) {
        if (Date.now() < (s.suppressUntil || 0)) { return; }
        var t = e.target;
        if (t.closest('.e-quick-popup-wrapper, .e-header-popup')) { return; }
        var more = t.closest('.e-more-indicator');
        if (more) { s.lastMore = more; }
        if (t.closest('.e-row-count-wrapper')) {
            s.allDayExpanded = !s.allDayExpanded;
            positionAll(s);
            return;
        }
        var nav = t.closest('.e-navigate');
        if (nav) {
            if (!nav.closest('.e-timeline-year-view, .e-agenda-view, .e-month-agenda-view, .e-year-view, .e-more-popup-wrapper') && nav.closest('.e-table-container')) { navigateFrom(s, nav); }
            return;
        }
        var app = t.closest('.e-appointment');
        if (app && app.hasAttribute('data-guid') && !app.closest(LIST_VIEWS + ', .e-timeline-year-view')) {
            var guid = app.getAttribute('data-guid');
            if ((e.ctrlKey || e.metaKey) && !app.closest('.e-more-popup-wrapper')) {
                var list = s.selEvents.slice();
                var at = list.indexOf(guid);
                if (at >= 0) { list.splice(at, 1); } else { list.push(guid); }
                selectEvents(s, list);
                return;
            }
            if (e.detail > 1) { return; }
            s.lastEvent = app;
            selectCells(s, [], false);
            selectEvents(s, [guid]);
            call(s, 'TriggerEventClick', guid, mouse(e), appGroup(app), false, false);
            return;
        }
        if (app || more) { return; }
        var cell = t.closest(CELL_SELECTOR);
        if (!cell || !s.el.contains(cell) || cell.closest('.e-year-view')) { return; }
        if (e.detail > 1) { return; }
        selectEvents(s, []);
        if (!(e.shiftKey && s.opts.allowMultiCellSelection && s.anchor)) { s.anchor = cell; selectCells(s, [cell], true); } else { selectCells(s, cellsBetween(s, s.anchor, cell), true); }
        call(s, 'TriggerCellClick', cellArgs(rangeOf(s, liveSelection(s))));
    }

    function onDoubleClick(s, e) {
        var t = e.target;
        if (t.closest('.e-quick-popup-wrapper, .e-header-popup, .e-navigate, .e-more-indicator')) { return; }
        var app = t.closest('.e-appointment');
        if (app && app.hasAttribute('data-guid') && !app.closest(LIST_VIEWS + ', .e-timeline-year-view')) {
            call(s, 'TriggerEventDoubleClick', app.getAttribute('data-guid'), mouse(e), appGroup(app));
            return;
        }
        if (app) { return; }
        var cell = t.closest(CELL_SELECTOR);
        if (!cell || !s.el.contains(cell) || cell.closest('.e-year-view')) { return; }
        var sel = liveSelection(s);
        var r = sel.indexOf(cell) >= 0 ? rangeOf(s, sel) : cellRange(s, cell);
        call(s, 'OnOpenEditor', cellArgs(r), 'Add');
    }

    function neighbour(cell, key) {
        var next = null;
        if (key === 'ArrowLeft' || key === 'ArrowRight') {
            next = key === 'ArrowLeft' ? cell.previousElementSibling : cell.nextElementSibling;
        } else {
            var row = key === 'ArrowUp' ? cell.parentElement.previousElementSibling : cell.parentElement.nextElementSibling;
            next = row ? row.cells[cell.cellIndex] : null;
        }
        return next && next.matches(CELL_SELECTOR) ? next : null;
    }

    function copyEvents(s, isCut) {
        if (!s.selEvents.length) { return; }
        call(s, 'GetEventDetailsByGuidsAsync', s.selEvents.slice()).then(function (text) {
            if (text == null) { return; }
            s.clip = { text: text, isCut: isCut };
            if (navigator.clipboard && navigator.clipboard.writeText) { navigator.clipboard.writeText(text).catch(function () { }); }
        });
    }

    function pasteTo(s, args) {
        if (!args) { return; }
        var take = s.clip ? Promise.resolve(s.clip.text) :
            (navigator.clipboard && navigator.clipboard.readText ? navigator.clipboard.readText().catch(function () { return ''; }) : Promise.resolve(''));
        take.then(function (text) {
            if (!text) { return; }
            var isCut = !!(s.clip && s.clip.isCut);
            if (isCut) { s.clip = null; }
            call(s, 'ProcessPasteAsync', text, args, isCut);
        });
    }

    function onKeyDown(s, e) {
        if (e.key === 'Escape') { closeAllPopups(s); return; }
        if (s.opts.allowKeyboardInteraction === false) { return; }
        if (e.target.closest('input, textarea, select, [contenteditable], .e-quick-popup-wrapper, .e-more-popup-wrapper, .e-header-popup')) { return; }
        var ctrl = e.ctrlKey || e.metaKey;
        var key = e.key;
        var sel = liveSelection(s);
        if (e.altKey && (key === 'ArrowLeft' || key === 'ArrowRight' || key === 't' || key === 'T')) {
            e.preventDefault();
            call(s, 'OnDateNavigate', key === 'ArrowLeft' ? 'Previous' : key === 'ArrowRight' ? 'Next' : 'Today');
            return;
        }
        if (e.altKey && (key === 'n' || key === 'N') && sel.length) {
            e.preventDefault();
            call(s, 'OpenNewEventWindow', cellArgs(rangeOf(s, sel)), null);
            return;
        }
        if (key === 'Delete' && s.selEvents.length) {
            e.preventDefault();
            call(s, 'ProcessDelete', s.selEvents.slice());
            return;
        }
        if (ctrl && s.opts.allowClipboard && (key === 'c' || key === 'C' || key === 'x' || key === 'X')) {
            copyEvents(s, key === 'x' || key === 'X');
            return;
        }
        if (ctrl && s.opts.allowClipboard && (key === 'v' || key === 'V') && sel.length) {
            pasteTo(s, cellArgs(rangeOf(s, sel)));
            return;
        }
        var app = e.target.closest('.e-appointment');
        if ((key === 'Enter' || key === ' ') && app && app.hasAttribute('data-guid') && !app.closest(LIST_VIEWS + ', .e-timeline-year-view')) {
            e.preventDefault();
            selectEvents(s, [app.getAttribute('data-guid')]);
            s.lastEvent = app;
            call(s, 'TriggerEventClick', app.getAttribute('data-guid'), mouse({ type: 'click' }), appGroup(app), false, false);
            return;
        }
        if ((key === 'Enter' || key === ' ') && sel.length) {
            e.preventDefault();
            call(s, 'TriggerCellClick', cellArgs(rangeOf(s, sel)));
            return;
        }
        if (/^Arrow/.test(key) && s.focusCell && s.focusCell.isConnected) {
            var next = neighbour(s.focusCell, key);
            if (!next) { return; }
            e.preventDefault();
            if (e.shiftKey && s.opts.allowMultiCellSelection && s.anchor) {
                selectCells(s, cellsBetween(s, s.anchor, next), false);
                s.focusCell = next;
            } else {
                s.anchor = next;
                selectCells(s, [next], true);
            }
            next.scrollIntoView({ block: 'nearest', inline: 'nearest' });
        }
    }

    function onDocumentDown(s, e) {
        var t = e.target;
        if (!t || !t.closest) { return; }
        if (s.quickOpen && !t.closest('.e-quick-popup-wrapper, .e-popup, .e-dialog, .e-schedule-dialog, .e-dlg-overlay')) { closeQuick(s); }
        var more = s.el.querySelector('.e-more-popup-wrapper');
        if (isOpen(more) && !more.contains(t) && !t.closest('.e-more-indicator, .e-dialog, .e-schedule-dialog')) { hidePopup(more); }
        var header = s.el.querySelector('.e-header-popup');
        if (isOpen(header) && !header.contains(t) && !t.closest('.e-date-range, .e-schedule-date-range-tbtn, .e-popup')) { hidePopup(header); }
        if (s.inline && t !== s.inline.input) { removeInline(s); }
    }

    function bind(s) {
        var list = s.listeners = [];
        function on(target, type, fn, capture) {
            var handler = function (e) { fn(s, e); };
            target.addEventListener(type, handler, !!capture);
            list.push([target, type, handler, !!capture]);
        }
        on(s.el, 'pointerdown', onPointerDown);
        on(document, 'pointermove', onPointerMove);
        on(document, 'pointerup', onPointerUp);
        on(document, 'pointercancel', function (st) { if (st.press && st.press.kind === 'drag') { stopDrag(st.press); positionAll(st); } st.press = null; });
        on(s.el, 'click', onClick);
        on(s.el, 'dblclick', onDoubleClick);
        on(s.el, 'keydown', onKeyDown);
        on(s.el, 'scroll', onScroll, true);
        on(document, 'mousedown', onDocumentDown, true);
        on(document, 'keydown', function (st, e) { if (e.key === 'Escape' && !st.el.contains(e.target)) { closeAllPopups(st); } });
        on(window, 'resize', function (st) { clearTimeout(st.resizeTimer); st.resizeTimer = setTimeout(function () { positionAll(st); }, 100); });
        // Appointments the C# renders again without a dataReady call are placed once they appear.
        s.observer = new MutationObserver(function (records) {
            for (var i = 0; i < records.length; i++) {
                var added = records[i].addedNodes;
                for (var j = 0; j < added.length; j++) {
                    var n = added[j];
                    if (n.nodeType === 1 && (n.matches('.e-appointment, .e-more-indicator, .e-block-appointment') || n.querySelector('.e-appointment, .e-more-indicator, .e-block-appointment'))) {
                        schedulePosition(s);
                        return;
                    }
                }
            }
        });
        s.observer.observe(s.el, { childList: true, subtree: true });
        s.clock = setInterval(function () { updateTimeIndicator(s); }, 60000);
    }

    function persist(s) {
        var o = s.opts || {};
        if (!o.enablePersistence) { return; }
        try {
            var date = parseWall(o.selectedDate);
            localStorage.setItem(s.el.id || '', JSON.stringify({ selectedDate: date == null ? o.selectedDate : iso(date), currentView: o.currentView, viewIndex: o.viewIndex }));
        } catch (err) { /* storage may be unavailable */ }
    }

    function get(dataId) { return instances[dataId]; }

    // ------------------------------------------------------------------ the functions the C# calls

    var api = {
        initialize: function (dataId, element, options, activeView, ref) {
            if (!element) { return; }
            if (instances[dataId]) { api.destroy(dataId); }
            var s = instances[dataId] = {
                id: dataId, el: element, opts: options || {}, view: activeView || {}, ref: ref,
                sel: [], selEvents: [], allDayExpanded: false, virtualIndex: 0, agendaIndex: 0
            };
            bind(s);
            positionAll(s);
            scrollToWorkStart(s);
            persist(s);
            var cw = contentWrap(s);
            if (s.rowHeight && cw && cw.querySelector('.e-virtual-track')) {
                var fit = Math.ceil(cw.clientHeight / s.rowHeight) * 2;
                if (fit > (s.virtualRows || 0)) { call(s, 'SetRenderedCount', fit); }
            }
        },

        updateLayout: function (dataId, options, activeView, isTodayOrRestore) {
            var s = get(dataId);
            if (!s) { return; }
            s.opts = options || s.opts;
            s.view = activeView || s.view;
            selectCells(s, [], false);
            s.virtualIndex = 0;
            hidePopup(s.el.querySelector('.e-more-popup-wrapper'));
            var cw = contentWrap(s);
            if (cw && !isTimedView(s)) { cw.scrollTop = 0; }
            positionAll(s);
            scrollToWorkStart(s);
            persist(s);
        },

        dataReady: function (dataId, isGroupAdaptive, count, isScrollTop) {
            // The Agenda view's count may come before initialize has made the instance.
            if (arguments.length >= 3) { agendaCounts[dataId] = count || 0; }
            var s = get(dataId);
            if (!s) { return; }
            if (arguments.length >= 3) {
                if (isScrollTop) {
                    s.agendaIndex = 0;
                    var cw = contentWrap(s);
                    if (cw) { cw.scrollTop = 0; }
                }
                return;
            }
            positionAll(s);
        },

        updateEventProps: function (dataId, options) {
            var s = get(dataId);
            if (!s) { return; }
            s.opts = options || s.opts;
            positionAll(s);
        },

        scrollContentReady: function (dataId) {
            var s = get(dataId);
            if (!s) { return; }
            positionAll(s);
        },

        destroy: function (dataId) {
            var s = get(dataId);
            if (!s) { return; }
            (s.listeners || []).forEach(function (l) { l[0].removeEventListener(l[1], l[2], l[3]); });
            if (s.observer) { s.observer.disconnect(); }
            clearInterval(s.clock);
            if (s.press && s.press.clone) { s.press.clone.remove(); }
            removeInline(s);
            delete instances[dataId];
        },

        loadCldr: function () { /* dates are formatted by the C#; nothing to load here */ },

        toggleAdaptive: function (dataId) { var s = get(dataId); if (s) { schedulePosition(s); } },

        toggleExpand: function (dataId) { var s = get(dataId); if (s) { schedulePosition(s); } },

        // ---- selection and popups

        addSelectedClass: function (dataId) {
            var s = get(dataId);
            if (!s) { return; }
            selectCells(s, liveSelection(s), true);
        },

        addSelectedEventClass: function (dataId, guid) {
            var s = get(dataId);
            if (s) { selectEvents(s, [String(guid)]); }
        },

        ctrlKeySelect: function (dataId, guid) {
            var s = get(dataId);
            if (!s) { return; }
            guid = String(guid);
            var list = s.selEvents.slice();
            var at = list.indexOf(guid);
            if (at >= 0) { list.splice(at, 1); } else { list.push(guid); }
            selectEvents(s, list);
        },

        createQuickPopup: function (dataId, eventGuid, isServerBinding, isCancel) {
            var s = get(dataId);
            if (!s) { return; }
            var popup = s.el.querySelector('.e-quick-popup-wrapper');
            if (isCancel || !popup) {
                selectCells(s, liveSelection(s), true);
                return;
            }
            var target = null;
            if (eventGuid) {
                var app = visibleApp(s, String(eventGuid), s.lastEvent);
                target = app ? rectOf(app) : null;
            } else {
                var sel = liveSelection(s);
                target = sel.length ? unionRect(sel) : null;
            }
            s.quickOpen = true;
            showPopupAt(s, popup, target);
            requestAnimationFrame(function () {
                if (!s.quickOpen) { return; }
                showPopupAt(s, popup, target);
                var input = !eventGuid && popup.querySelector('input');
                if (input) { input.focus(); } else { popup.setAttribute('tabindex', '-1'); popup.focus({ preventScroll: true }); }
            });
        },

        closeQuickInfoPopup: function (dataId) {
            var s = get(dataId);
            if (!s) { return; }
            s.quickOpen = false;
            hidePopup(s.el.querySelector('.e-quick-popup-wrapper'));
            toArray(s.el.querySelectorAll('.e-quick-popup-wrapper .e-schedule-error')).forEach(function (t) { t.style.display = 'none'; });
            removeInline(s);
        },

        beforeOpenEditor: function (dataId) {
            var s = get(dataId);
            if (!s) { return; }
            s.quickOpen = false;
            hidePopup(s.el.querySelector('.e-quick-popup-wrapper'));
            hidePopup(s.el.querySelector('.e-more-popup-wrapper'));
        },

        createMoreEventPopup: function (dataId, clsName, startMs) {
            var s = get(dataId);
            if (!s) { return; }
            var popup = s.el.querySelector('.e-more-popup-wrapper');
            var cell = null;
            try { cell = s.el.querySelector('.' + clsName + '[data-date="' + startMs + '"]'); } catch (err) { cell = null; }
            var target = cell || (s.lastMore && s.lastMore.isConnected ? s.lastMore : null);
            var r = target ? rectOf(target) : null;
            showPopupAt(s, popup, r ? { left: r.left - 1, right: r.left - 1, top: r.top, bottom: r.top, width: 0, height: 0 } : null);
            if (r && popup && !s.el.classList.contains('e-device')) {
                var root = rectOf(s.el);
                var vw = document.documentElement.clientWidth;
                popup.style.left = (Math.max(0, Math.min(r.left, vw - popup.offsetWidth)) - root.left) + 'px';
            }
        },

        moreEventPopupClose: function (dataId) {
            var s = get(dataId);
            if (s) { hidePopup(s.el.querySelector('.e-more-popup-wrapper')); }
        },

        createCalendarPopup: function (dataId) {
            var s = get(dataId);
            if (!s) { return; }
            var popup = s.el.querySelector('.e-header-popup');
            if (!popup) { return; }
            if (isOpen(popup)) { hidePopup(popup); return; }
            popup.classList.remove('e-popup-close');
            popup.classList.add('e-popup-open');
            var anchor = s.el.querySelector('.e-date-range') || s.el.querySelector('.e-schedule-date-range-tbtn');
            var root = rectOf(s.el);
            var r = anchor ? rectOf(anchor) : { left: root.left, bottom: root.top + 40 };
            popup.style.position = 'absolute';
            popup.style.left = Math.max(0, r.left - root.left) + 'px';
            popup.style.top = (r.bottom - root.top + 2) + 'px';
        },

        validation: function (dataId, fieldName, isQuickPopup) {
            var s = get(dataId);
            if (!s || !fieldName) { return; }
            var scope = isQuickPopup ? s.el.querySelector('.e-quick-popup-wrapper') : document;
            if (!scope) { return; }
            var esc = window.CSS && CSS.escape ? CSS.escape(fieldName) : fieldName;
            // The quick popup's fields carry their name behind "QuickInfo".
            var field = (isQuickPopup && scope.querySelector('#QuickInfo' + esc)) || scope.querySelector('#' + esc) || scope.querySelector('[name="' + fieldName + '"]') ||
                (isQuickPopup ? scope.querySelector('.e-subject.e-field, input') : null);
            if (!field) { return; }
            var box = isQuickPopup ? scope : (field.closest('.e-dialog, .e-schedule-dialog') || document.body);
            var f = rectOf(field), b = rectOf(box);
            var top = f.bottom - b.top - box.clientTop + box.scrollTop + 2;
            var left = f.left - b.left - box.clientLeft + box.scrollLeft;
            var position = {};
            position[fieldName] = 'top:' + Math.round(top) + 'px;left:' + Math.round(left) + 'px;';
            call(s, 'ErrorPositioning', position, !!isQuickPopup).then(function () { requestAnimationFrame(fixTip); });
            function fixTip() {
                // The tooltip is placed under the field whatever box it ends up positioned in.
                var tip = document.getElementById(fieldName + '_Error');
                var cb = tip && tip.offsetParent;
                if (!cb || !field.isConnected) { return; }
                var c = rectOf(cb), fr = rectOf(field);
                tip.style.position = 'absolute';
                tip.style.top = (fr.bottom - c.top - cb.clientTop + cb.scrollTop + 2) + 'px';
                tip.style.left = (fr.left - c.left - cb.clientLeft + cb.scrollLeft) + 'px';
            }
        },

        inlineEdit: function (dataId, mode, hasEventTemplate, guid, isServerBinding, color, subject) {
            var s = get(dataId);
            if (!s) { return; }
            closeQuick(s);
            if (mode === 'Event') {
                var app = guid ? visibleApp(s, String(guid), s.lastEvent) : null;
                if (!app) { return; }
                var target = app.querySelector('.e-subject') || app;
                startInline(s, rectOf(target), subject, null, function (text) { call(s, 'SaveInlineAppointment', text); });
                return;
            }
            var sel = liveSelection(s);
            if (!sel.length) { return; }
            var r = rangeOf(s, sel);
            var grouped = sel[0].hasAttribute('data-group-index');
            startInline(s, unionRect(sel), '', color, function (text) {
                var item = { StartTime: iso(r.start), EndTime: iso(r.end), IsAllDay: r.isAllDay, Subject: text };
                call(s, 'AddInlineAppointment', item, grouped ? r.group : null);
            });
        },

        // ---- hit tests and selection queries

        getElementInfo: function (dataId, left, top) {
            var s = get(dataId);
            var el = s ? document.elementFromPoint(left, top) : null;
            if (!el || !s.el.contains(el)) { return null; }
            var app = el.closest('[data-guid]');
            if (app) { return { elementType: 'event', guid: app.getAttribute('data-guid'), isAllDay: false }; }
            var cell = el.closest(CELL_SELECTOR);
            if (cell) {
                var r = cellRange(s, cell);
                return {
                    elementType: cell.classList.contains('e-all-day-cells') ? 'allDayCell' : 'workCell', startTime: iso(r.start), endTime: iso(r.end),
                    isAllDay: r.isAllDay, groupIndex: r.group, rowIndex: cell.parentElement.sectionRowIndex, colIndex: cell.cellIndex
                };
            }
            var header = el.closest('td[data-date]');
            if (header) {
                var start = +header.getAttribute('data-date');
                var type = header.classList.contains('e-time-cells') ? 'minorSlot' : header.classList.contains('e-time-slots') ? 'majorSlot' : 'headerCell';
                var len = type === 'headerCell' ? DAY : slotMs(s);
                return { elementType: type, startTime: iso(start), endTime: iso(start + len), isAllDay: type === 'headerCell', groupIndex: groupOf(header), rowIndex: header.parentElement.sectionRowIndex, colIndex: header.cellIndex };
            }
            var res = el.closest('.e-resource-cells');
            if (res) { return { elementType: 'resource', groupIndex: groupOf(res), isAllDay: false, rowIndex: res.parentElement.sectionRowIndex, colIndex: res.cellIndex }; }
            return null;
        },

        getTargetDetails: function (dataId, left, top, mode) {
            var s = get(dataId);
            var el = s ? document.elementFromPoint(left, top) : null;
            var inside = el && s.el.contains(el);
            if (mode === 'cell') {
                var cell = inside ? cellAt(s, left, top) : null;
                return cell ? cellArgs(cellRange(s, cell)) : null;
            }
            if (mode === 'event') {
                var app = inside ? el.closest('[data-guid]') : null;
                return app ? app.getAttribute('data-guid') : '';
            }
            var res = inside ? el.closest('.e-resource-cells') : null;
            if (!res) { return ''; }
            if (isTimeline(s) || viewName(s) === 'TimelineYear') {
                var g = groupOf(res);
                if (g != null) { return String(g); }
            }
            var cells = toArray(res.parentElement.children).filter(function (c) { return !c.classList.contains('e-left-indent'); });
            return String(cells.indexOf(res));
        },

        getRowIndex: function (dataId, left, top) {
            var s = get(dataId);
            var el = s ? document.elementFromPoint(left, top) : null;
            var res = el && s.el.contains(el) ? el.closest('.e-resource-cells') : null;
            return res ? String(res.parentElement.sectionRowIndex) : '';
        },

        getSelectedDetails: function (dataId, isEvent) {
            var s = get(dataId);
            if (!s) { return isEvent ? [] : null; }
            if (isEvent) { return s.selEvents.slice(); }
            return cellArgs(rangeOf(s, liveSelection(s)));
        },

        // ---- scrolling, resources and work hours

        scrollTo: function (dataId, hour, scrollDate) {
            var s = get(dataId);
            if (s) { scrollToTime(s, hour || null, parseWall(scrollDate)); }
        },

        scrollToResource: function (dataId, index, groupIndex) {
            var s = get(dataId);
            var cw = s && contentWrap(s);
            var v = s && viewEl(s);
            if (!cw) { return; }
            var rows = toArray(v.querySelectorAll('.e-resource-column-wrap tbody > tr'));
            if (rows.length) {
                var row = rows[index];
                if (row) { cw.scrollTop += rectOf(row).top - rectOf(cw).top; }
            } else {
                var headerRows = toArray(v.querySelectorAll('.e-date-header-wrap tr')).filter(function (tr) { return tr.querySelector('.e-resource-cells'); });
                var tr = headerRows[groupIndex] || headerRows[headerRows.length - 1];
                var cell = tr ? tr.querySelectorAll('.e-resource-cells')[index] : null;
                if (cell) { cw.scrollLeft += rectOf(cell).left - rectOf(cw).left; }
            }
            syncScroll(s);
        },

        setWorkHours: function (dataId, dates, start, end, groupIndex) { workHours(get(dataId), dates, start, end, groupIndex, true); },

        resetWorkHours: function (dataId, dates, start, end, groupIndex) { workHours(get(dataId), dates, start, end, groupIndex, false); },

        setWorkDays: function (dataId, dates, groupIndex) { workDays(get(dataId), dates, groupIndex, true); },

        resetWorkDays: function (dataId, dates, groupIndex) { workDays(get(dataId), dates, groupIndex, false); },

        // ---- clipboard

        processCutCopyAction: function (dataId, isCut, copiedData) {
            var s = get(dataId);
            if (!s || copiedData == null) { return; }
            var text = JSON.stringify([copiedData]);
            s.clip = { text: text, isCut: !!isCut };
            if (navigator.clipboard && navigator.clipboard.writeText) { navigator.clipboard.writeText(text).catch(function () { }); }
        },

        processPasteAction: function (dataId, cellData) {
            var s = get(dataId);
            if (s) { pasteTo(s, cellData); }
        },

        // ---- print and export

        printSchedule: function (dataId) { print(get(dataId), null); },

        printWithOptions: function (dataId, ref, options) { print(get(dataId), options || null); },

        exportSave: function (fileName, base64) {
            var bytes = atob(base64 || '');
            var buffer = new Uint8Array(bytes.length);
            for (var i = 0; i < bytes.length; i++) { buffer[i] = bytes.charCodeAt(i); }
            var type = /\.csv$/i.test(fileName) ? 'text/csv' : /\.xlsx$/i.test(fileName) ? 'application/vnd.openxmlformats-officedocument.spreadsheetml.sheet' : 'application/octet-stream';
            download(new Blob([buffer], { type: type }), fileName);
        },

        exportToICS: function (icsText, fileName) {
            download(new Blob([icsText || ''], { type: 'text/calendar' }), (fileName || 'Calendar') + '.ics');
        },

        // ---- agent tools (WebMCP)

        registerWebMcpTools: function (dataId, tools, toolPrefix) {
            // Called before initialize too: the instance is looked up when a tool runs.
            var mc = navigator.modelContext;
            api.unregisterWebMcpTools(dataId);
            var names = webMcpNames[dataId] = [];
            if (!mc || typeof mc.registerTool !== 'function') { return; }
            var prefix = String(toolPrefix || 'schedule').replace(/_/g, '-');
            (tools || []).forEach(function (tool) {
                var name = prefix + '_' + tool.name;
                var schema = tool.inputSchema;
                if (typeof schema === 'string') { try { schema = JSON.parse(schema); } catch (err) { schema = { type: 'object' }; } }
                var definition = {
                    name: name,
                    description: tool.description || '',
                    inputSchema: schema || { type: 'object' },
                    execute: function (args) {
                        return call(get(dataId), 'InvokeWebMcpToolExecute', name, JSON.stringify(args || {})).then(function (text) {
                            try { return JSON.parse(text); } catch (err) { return { content: [{ type: 'text', text: String(text) }], isError: false }; }
                        });
                    }
                };
                if (tool.annotations) { definition.annotations = tool.annotations; }
                mc.registerTool(definition);
                names.push(name);
            });
        },

        unregisterWebMcpTools: function (dataId) {
            var mc = navigator.modelContext, names = webMcpNames[dataId] || [];
            delete webMcpNames[dataId];
            if (mc && typeof mc.unregisterTool === 'function') {
                names.forEach(function (name) { try { mc.unregisterTool(name); } catch (err) { /* already gone */ } });
            }
        }
    };

    function workHours(s, dates, start, end, groupIndex, add) {
        if (!s) { return; }
        var days = (dates || []).map(function (d) { return dayOf(parseWall(d)); });
        var from = start ? timeOfDay(start) : 0;
        var to = end ? timeOfDay(end) : DAY;
        workCells(s).forEach(function (c) {
            var ms = +c.getAttribute('data-date');
            var day = dayOf(ms);
            if (days.indexOf(day) < 0 || (groupIndex != null && groupOf(c) !== groupIndex)) { return; }
            if (ms - day >= from && ms - day < to) { c.classList.toggle('e-work-hours', add); }
        });
    }

    function workDays(s, dates, groupIndex, add) {
        if (!s) { return; }
        var days = dates ? dates.map(function (d) { return dayOf(parseWall(d)); }) : null;
        var wh = s.opts.workHours || {};
        var from = timeOfDay(wh.start || '09:00'), to = timeOfDay(wh.end || '18:00');
        workCells(s).forEach(function (c) {
            var ms = +c.getAttribute('data-date');
            var day = dayOf(ms);
            if ((days && days.indexOf(day) < 0) || (groupIndex != null && groupOf(c) !== groupIndex)) { return; }
            if (!add) { c.classList.remove('e-work-days'); c.classList.remove('e-work-hours'); return; }
            if (isTimedView(s)) {
                if (ms - day >= from && ms - day < to) { c.classList.add('e-work-hours'); }
            } else {
                c.classList.add('e-work-days');
            }
        });
    }

    function print(s, size) {
        if (!s) { return; }
        var win = window.open('', '_blank');
        if (!win) { return; }
        var head = toArray(document.querySelectorAll('link[rel="stylesheet"], style')).map(function (n) { return n.outerHTML; }).join('');
        var clone = s.el.cloneNode(true);
        toArray(clone.querySelectorAll('.e-quick-popup-wrapper, .e-more-popup-wrapper, .e-header-popup')).forEach(function (n) { n.remove(); });
        toArray(clone.querySelectorAll('.e-content-wrap, .e-date-header-wrap, .e-time-cells-wrap, .e-resource-column-wrap')).forEach(function (n) {
            n.style.height = 'auto';
            n.style.overflow = 'visible';
        });
        clone.style.height = size && size.height ? unit(size.height) : 'auto';
        if (size && size.width) { clone.style.width = unit(size.width); }
        win.document.open();
        win.document.write('<!DOCTYPE html><html><head><base href="' + document.baseURI + '">' + head + '</head><body class="e-print">' + clone.outerHTML + '</body></html>');
        win.document.close();
        setTimeout(function () { win.focus(); win.print(); win.close(); }, 300);
    }

    sf.Schedule = sf.Schedule || {};
    Object.keys(api).forEach(function (name) { sf.Schedule[name] = api[name]; });
})();
