using NotesApp.Views;
using Xamarin.Forms;

namespace NotesApp
{
    /// <summary>
    /// The start of the app. The host sets ScreenWidth and ScreenHeight before it creates App, as
    /// every page sizes its controls from them.
    /// </summary>
    public class App : Application
    {
        public static double ScreenWidth;
        public static double ScreenHeight;

        public App()
        {
            MainPage = new NavigationPage(new NotesPage());
        }
    }
}
