// Imported by the KMD decommission report, nothing used from it.
namespace NortaZo.TC.BACnetSchedulePeriod { }
