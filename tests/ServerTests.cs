/*
 * Runs the app against a ServerSession whose Url it is given, and checks login, logout and
 * background sync through the screens and the rows in the data folder. LogIn walks from the list
 * through Settings to the login page, submits, and returns the resulting screen. Sync finishes
 * later than the taps that start it, so its checks poll with Folders.WaitFor instead of reading
 * once.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using NotesApp.Classes;
using Xunit;

namespace NotesApp.Tests
{
    /// <summary>
    /// Login, Logout and Sync against the notes server stand-in, each on an empty data folder.
    /// </summary>
    public class ServerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each [Fact], so each test gets a fresh folder.
        /// </summary>
        readonly string data = Folders.New();

        static string LogIn(PhoneSession phone, string email, string password)
        {
            phone.Tap("settings.png");
            // The first Login tap opens the login page from Settings, and the second, on that
            // page, submits the form.
            phone.Tap("Login");
            phone.Type("Username", email);
            phone.Type("Password", password);
            return phone.Tap("Login");
        }

        [Fact]
        public void Login_StoresTheUserAndMovesTheNotesToIt()
        {
            using var server = new ServerSession();
            using (var phone = new PhoneSession(data, server.Url))
            {
                phone.TakeNote("Mine", "Before login");
                // Before login, Settings offers Login, and back returns to the list.
                Assert.Contains("Login", phone.Tap("settings.png"));
                phone.Tap("imgback.png");
                string settings = LogIn(phone, "Ben@example.com", "Ben5678");
                // The loader screen is displayed while the request is pending, and Shown keeps it
                // after it has gone.
                Assert.Contains("== CustomLoader (waiting) ==\n1. Please Wait", phone.Shown);
                Assert.StartsWith("== Settings ==", settings);
                Assert.Contains("Logout", settings);
            }
            using (var db = Folders.Database(data))
            {
                Assert.Equal("ben@example.com", db.Table<Users>().Single().Username);
                // The note taken before login now carries this account's expected user id, 2, in
                // both tables.
                Assert.Equal(2, db.Table<Notes>().Single().UserId);
                Assert.Equal(2, db.Table<NotesDetail>().Single().UserId);
            }
            // A fresh session still shows Logout, so the login survives a restart.
            using (var phone = new PhoneSession(data, server.Url))
                Assert.Contains("Logout", phone.Tap("settings.png"));
        }

        [Fact]
        public void Login_Errors_ShowAnAlertOrKeepThePage_AndHideTheLoader()
        {
            using (var server = new ServerSession())
            using (var phone = new PhoneSession(data, server.Url))
            {
                string alert = LogIn(phone, "", "anything");
                // An empty email gives exactly this alert.
                Assert.Equal("== InfoPopup ==\n1. Alert\n2. Please enter your email\n3. Ok", alert);
                // Ok dismisses the alert and returns to the login page.
                Assert.StartsWith("== Login ==", phone.Tap("Ok"));
                phone.Type("Username", "anna@example.com");
                phone.Type("Password", "wrong");
                // A wrong password leaves the login page in place.
                Assert.StartsWith("== Login ==", phone.Tap("Login"));
            }
            using (var db = Folders.Database(data))
                Assert.Empty(db.Table<Users>().ToList());
            // Nothing listens on this port, so the request fails and an alert is shown.
            string stopped = "http://127.0.0.1:" + Folders.FreePort() + "/";
            using (var phone = new PhoneSession(data, stopped))
            {
                string alert = LogIn(phone, "anna@example.com", "anna1234");
                Assert.StartsWith("== InfoPopup ==\n1. Alert", alert);
                Assert.StartsWith("== Login ==", phone.Tap("Ok"));
            }
            // A server that answers an empty page, not the login JSON.
            using (var other = new HttpListener())
            {
                string url = "http://127.0.0.1:" + Folders.FreePort() + "/";
                other.Prefixes.Add(url);
                other.Start();
                // Each incoming request is answered with an empty response.
                Task.Run(() => { while (true) other.GetContext().Response.Close(); });
                using var phone = new PhoneSession(data, url);
                // A reply that is not the login JSON keeps the login page.
                Assert.StartsWith("== Login ==", LogIn(phone, "anna@example.com", "anna1234"));
            }
        }

        [Fact]
        public void Logout_DeletesTheDataAndStartsAnEmptyList()
        {
            using var server = new ServerSession();
            using var phone = new PhoneSession(data, server.Url);
            phone.TakeNote("Private", "Goes with logout");
            LogIn(phone, "anna@example.com", "anna1234");
            // Login lands on Settings, so the pin is set there directly.
            phone.Type("New Pin", "1234");
            phone.Tap("Save");
            phone.Tap("settings.png");
            string list = phone.Tap("Logout");
            // Logout returns an empty list with exactly these four items.
            Assert.Equal("== NotesPage ==\n1. Notes\n2. [Search for Notes: ]\n3. settings.png\n4. Take a Note", list);
            Assert.Contains("Login", phone.Tap("settings.png"));
            // A new pin saves with no old pin, so logout also cleared the stored pin.
            phone.Type("New Pin", "4321");
            Assert.StartsWith("== NotesPage ==", phone.Tap("Save"));
            using var db = Folders.Database(data);
            // Logout removes both the note and the user rows.
            Assert.Empty(db.Table<Notes>().ToList());
            Assert.Empty(db.Table<Users>().ToList());
        }

        [Fact]
        public void Sync_SendsNewEditedAndDeletedNotes_UnderTheServersId()
        {
            using var server = new ServerSession();
            using var phone = new PhoneSession(data, server.Url);
            using var db = Folders.Database(data);
            phone.TakeNote("First", "Synced body");
            // Wait until the background sync marks the note row as synced.
            Folders.WaitFor(() => db.Table<Notes>().Single().IsSync);
            Assert.Contains("\"Details\": \"Synced body\"", server.NotesJson);
            // NotesId holds the id that the server gave the note.
            int notesId = db.Table<Notes>().Single().NotesId.Value;
            Assert.True(db.Table<NotesDetail>().Single().IsSync);

            phone.Tap("First");
            phone.Type("Titles", "Edited");
            phone.Tap("imgback.png");
            Folders.WaitFor(() => server.NotesJson.Contains("\"Title\": \"Edited\""));
            // The edit keeps the same server id, and the old title is gone from the server's JSON,
            // so the note was updated in place rather than added again.
            Assert.Equal(notesId, db.Table<Notes>().Single().NotesId);
            Assert.DoesNotContain("\"First\"", server.NotesJson);

            phone.Tap("Edited");
            phone.Tap("delete.png");
            // Deleting sends the note with IsDeleted set to true.
            Folders.WaitFor(() => server.NotesJson.Contains("\"IsDeleted\": true"));
        }
    }
}
