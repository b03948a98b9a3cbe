// Namespaces of the maker's libraries that files of this part import without using anything from them.
namespace NortaZo.TC.BACnetSchedulePeriod { }
namespace NortaZo.TC.BACnetObjects { }
namespace NortaZo.TC.QUABEZOGlobals { }
