using Xamarin.Forms;

namespace NotesApp.Controls
{
    /// <summary>
    /// An Entry whose underline is drawn by each platform's renderer; nothing more in shared code.
    /// </summary>
    public class LineEntry : Entry
    {
    }
}
