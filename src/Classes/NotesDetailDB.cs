/*
 * Inserts and updates note bodies in the local NotesDetail table.
 */
namespace NotesApp.Classes
{
    public class NotesDetailDB : DB_Helper
    {
        public void AddNotesDetail(NotesDetail notesDetail)
        {
            db.Insert(notesDetail);
        }

        public void UpdateNotesDetail(NotesDetail notesDetail)
        {
            db.Update(notesDetail);
        }

        /// <summary>
        /// Gives every row, with no filter, to that user and clears its IsSync flag.
        /// </summary>
        public void UpdateNotesUserIdDetail(int user_id)
        {
            db.Execute("UPDATE NotesDetail SET UserId = ?, IsSync = 0", user_id);
        }
    }
}
