namespace NotesApp.Classes
{
    public class UsersDB : DB_Helper
    {
        /// <summary>
        /// Stores the user, replacing a row with the same UserId.
        /// </summary>
        public void AddUser(Users user)
        {
            db.InsertOrReplace(user);
        }
    }
}
