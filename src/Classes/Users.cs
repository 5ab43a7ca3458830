/*
 * A locally stored user whose UserId key is set by the caller, not generated.
 */
using SQLite;

namespace NotesApp.Classes
{
    public class Users
    {
        [PrimaryKey]
        public int UserId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
