using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SQLite;

namespace NotesApp.Classes
{
    /// <summary>
    /// Opens Notes.db3 in the local application data folder and makes sure its tables exist.
    /// NotesDB, NotesDetailDB and UsersDB build on it.
    /// </summary>
    public class DB_Helper
    {
        public SQLiteConnection db;

        public DB_Helper()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Notes.db3");
            db = new SQLiteConnection(path);
            db.CreateTable<Notes>();
            db.CreateTable<NotesDetail>();
            db.CreateTable<Users>();
        }

        public ObservableCollection<Notes> GetAllNotes()
        {
            return new ObservableCollection<Notes>(db.Table<Notes>().Where(x => !x.IsDeleted));
        }

        public NotesDetail GetNotesDetail(int notesId)
        {
            return db.Table<NotesDetail>().FirstOrDefault(x => x.NotesId == notesId);
        }

        public void DeleteAllData()
        {
            db.DeleteAll<Notes>();
            db.DeleteAll<NotesDetail>();
            db.DeleteAll<Users>();
        }
    }
}
