using System;
using SQLite;

namespace NotesApp.Classes
{
    /// <summary>
    /// The body of a note. NotesId holds the Id of its row in Notes.
    /// </summary>
    public class NotesDetail
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int NotesId { get; set; }

        public string Details { get; set; }

        public bool IsActive { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsSync { get; set; }

        public int UserId { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime UpdatedDate { get; set; }

        public int CreatedBy { get; set; }

        public int UpdatedBy { get; set; }
    }
}
