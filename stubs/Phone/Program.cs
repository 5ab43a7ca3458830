// Stand-in for the phone that hosts the app. It starts App as the Android platform would, sends
// Appearing and Disappearing as a phone does, and shows the top page as text: each visible control
// numbered in layout order. Input, one line at a time: "N" taps control N, "N text" types the text
// into entry or editor N ("\n" for a line break; an entry then gets Completed, as from the enter
// key), an empty line shows the screen again, "quit" or the end of input ends it. While the app
// waits on the server, the screen it shows then is printed as "(waiting)".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NotesApp;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    class Program
    {
        static App app;
        static bool dropping;
        static List<(Element control, object item)> controls = new List<(Element, object)>();

        static void Main()
        {
            MainThread mainThread = new MainThread();
            SynchronizationContext.SetSynchronizationContext(mainThread);
            // A phone always has its local application data folder.
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            App.ScreenWidth = 360;
            App.ScreenHeight = 640;
            app = new App();

            // The page under a pushed modal disappears and the modal appears; the reverse on a pop.
            app.ModalPushed += (sender, e) =>
            {
                IReadOnlyList<Page> modals = app.NavigationProxy.ModalStack;
                (modals.Count > 1 ? modals[modals.Count - 2] : app.MainPage).SendDisappearing();
                e.Modal.SendAppearing();
            };
            app.ModalPopped += (sender, e) =>
            {
                if (dropping)
                    return;
                e.Modal.SendDisappearing();
                (app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage).SendAppearing();
            };
            // A new MainPage drops the old modal pages and appears.
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage))
                    return;
                dropping = true;
                while (app.NavigationProxy.ModalStack.Count > 0)
                    app.NavigationProxy.PopModalAsync(false);
                dropping = false;
                app.MainPage.SendAppearing();
            };
            app.SendStart();
            app.MainPage.SendAppearing();

            string line = "";
            do
            {
                if (line != "")
                    Input(line);
                mainThread.RunUntilIdle(() => Print(" (waiting)"));
                Print("");
            }
            while ((line = Console.ReadLine()) != null && line != "quit");
        }

        static Page TopPage()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                return PopupNavigation.Instance.PopupStack.Last();
            return app.NavigationProxy.ModalStack.LastOrDefault() ?? (app.MainPage as NavigationPage)?.CurrentPage ?? app.MainPage;
        }

        static void Collect(Element element, List<(Element, object)> found)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is ListView list)
            {
                foreach (object item in list.ItemsSource ?? new object[0])
                    found.Add((list, item));
            }
            else if (element is Label || element is Entry || element is Editor || element is Button || element is ImageButton)
                found.Add((element, null));
            else
            {
                foreach (Element child in ((IElementController)element).LogicalChildren)
                    Collect(child, found);
            }
        }

        static string Describe(Element control, object item)
        {
            switch (control)
            {
                case ListView list:
                    ViewCell cell = (ViewCell)list.ItemTemplate.CreateContent();
                    cell.BindingContext = item;
                    List<(Element control, object item)> labels = new List<(Element, object)>();
                    Collect(cell.View, labels);
                    return string.Join(" | ", labels.Select(x => Describe(x.control, null)));
                case Label label:
                    return label.Text;
                case Entry entry:
                    return "[" + entry.Placeholder + ": " + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text) + "]";
                case Editor editor:
                    return "[" + editor.Placeholder + ": " + editor.Text + "]";
                case Button button:
                    return button.Text;
                default:
                    return Path.GetFileName(((FileImageSource)((ImageButton)control).Source).File);
            }
        }

        static void Print(string state)
        {
            Page page = TopPage();
            controls = new List<(Element, object)>();
            Collect(page, controls);
            Console.WriteLine("== " + page.GetType().Name + state + " ==");
            for (int i = 0; i < controls.Count; i++)
                Console.WriteLine((i + 1) + ". " + (Describe(controls[i].control, controls[i].item) ?? "").Replace("\n", "\\n"));
            Console.WriteLine();
        }

        static void Input(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 2);
            if (!int.TryParse(parts[0], out int number) || number < 1 || number > controls.Count)
            {
                Console.WriteLine("No control " + parts[0]);
                return;
            }
            (Element control, object item) = controls[number - 1];
            string text = parts.Length > 1 ? parts[1].Replace("\\n", "\n") : null;
            switch (control)
            {
                case ListView list when text == null:
                    list.NotifyRowTapped(controls.Where(x => x.control == list).Select(x => x.item).ToList().IndexOf(item), null);
                    break;
                case Entry entry when text != null:
                    entry.Text = text;
                    entry.SendCompleted();
                    break;
                case Editor editor when text != null:
                    editor.Text = text;
                    break;
                case Button button when text == null:
                    button.SendClicked();
                    break;
                case ImageButton imageButton when text == null:
                    imageButton.SendClicked();
                    break;
            }
        }
    }
}
