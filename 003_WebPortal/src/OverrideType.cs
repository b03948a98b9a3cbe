/*
 * Lists the override types as unsigned values, with Immediate zero and Scheduled one.
 */
namespace NortaZo.TC.WebPortal
{
    public enum OverrideType : uint
    {
        Immediate = 0,
        Scheduled = 1
    }
}
