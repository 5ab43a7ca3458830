namespace NotesApp.Interfaces
{
    /// <summary>
    /// Lets a page hand its result back to the page that opened it.
    /// </summary>
    public interface ICallBack
    {
        void OnDataReceived(object data);
    }
}
