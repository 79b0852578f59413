/*
 * Stand-in for the maker's base script. It offers what the scheduler and the other stand-ins
 * need from it: sfBlazor.isDevice (is this a touch/mobile device?), the copying of
 * data-sf-style attributes into inline styles, as they appear and whenever they change (the
 * markup writes its colours, widths and tooltip positions there instead of in style), and
 * sfBlazor.Tooltip.wire, which opens and closes the tooltip stand-in on hover.
 */
(function () {
    'use strict';

    var sf = window.sfBlazor = window.sfBlazor || {};

    // Read by the C# as DeviceMode (IsDevice).
    sf.isDevice = function () {
        var device = /Android|webOS|iPhone|iPad|iPod|BlackBerry|IEMobile|Opera Mini|Mobile/i.test(navigator.userAgent) ||
            (navigator.maxTouchPoints > 1 && /Macintosh/.test(navigator.userAgent));
        return { isDevice: device, IsDevice: device };
    };

    var applied = new WeakMap();

    // Sets each "name: value" pair of the attribute on element.style, and removes the properties
    // an earlier value set that the new one no longer has. Other inline styles are left alone.
    function applyStyle(el) {
        var text = el.getAttribute('data-sf-style');
        var names = [];
        (text || '').split(';').forEach(function (part) {
            var at = part.indexOf(':');
            if (at < 0) { return; }
            var name = part.slice(0, at).trim();
            var value = part.slice(at + 1).trim();
            if (!name) { return; }
            var important = /!important$/i.test(value);
            if (important) { value = value.replace(/!important$/i, '').trim(); }
            el.style.setProperty(name, value, important ? 'important' : '');
            names.push(name);
        });
        (applied.get(el) || []).forEach(function (name) {
            if (names.indexOf(name) < 0) { el.style.removeProperty(name); }
        });
        applied.set(el, names);
    }

    function applyTree(node) {
        if (node.nodeType !== 1) { return; }
        if (node.hasAttribute('data-sf-style')) { applyStyle(node); }
        Array.prototype.forEach.call(node.querySelectorAll('[data-sf-style]'), applyStyle);
    }

    var observer = new MutationObserver(function (records) {
        records.forEach(function (record) {
            if (record.type === 'attributes') {
                applyStyle(record.target);
            } else {
                Array.prototype.forEach.call(record.addedNodes, applyTree);
            }
        });
    });
    observer.observe(document, { attributes: true, attributeFilter: ['data-sf-style'], childList: true, subtree: true });
    if (document.documentElement) { applyTree(document.documentElement); }

    // The tooltip stand-in's element, with its .NET reference: opens the tooltip at the pointer
    // when it enters an element matching data-target inside data-target-container, and closes it
    // when the pointer leaves that element. Stops once the element is gone from the page.
    sf.Tooltip = sf.Tooltip || {};
    sf.Tooltip.wire = function (element, dotNetRef) {
        var current = null;
        function ignore() { /* the tooltip may be gone already */ }
        function onOver(e) {
            if (!element.isConnected) { document.removeEventListener('mouseover', onOver); return; }
            var target = element.dataset.target;
            if (!target) { return; }
            var selector = element.dataset.targetContainer;
            var container = selector ? document.querySelector(selector) : document;
            var hit = e.target.closest ? e.target.closest(target) : null;
            if (hit && !(container && container.contains(hit))) { hit = null; }
            if (hit === current) { return; }
            if (current) { dotNetRef.invokeMethodAsync('CloseAsync', null).catch(ignore); }
            current = hit;
            if (hit) { dotNetRef.invokeMethodAsync('OpenAsync', e.clientX, e.clientY).catch(ignore); }
        }
        document.addEventListener('mouseover', onOver);
    };
})();
