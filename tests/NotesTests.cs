/*
 * Drives the app through PhoneSession, which taps and types by visible label and returns the
 * screen as text, then checks that text and the rows read back through Folders.Database. Where a
 * test reads the database, it first closes the session, so the check sees only what the app saved
 * to the data folder. Every test gives the app a port with no listener, so these cover local
 * behaviour only.
 */
using System;
using System.Linq;
using NotesApp.Classes;
using Xunit;

namespace NotesApp.Tests
{
    /// <summary>
    /// The notes jobs, each on an empty data folder, with no server (sync then does nothing).
    /// </summary>
    public class NotesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each [Fact], so each test gets its own data folder and
        /// port.
        /// </summary>
        readonly string data = Folders.New();
        /// <summary>
        /// Nothing in these tests listens on this port, which the no-server case in the class
        /// summary relies on.
        /// </summary>
        readonly string noServer = "http://127.0.0.1:" + Folders.FreePort() + "/";

        [Fact]
        public void Start_ShowsSavedNotesAndNotTheDeletedOnes()
        {
            using (var phone = new PhoneSession(data, noServer))
            {
                phone.TakeNote("Keep me", "Stays in the list");
                phone.TakeNote("Drop me", "Goes away");
                // Tapping a card's title opens its editor, where delete.png deletes the note.
                phone.Tap("Drop me");
                phone.Tap("delete.png");
            }
            // A new session on the same folder shows what a restart of the app would load.
            using (var phone = new PhoneSession(data, noServer))
            {
                Assert.StartsWith("== NotesPage ==", phone.Screen);
                Assert.Contains("Keep me | Stays in the list", phone.Screen);
                Assert.DoesNotContain("Drop me", phone.Screen);
            }
        }

        [Fact]
        public void TakeNote_SavesBothRowsAndShowsTheCard()
        {
            using (var phone = new PhoneSession(data, noServer))
            {
                // The body holds a backslash and an n as two characters, and the assertions below
                // expect a real line break in Details.
                string screen = phone.TakeNote("Shopping", "Two litres of whole\\nmilk and bread");
                Assert.Contains("Shopping | Two litres of whole ", screen);
                // Shown also covers screens displayed earlier in the session, so this checks that
                // no alert appeared while saving.
                Assert.DoesNotContain("Alert", phone.Shown);
            }
            using var db = Folders.Database(data);
            Notes note = db.Table<Notes>().Single();
            NotesDetail detail = db.Table<NotesDetail>().Single();
            // The expected value is the body's first 20 characters, with the line break appearing
            // as a space.
            Assert.Equal("Two litres of whole ", note.Highlights);
            // The detail row links to its note by the note's local Id.
            Assert.Equal(note.Id, detail.NotesId);
            Assert.Equal("Two litres of whole\nmilk and bread", detail.Details);
            // With no login, the test expects the note to be saved under user id 6.
            Assert.Equal(6, note.UserId);
        }

        [Fact]
        public void TakeNote_WithTitleOrBodyEmpty_SavesNothingAndCloses()
        {
            using (var phone = new PhoneSession(data, noServer))
            {
                // An empty body closes the editor back to the list instead of saving.
                Assert.StartsWith("== NotesPage ==", phone.TakeNote("No body", ""));
                // In the second case only the body is typed, and the back button still returns to
                // the list.
                phone.Tap("Take a Note");
                phone.Type("Notes", "No title");
                Assert.StartsWith("== NotesPage ==", phone.Tap("imgback.png"));
                Assert.DoesNotContain("No body", phone.Screen);
            }
            using var db = Folders.Database(data);
            // Neither case leaves a row in either table.
            Assert.Empty(db.Table<Notes>().ToList());
            Assert.Empty(db.Table<NotesDetail>().ToList());
        }

        [Fact]
        public void EditNote_ShowsItAndUpdatesCardAndRows()
        {
            using (var phone = new PhoneSession(data, noServer))
            {
                phone.TakeNote("Draft", "First text");
                // Tapping a card opens the editor filled from the saved note, with today's date on
                // the edited line.
                string editor = phone.Tap("Draft");
                Assert.Contains("[Titles: Draft]", editor);
                Assert.Contains("[Notes: First text]", editor);
                Assert.Contains("Edited: " + DateTime.Now.ToString("MMM dd,yyyy"), editor);
                phone.Type("Titles", "Final");
                phone.Type("Notes", "Second text");
                // Back saves the changes and returns to the list.
                string list = phone.Tap("imgback.png");
                Assert.Contains("Final | Second text", list);
                Assert.DoesNotContain("Draft", list);
                // A new note starts with an empty title, so the editor does not carry over the
                // last note.
                Assert.Contains("[Titles: ]", phone.Tap("Take a Note"));
            }
            using var db = Folders.Database(data);
            // Single also proves that the edit updated the existing rows and added no second row.
            Assert.Equal("Final", db.Table<Notes>().Single().Title);
            Assert.Equal("Second text", db.Table<NotesDetail>().Single().Details);
        }

        [Fact]
        public void DeleteNote_LeavesTheListAndMarksBothRows()
        {
            using (var phone = new PhoneSession(data, noServer))
            {
                phone.TakeNote("Old", "Not needed");
                phone.Tap("Old");
                Assert.DoesNotContain("Old", phone.Tap("delete.png"));
            }
            using var db = Folders.Database(data);
            // Deletion only flags the rows: both stay in the database with IsDeleted set.
            Assert.True(db.Table<Notes>().Single().IsDeleted);
            Assert.True(db.Table<NotesDetail>().Single().IsDeleted);
        }

        [Fact]
        public void Search_MatchesTitleOrHighlightsInAnyCase_AndEmptyShowsAll()
        {
            using var phone = new PhoneSession(data, noServer);
            phone.TakeNote("Milk", "From the shop");
            phone.TakeNote("Bread", "with oat MILK");
            phone.TakeNote("Walk", "the dog");
            // The filter ignores case and matches highlights as well as titles, so "milk" finds
            // Milk by its title and Bread by "with oat MILK".
            string found = phone.Type("Search for Notes", "milk");
            Assert.Contains("Milk | From the shop", found);
            Assert.Contains("Bread | with oat MILK", found);
            Assert.DoesNotContain("Walk", found);
            // A note taken while the filter is set appears in the returned, filtered list.
            Assert.Contains("Oat milk | Cold", phone.TakeNote("Oat milk", "Cold"));
            phone.Tap("Bread");
            Assert.DoesNotContain("Bread", phone.Tap("delete.png"));
            // An empty filter brings back every remaining note, including Walk, which "milk" hid.
            Assert.Contains("Walk | the dog", phone.Type("Search for Notes", ""));
        }

        [Fact]
        public void Pin_ChangesOnlyWithTheStoredOldPin_AndSurvivesARestart()
        {
            using (var phone = new PhoneSession(data, noServer))
            {
                // With no stored pin, a new pin saves without an old one and returns to the list.
                phone.Tap("settings.png");
                phone.Type("New Pin", "1234");
                Assert.StartsWith("== NotesPage ==", phone.Tap("Save"));
            }
            using (var phone = new PhoneSession(data, noServer))
            {
                // In a new session the stored 1234 is required: a wrong old pin keeps the Settings
                // page, and the right one saves 5678.
                phone.Tap("settings.png");
                phone.Type("Old Pin", "0000");
                phone.Type("New Pin", "9999");
                Assert.StartsWith("== Settings ==", phone.Tap("Save"));
                phone.Type("Old Pin", "1234");
                phone.Type("New Pin", "5678");
                Assert.StartsWith("== NotesPage ==", phone.Tap("Save"));
            }
        }
    }
}
