/*
 * Holds one note as a row for the SQLite library, with flags and audit fields alongside the text;
 * Title and Highlights keep their values in private backing properties and raise PropertyChanged
 * through OnChanged when set, so bound views can refresh.
 */
using System;
using System.ComponentModel;
using SQLite;

namespace NotesApp.Classes
{
    public class Notes : INotifyPropertyChanged
    {
        /// <summary>
        /// SQLite assigns this value when the row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so a note can leave this unset.
        /// </summary>
        public int? NotesId { get; set; }


        public string Title
        {
            get
            {
                return _Title;
            }

            set
            {
                if (_Title != value)
                {
                    this._Title = value;
                }
                OnChanged("Title");

            }
        }

        public string Highlights
        {
            get
            {
                return _Highlights;
            }
            set
            {
                if (_Highlights != value)
                {
                    this._Highlights = value;
                }
                OnChanged("Highlights");
            }

        }

        private string _Title { get; set; }


        private string _Highlights { get; set; }

        public bool IsActive { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsSync { get; set; }
        public int UserId { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime UpdatedDate { get; set; }



        public int CreatedBy { get; set; }


        public int UpdatedBy { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name; when nothing has subscribed, the
        /// null check skips the call.
        /// </summary>
        public void OnChanged(string name)
        {

            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
