/*
 * Shows the note list page. The constructor builds a fixed layout: a header, a search box with a
 * settings button, the note list, and a bottom row with a create button. OnAppearing hooks up the
 * search and tap handlers. It loads notes from DB_Helper into lstnotes on first show or when
 * AppProperty.forceUpdateList is set, then starts APIHelper.Syncing on a background task. Tapping
 * a note or the create button opens one shared NotesDetailPage, which sends edited notes back
 * through OnDataReceived. OnDataReceived merges them into lstnotes by Id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NotesApp.Classes;
using NotesApp.Controls;
using NotesApp.Interfaces;
using Xamarin.Forms;

namespace NotesApp.Views
{
    /// <summary>
    /// Implements ICallBack so that NotesDetailPage, given this page as its callback, can hand a
    /// changed note back through OnDataReceived.
    /// </summary>
    public class NotesPage : ContentPage,ICallBack
    {
        /// <summary>
        /// Holds every loaded note. The list shows either this collection itself or a filtered copy
        /// of it made by a search.
        /// </summary>
        ObservableCollection<Notes> lstnotes;
        /// <summary>
        /// Created on first use and then reused for both new notes and tapped notes, so its fields
        /// carry over between openings.
        /// </summary>
        private NotesDetailPage notesDetailPage;
        private Settings Settingspage;
        // Controls
        private ListView lst_notes;
        private LineEntry ent_search;
        /// <summary>
        /// Stays false until OnAppearing first loads notes, so the database is read once unless
        /// AppProperty.forceUpdateList asks for a reload.
        /// </summary>
        private bool isInitializedAlready;

        public NotesPage(){
            isInitializedAlready = false;
            NavigationPage.SetHasNavigationBar(this,false);
            // Device.OnPlatform takes iOS, Android and Windows Phone values in that order. Android
            // needs the asset file name plus the family after '#', while iOS takes the family name
            // alone.
            var fonts = Device.OnPlatform("Tajawal-Regular", "Tajawal-Regular.ttf#Tajawal-Regular", "");
            BackgroundColor = Color.FromHex("#f9f9f9");
           
               
            // Title of the page
            Label titlepage = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "Notes",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("fff"),
                FontFamily =  fonts

            };

            var title_notesGrid = new StackLayout
            {

                WidthRequest = App.ScreenWidth,
                HeightRequest = 50,
                BackgroundColor = AppProperty.parent_color,
                Orientation = StackOrientation.Horizontal,
                Children = {
                    titlepage
                },
            };

            // Every platform other than Android gets 25 units of top padding on the header.
            if (Device.RuntimePlatform == "Android")
            {
                title_notesGrid.Padding = new Thickness(10, 0, 10, 0);
            }
            else {
                //Padding helps to show the content after nav bar
                title_notesGrid.Padding = new Thickness(10, 25, 10, 0);
            }


            // Component for data search
            ent_search = new LineEntry
            {
                FontFamily = fonts,
                WidthRequest = App.ScreenWidth * 0.65,
                Placeholder = "Search for Notes",
                PlaceholderColor = Color.FromHex("#676767"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                MaxLength = 20,
            };

            // image button for opening the settings page
            ImageButton img_settings = new ImageButton
            {
                WidthRequest = 25,
                HeightRequest = 25,
                Margin = new Thickness(0,0,5,0),
                Source = "settings.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            img_settings.Clicked += Img_Settings_Clicked;

            // stack placement of searchcell and settings button
            StackLayout searchlayout_add = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromHex("#f9f9f9"),
                Children =
        {
          ent_search,img_settings
        },
                Spacing = 0,
                WidthRequest = App.ScreenWidth * 0.95,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };

            // Placing the above content into a frame
            Frame searchLayout = new Frame
            {
                WidthRequest = App.ScreenWidth * 0.95,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 10,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.FromHex("#c3c3c3"),
                Content = searchlayout_add,
                HasShadow = false,
                Padding = new Thickness(10,14,10,14),
                Margin = new Thickness(0,15,0,20)
            };

            // Rows are built by itemviewcell. ItemsSource is left unset here and is assigned in
            // OnAppearing.
            lst_notes = new ListView
            {
                WidthRequest = App.ScreenWidth * 0.9,
                HeightRequest = App.ScreenHeight * 0.82,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                // Makes the rows adjust based on the cell content
                HasUnevenRows = true,
                SeparatorColor = Color.Transparent,
                SelectionMode = ListViewSelectionMode.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new DataTemplate(typeof(itemviewcell)),
                BackgroundColor = Color.Transparent
            };

            // Button for creating a note
            Button createNote = new Button
            {
                FontFamily = fonts,
                BackgroundColor = Color.Transparent,
                WidthRequest = App.ScreenWidth * 0.3,
                HeightRequest = 45,
                Text = "Take a Note",
                TextColor = Color.FromHex("#676767"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,

            };
            // The detail page is built only on the first click and gets this page as its callback.
            // Later clicks push the same instance without resetting it.
            createNote.Clicked += async (sender, e) =>
            {
                if (notesDetailPage == null)
                {
                    notesDetailPage = new NotesDetailPage();
                    notesDetailPage.notesDetail = null;
                    notesDetailPage.callback = this;
                }

                // Passing false pushes the modal page without an animation.
                await Navigation.PushModalAsync(notesDetailPage,false);
            };

            // Icons
            Image imgmicrophone = new Image
            {
                WidthRequest = 25,
                HeightRequest = 25,
                IsVisible = false,
                Source = "imgmic.png",
                Aspect = Aspect.AspectFit,
            };

            var imgedit = new Image
            {
                WidthRequest = 25,
                HeightRequest = 25,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = "imgpen.png",
                Aspect = Aspect.AspectFit

            };

            var imgedit1 = new Image
            {
                WidthRequest = 25,
                HeightRequest = 25,
                IsVisible = false,
                Source = "imgpen.png",
                Aspect = Aspect.AspectFit

            };

            var imgedit2 = new Image
            {
                WidthRequest = 25,
                HeightRequest = 25,
                IsVisible = false,
                Source = "imgpen.png",
                Aspect = Aspect.AspectFit
            };

            BoxView boxView = new BoxView
            {
                WidthRequest = App.ScreenWidth,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("ebeced")
            };
            // Bottom row with the note button and the icons
            StackLayout stackLayoutFirst = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromHex("#f9f9f9"),
                Children =
        {
          createNote,imgedit,imgmicrophone,imgedit1,imgedit2
        },
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 10),
                WidthRequest = App.ScreenWidth * 0.9,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };

            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#f9f9f9"),
                Children =
        {
                    searchLayout,

                    lst_notes,
                    boxView,
                    stackLayoutFirst

        },
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = App.ScreenWidth * 0.9
            };

            StackLayout finalstack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#f9f9f9"),
                Children =
        {
                    title_notesGrid,
                    stackLayout
        },
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = App.ScreenWidth
            };

            Content = finalstack;
        }

        /// <summary>
        /// The detail page calls this. Any data that is not a Notes is ignored. lstnotes is only
        /// set in OnAppearing, so the page must have appeared before this runs.
        /// </summary>
        public void OnDataReceived(object data)
        {
            if(data is Notes note){
                var foundNote = lstnotes.FirstOrDefault(x => x.Id == note.Id);
                // A note whose Id is not in the list yet is appended to the end.
                if (foundNote == null)
                {
                    lstnotes.Add(note);
                }
                else if (note.IsDeleted)
                {
                    // Remove uses the incoming object, not foundNote, so the item is removed only
                    // if Notes equality matches it.
                    lstnotes.Remove(note);
                }
                else {
                    // The existing object is updated in place, so it keeps its position in the
                    // list.
                    foundNote.Highlights = note.Highlights;
                    foundNote.Title = note.Title;
                }
                // A search shows a snapshot of lstnotes, so the search runs again to show the change.
                if (lst_notes.ItemsSource != lstnotes)
                    Ent_Search_Completed(ent_search, EventArgs.Empty);
            }
        }
        /// <summary>
        /// The settings page is created once and then reused on every later click.
        /// </summary>
        private async void Img_Settings_Clicked(object sender, EventArgs e)
        {
            if (Settingspage == null)
            {
                Settingspage = new Settings();
            }
            await Navigation.PushModalAsync(Settingspage,false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // These handlers are removed again in OnDisappearing. Without that pairing, each
            // return to the page would add another handler, and a search or tap would run more
            // than once.
            ent_search.Completed += Ent_Search_Completed;
            lst_notes.ItemTapped += Lst_Notes_ItemTapped;
            // Example: if another page sets AppProperty.forceUpdateList to true, the next
            // appearance reloads lstnotes from the database and resets the flag to false.
            // Otherwise the list already in memory is kept.
            if (!isInitializedAlready || AppProperty.forceUpdateList)
            {
                DB_Helper dB_Helper = new DB_Helper();
                lstnotes = dB_Helper.GetAllNotes();
                lst_notes.ItemsSource = lstnotes;
                AppProperty.forceUpdateList = false;
                isInitializedAlready = true;
            }
            // Syncing runs off the UI thread on every appearance and is not awaited. Its result
            // does not reach lstnotes here.
            Task.Run(()=> {
                var api_service = new APIHelper();
                api_service.Syncing();
            });

        }

        /// <summary>
        /// Search is case-insensitive and matches the text against either Title or Highlights.
        /// Example: "Shop" matches a title "Shopping list" because both sides become "shop". Empty
        /// or null text matches every note, but it still leaves ItemsSource as a copy rather than
        /// lstnotes.
        /// </summary>
        async void Ent_Search_Completed(object sender, EventArgs e)
        {
            // The filtered result is a plain List snapshot, so OnDataReceived runs the search again
            // after it changes lstnotes. A null Title or Highlights would throw here.
            lst_notes.ItemsSource = lstnotes
                .Where(x => x.Title.ToLower().Contains(((sender as LineEntry).Text ?? "").ToLower()) || x.Highlights.ToLower().Contains(((sender as LineEntry).Text ?? "").ToLower())).ToList();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ent_search.Completed -= Ent_Search_Completed;
            lst_notes.ItemTapped -= Lst_Notes_ItemTapped;

        }
        /// <summary>
        /// Items that are not Notes are ignored.
        /// </summary>
        private async void Lst_Notes_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var note = (e.Item as Notes);
            if (note != null)
            {
                var dbHelper = new DB_Helper();
                // Only the first tap creates the page and sets its callback. Every tap, including
                // the first, loads that note's detail fresh from the database before the page is
                // shown.
                if (notesDetailPage == null )
                {
                    notesDetailPage = new NotesDetailPage();
                    notesDetailPage.notes = note;
                    notesDetailPage.callback = this;
                    notesDetailPage.notesDetail = dbHelper.GetNotesDetail(note.Id);
                }
                else {
                    notesDetailPage.notes = note;
                    notesDetailPage.notesDetail = dbHelper.GetNotesDetail(note.Id);
                }
                await Navigation.PushModalAsync(notesDetailPage, false);
            }
        }
    }
}
