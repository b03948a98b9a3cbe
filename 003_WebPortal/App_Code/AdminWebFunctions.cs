// Imported by the web admin page, nothing used from it.
namespace NortaZo.TC.AdminWebFunctions { }
