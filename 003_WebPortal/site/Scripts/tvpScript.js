// The schedule viewer's dialogs: while a dialog (the element of the class given) is open, the rest of the page is
// hidden from the keyboard; unsaved changes of the weekly and exception schedules are noted before leaving the page.
var WeeklyChanged = false;
var ExceptionChanged = false;

function hide_rest_of_dom(selector) {
    var dialog = document.querySelector(selector);
    var fields = document.querySelectorAll('input, select, textarea, a, button');
    for (var i = 0; i < fields.length; i++) {
        if (!dialog || !dialog.contains(fields[i])) {
            fields[i].setAttribute('tabindex', '-1');
        }
    }
}

function unhide_dom(selector) {
    var fields = document.querySelectorAll('[tabindex="-1"]');
    for (var i = 0; i < fields.length; i++) {
        fields[i].removeAttribute('tabindex');
    }
}

// Fits the window (a RadWindow's element) into the browser's view.
function PopupWindowResize(id) {
    var win = document.getElementById(id);
    if (win) {
        win.style.maxHeight = (window.innerHeight - 40) + 'px';
        win.style.overflow = 'auto';
    }
}

window.onbeforeunload = function () {
    if (WeeklyChanged || ExceptionChanged) {
        return 'The schedule has changes that are not submitted.';
    }
};
