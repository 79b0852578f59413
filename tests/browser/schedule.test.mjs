// Browser tests of the gestures that only the browser script carries. They build and start the
// example on 127.0.0.1:5099, drive Debian's chromium through
// playwright-core (launch gives it a new empty --user-data-dir), open a fresh context (fresh page
// data and storage) for each test, and stop the example at the end.
import { test, before, after, afterEach } from 'node:test';
import assert from 'node:assert/strict';
import { spawn } from 'node:child_process';
import { chromium } from 'playwright-core';

const url = 'http://127.0.0.1:5099/';
const now = new Date();
// A cell's data-date is its wall-clock time written as UTC milliseconds.
const at = (hour, day = now.getDate(), month = now.getMonth()) => Date.UTC(now.getFullYear(), month, day, hour);
const cell = (page, time) => page.locator(`td.e-work-cells[data-date="${time}"]`);
const event = (page, subject) => page.locator('.e-appointment', { hasText: subject });
let server, browser, context, page;

before(async () => {
    if (await fetch(url).then(() => true, () => false)) { throw new Error(`something else answers on ${url}`); }
    server = spawn('dotnet', ['run', '--project', 'example', '--urls', url],
        { cwd: new URL('../..', import.meta.url), detached: true, stdio: 'ignore' });
    const exited = new Promise((_, fail) => server.on('exit', code => fail(new Error(`the example stopped (${code})`))));
    for (let i = 0; ; i++) {
        if (await Promise.race([fetch(url).then(r => r.ok, () => false), exited])) { break; }
        if (i > 600) { throw new Error('the example did not answer'); }
        await new Promise(r => setTimeout(r, 500));
    }
    browser = await chromium.launch({ executablePath: '/usr/bin/chromium', headless: true, args: ['--no-sandbox',
        '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
});

after(async () => {
    await browser?.close();
    if (server?.exitCode === null) { process.kill(-server.pid); }
});

afterEach(() => context?.close());

async function open(initScript) {
    context = await browser.newContext({ viewport: { width: 1300, height: 1000 } });
    context.setDefaultTimeout(15000);
    if (initScript) { await context.addInitScript(initScript); }
    page = await context.newPage();
    await page.goto(url);
    await event(page, 'Planning').waitFor();
    return page;
}

const box = locator => locator.boundingBox();
// The part of an element's box that the ancestors which clip their content leave in sight.
const shown = locator => locator.evaluate(el => {
    const r = el.getBoundingClientRect(), v = { top: r.top, bottom: r.bottom, left: r.left, right: r.right };
    for (let p = el.parentElement; p; p = p.parentElement) {
        if (getComputedStyle(p).overflow === 'visible') { continue; }
        const c = p.getBoundingClientRect();
        v.top = Math.max(v.top, c.top); v.bottom = Math.min(v.bottom, c.bottom); v.left = Math.max(v.left, c.left); v.right = Math.min(v.right, c.right);
    }
    return { x: v.left, y: v.top, width: Math.max(0, v.right - v.left), height: Math.max(0, v.bottom - v.top) };
});
const near = (a, b, what) => assert.ok(Math.abs(a - b) <= 3, `${what}: ${a} is not at ${b}`);

async function until(check) {
    for (let i = 0; ; i++) {
        try { return await check(); } catch (err) { if (i > 50) { throw err; } }
        await new Promise(r => setTimeout(r, 100));
    }
}

// Presses at (x, y), moves dy pixels down in steps and lets go.
async function drag(x, y, dy) {
    await page.mouse.move(x, y);
    await page.mouse.down();
    await page.mouse.move(x, y + dy / 2, { steps: 5 });
    await page.mouse.move(x, y + dy, { steps: 5 });
    await page.mouse.up();
}

test('Week view shows an appointment at its time', async () => {
    await open();
    const b = await box(event(page, 'Planning')), ten = await box(cell(page, at(10)));
    near(b.y, ten.y, 'top');
    near(b.y + b.height, ten.y + 3 * ten.height, 'bottom');
    assert.ok(b.x >= ten.x && b.x < ten.x + ten.width, 'in the column of today');
});

test('clicking a free cell and saving a subject adds the appointment', async () => {
    await open();
    await cell(page, at(13)).click();
    // The subject is required: an empty one is refused with a message under the field.
    await page.click('.e-quick-popup-wrapper .e-event-create');
    const message = page.locator('#Subject_Error', { hasText: 'This field is required.' });
    await message.waitFor();
    await until(async () => {
        const field = await box(page.locator('.e-quick-popup-wrapper .e-subject')), m = await box(message);
        near(m.y, field.y + field.height + 2, 'message top');
        near(m.x, field.x, 'message left');
    });
    await page.fill('.e-quick-popup-wrapper .e-subject', 'Review');
    await page.click('.e-quick-popup-wrapper .e-event-create');
    await event(page, 'Review').waitFor();
    const b = await box(event(page, 'Review')), content = await box(page.locator('.e-content-wrap'));
    near(b.y, (await box(cell(page, at(13)))).y, 'top');
    assert.ok(b.y >= content.y && b.y + b.height <= content.y + content.height, 'in sight');
});

test('an appointment opens its quick info popup, and Delete removes it', async () => {
    await open();
    await event(page, 'Planning').click();
    await page.locator('.e-quick-popup-wrapper .e-event-popup', { hasText: 'Planning' }).waitFor();
    await page.click('.e-quick-popup-wrapper .e-event-delete');
    await page.click('.e-quick-dialog .e-quick-alertok');
    await event(page, 'Planning').waitFor({ state: 'detached' });
});

test('dragging an appointment one hour down moves it', async () => {
    await open();
    const b = await box(event(page, 'Planning')), hour = 2 * (await box(cell(page, at(10)))).height;
    await drag(b.x + b.width / 2, b.y + 30, hour);
    await until(async () => assert.match(await event(page, 'Planning').getAttribute('aria-label'), /11:00.*12:30/));
    near((await box(event(page, 'Planning'))).y, (await box(cell(page, at(11)))).y, 'top');
});

test('dragging the bottom edge lengthens an appointment', async () => {
    await open();
    const b = await box(event(page, 'Planning')), hour = 2 * (await box(cell(page, at(10)))).height;
    await event(page, 'Planning').hover();
    await drag(b.x + b.width / 2, b.y + b.height - 2, hour);
    await until(async () => assert.match(await event(page, 'Planning').getAttribute('aria-label'), /10:00.*12:30/));
    const after = await box(event(page, 'Planning'));
    near(after.y, b.y, 'top');
    near(after.height, b.height + hour, 'height');
});

test('the date range button opens a calendar, and picking a date navigates', async () => {
    await open();
    await page.click('.e-date-range button');
    await page.click('.e-header-popup.e-popup-open .e-next');
    await page.locator('.e-header-popup .e-cell:not(.e-other-month) .e-day', { hasText: /^15$/ }).click();
    await page.locator(`.e-header-cells[data-date="${at(0, 15, now.getMonth() + 1)}"]`).waitFor();
    await page.locator('.e-header-popup.e-popup-open').waitFor({ state: 'detached' });
});

test('the agent tool createEvent adds an appointment once allowed', async () => {
    await open(() => {
        const tools = window.agentTools = {};
        Object.defineProperty(navigator, 'modelContext', { value: { registerTool(t) { tools[t.name] = t; }, unregisterTool(name) { delete tools[name]; } } });
    });
    const result = page.evaluate(async () => {
        const createEvent = await new Promise(r => { const t = setInterval(() => {
            const tool = Object.values(window.agentTools).find(x => x.name.endsWith('_createEvent'));
            if (tool) { clearInterval(t); r(tool); }
        }, 50); });
        const d = new Date(), day = `${d.getFullYear()}-${String(d.getMonth() + 1).padStart(2, '0')}-${String(d.getDate()).padStart(2, '0')}`;
        return createEvent.execute({ eventData: { Subject: 'Agent call', StartTime: day + 'T14:00:00', EndTime: day + 'T15:00:00' } });
    });
    await page.locator('.e-quick-dialog', { hasText: 'Agent call' }).locator('.e-quick-alertok').click();
    assert.match((await result).content[0].text, /"success":true/);
    await event(page, 'Agent call').waitFor();
    near((await box(event(page, 'Agent call'))).y, (await box(cell(page, at(14)))).y, 'top');
});

test('buffer bands show before and after an appointment, in Week and in Timeline Day', async () => {
    await open();
    const planning = event(page, 'Planning');
    await planning.scrollIntoViewIfNeeded();
    // 30 minutes before (one cell) and 15 after (half a cell), above and below the box.
    const slot = (await box(cell(page, at(10)))).height;
    let b = await box(planning), before = await shown(planning.locator('.e-event-buffer-before')), after = await shown(planning.locator('.e-event-buffer-after'));
    near(before.y + before.height, b.y, 'before band bottom');
    near(before.height, slot, 'before band height');
    near(after.y, b.y + b.height, 'after band top');
    near(after.height, slot / 2, 'after band height');

    await page.click('.e-toolbar-item.e-views.e-timeline-day');
    await page.locator('.e-table-wrap.e-timeline-day-view').waitFor();
    await until(async () => assert.ok((await box(planning)).width > 50, 'placed'));
    await planning.scrollIntoViewIfNeeded();
    const width = (await box(page.locator(`.e-timeline-day-view td.e-work-cells[data-date="${at(10)}"]`).first())).width;
    b = await box(planning);
    before = await shown(planning.locator('.e-event-buffer-before'));
    after = await shown(planning.locator('.e-event-buffer-after'));
    near(before.x + before.width, b.x, 'before band right');
    near(before.width, width, 'before band width');
    near(after.x, b.x + b.width, 'after band left');
    near(after.width, width / 2, 'after band width');
    assert.ok((await shown(planning.locator('.e-subject'))).height > 10, 'the subject stays in sight');
});

test('Month Agenda marks the days with appointments and keeps each week number beside its row', async () => {
    await open();
    await page.click('.e-toolbar-item.e-views.e-month');
    await page.locator('.e-table-wrap.e-month-view').waitFor();
    await page.click('.e-toolbar-item.e-views.e-month-agenda');
    await page.locator('.e-table-wrap.e-month-agenda-view').waitFor();
    await until(async () => {
        const weeks = page.locator('.e-month-agenda-view .e-week-number'), rows = page.locator('.e-month-agenda-view .e-content-table > tbody > tr');
        assert.equal(await weeks.count(), await rows.count());
        for (let i = 0; i < await rows.count(); i++) {
            const w = await box(weeks.nth(i)), r = await box(rows.nth(i));
            near(w.y, r.y, `week ${i} top`);
            near(w.height, r.height, `week ${i} height`);
        }
    });
    const today = page.locator(`.e-month-agenda-view td.e-work-cells[data-date="${at(0)}"]`);
    const mark = await box(today.locator('.e-appointment-indicator'));
    assert.ok(mark.height > 0 && mark.y >= (await box(today.locator('.e-date-header'))).y, 'a mark under the day number');
    const list = await box(page.locator('.e-month-agenda-view .e-appointment', { hasText: 'Planning' })), content = await box(page.locator('.e-content-wrap'));
    assert.ok(list.y + list.height <= content.y + content.height, 'the day\'s list inside the scheduler');
});

test('Year view keeps each week number to the height of its row of day numbers', async () => {
    await open();
    await page.click('.e-toolbar-item.e-views.e-year');
    await page.locator('.e-table-wrap.e-year-view').waitFor();
    const heights = await page.locator('.e-year-view .e-month-calendar tr:has(> .e-week-number)').evaluateAll(rows => rows.map(r =>
        [r.querySelector('.e-week-number').getBoundingClientRect().height, r.querySelector('.e-day').getBoundingClientRect().height]));
    assert.ok(heights.length > 0, 'week numbers shown');
    // A row holds a day number and at most a mark under it, not the stylesheet's 80 px week cell.
    for (const [week, day] of heights) { assert.ok(week < 2 * day, `a week number ${week} px tall beside ${day} px day numbers`); }
});

test('Agenda opened straight from the page loads further days at the end of its scroll', async () => {
    await open(() => localStorage.setItem('example-schedule', JSON.stringify({ currentView: 'Agenda', viewIndex: 5,
        selectedDate: new Date(Date.now() - new Date().getTimezoneOffset() * 60000).toISOString().slice(0, 10) + 'T00:00:00' })));
    const first = () => page.locator('.e-agenda-view .e-agenda-cells[data-date]').first().getAttribute('data-date');
    const before = +(await first());
    await page.locator('.e-content-wrap').evaluate(cw => { cw.scrollTop = cw.scrollHeight; });
    await until(async () => assert.ok(+(await first()) > before, 'later days are shown'));
});
