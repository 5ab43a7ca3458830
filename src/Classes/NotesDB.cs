namespace NotesApp.Classes
{
    public class NotesDB : DB_Helper
    {
        /// <summary>
        /// Inserts the note, which sets its Id.
        /// </summary>
        public void AddNote(Notes note)
        {
            db.Insert(note);
        }

        public void UpdateNote(Notes note)
        {
            // The list keeps the objects it loaded, so one synced since then lacks the server's id.
            if (note.NotesId == null)
                note.NotesId = db.Find<Notes>(note.Id).NotesId;
            db.Update(note);
        }

        /// <summary>
        /// Gives every note to that user and marks it for the next sync.
        /// </summary>
        public void UpdateNoteUserId(int user_id)
        {
            db.Execute("UPDATE Notes SET UserId = ?, IsSync = 0", user_id);
        }
    }
}
