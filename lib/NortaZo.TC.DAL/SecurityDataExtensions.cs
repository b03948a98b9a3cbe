/*
 * Wraps the ref overloads of ISecurityData so callers can use out arguments. Each method seeds its
 * outputs, passes them by ref and returns the inner call's result, so an output keeps its seed
 * when the inner call leaves it unchanged.
 */
namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The out forms of the group look-ups some pages call beside the ref forms.
    /// </summary>
    public static class SecurityDataExtensions
    {
        public static bool GetGroupID(this ISecurityData dal, string groupName, out int groupId)
        {
            // -1 is the group id the caller sees when the look-up sets nothing.
            groupId = -1;
            return dal.GetGroupID(groupName, ref groupId);
        }

        public static bool GetGroupRank(this ISecurityData dal, int groupId, out int rank, out string errorMessage)
        {
            rank = 0;
            errorMessage = string.Empty;
            return dal.GetGroupRank(groupId, ref rank, ref errorMessage);
        }

        public static bool DoesGroupHaveModulePermission(this ISecurityData dal, int groupId, TCModules module, out bool hasPermission, out string errorMessage)
        {
            hasPermission = false;
            errorMessage = string.Empty;
            return dal.DoesGroupHaveModulePermission(groupId, module, ref hasPermission, ref errorMessage);
        }
    }
}
