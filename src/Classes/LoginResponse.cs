using System.Collections.Generic;

namespace NotesApp.Classes
{
    /// <summary>
    /// The server's answer to a login: the matching user, or an empty list.
    /// </summary>
    public class LoginResponse
    {
        public List<Users> User { get; set; }
    }
}
