namespace NortaZo.TC.Globals
{
    /// <summary>
    /// A user of the site; <see cref="CurrentUser"/> is the one the program logged in, whose name requests carry.
    /// </summary>
    public class SecurityUser
    {
        public SecurityUser(int userID, string userName)
        {
            UserID = userID;
            UserName = userName;
        }

        public static SecurityUser CurrentUser { get; set; }

        public int UserID { get; }

        public string UserName { get; }
    }
}
