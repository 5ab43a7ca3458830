/*
 * A modal page for creating, editing and soft-deleting one note, stored as a Notes row for the
 * title and preview plus a NotesDetail row for the body. A caller sets notes and notesDetail (both
 * or neither) and, if it likes, callback before showing the page; OnAppearing then fills the
 * fields from them or starts a blank note. The back button saves: it adds a new pair when nothing
 * was loaded and both fields have text, or updates the loaded pair, then hands the note to
 * callback and pops. The delete button flags both loaded rows as deleted and unsynced through the
 * update calls. The text of lbl_edited marks the fields as already filled, and OnDisappearing
 * resets it only once the page has left the modal stack.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using NotesApp.Controls;
using NotesApp.Classes;
using System.Text.RegularExpressions;
using NotesApp.Interfaces;

namespace NotesApp.Views
{
    public class NotesDetailPage : ContentPage
    {
        /// <summary>
        /// Optional listener that gets the saved or deleted Notes before the page pops; when null,
        /// the page still saves and closes.
        /// </summary>
        public ICallBack callback;
        /// <summary>
        /// Set by the caller together with notes to open an existing note. If only one of the two
        /// is set, back saves nothing, because the new-note branch needs both null and the update
        /// branch needs both non-null.
        /// </summary>
        public NotesDetail notesDetail;
        /// <summary>
        /// A Button used only as a date label; its non-empty Text is what OnAppearing checks to
        /// skip refilling the fields.
        /// </summary>
        Button lbl_edited;
        public Notes notes;
        LineEntry ent_Titles;
        Editor editor_Notes;
        ImageButton btnDelete;
        public NotesDetailPage()
        {
            BackgroundColor = Color.FromHex("#f9f9f9");
            NavigationPage.SetHasNavigationBar(this, false);
            // Picks the font family per platform, with arguments in iOS, Android, Windows order;
            // the Android value uses the file#family form.
            var fontName = Device.OnPlatform("Tajawal-Regular",
    "Tajawal-Regular.ttf#Tajawal-Regular",
    "");
            ent_Titles = new LineEntry
            {
                WidthRequest = App.ScreenWidth * .9,
                Placeholder = "Titles",
                PlaceholderColor = Color.FromHex("#676767"),
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 15, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = fontName,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) * 1.2,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            editor_Notes = new Editor
            {
                WidthRequest = App.ScreenWidth * .9,
                Placeholder = "Notes",
                
                PlaceholderColor = Color.FromHex("#676767"),
                Margin = new Thickness(0, 15, 0, 0),
                BackgroundColor = Color.Transparent,
                HeightRequest = App.ScreenHeight * 0.7,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = fontName,
            };

            ImageButton back = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 25,
                HeightRequest = 25,
                Source = "imgback.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit
            };
            btnDelete = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 25,
                HeightRequest = 25,
                Source = "delete.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit
            };
            // Works only on a loaded note; for a new note the button is hidden and the handler
            // would do nothing. Both rows get IsDeleted true, IsSync false and a fresh
            // UpdatedDate, and are written back with the update calls.
            btnDelete.Clicked += async (sender, e) =>
            {
                if (notes != null && notesDetail != null)
                {
                    NotesDB notesDB = new NotesDB();
                    NotesDetailDB notesDetailDB = new NotesDetailDB();

                    notes.IsSync = false;
                    notes.IsDeleted = true;
                    notes.UpdatedDate = DateTime.Now;
                    notesDB.UpdateNote(notes);

                    notesDetail.IsSync = false;
                    notesDetail.IsDeleted = true;
                    notesDetail.UpdatedDate = DateTime.Now;
                    notesDetailDB.UpdateNotesDetail(notesDetail);

                    if (callback != null)
                    {
                        callback.OnDataReceived(notes);
                    }
                    await Navigation.PopModalAsync();
                }

            };
            back.Clicked += async (sender, e) =>
            {
                NotesDB notesDB = new NotesDB();
                NotesDetailDB notesDetailDB = new NotesDetailDB();
                // A new note is stored only when title and body are both non-empty. If either is
                // empty, nothing is written, notes stays null, callback is skipped and the page
                // still closes.
                if (!string.IsNullOrEmpty(ent_Titles.Text) &&
                    !string.IsNullOrEmpty(editor_Notes.Text) &&
                    notes == null &&
                    notesDetail == null)
                {
                   // Every CRLF, lone CR or lone LF becomes one space, so the preview is a single
                   // line. For example, "Buy milk\r\nand eggs today please" becomes "Buy milk and
                   // eggs today please", and its first 20 characters, "Buy milk and eggs to",
                   // become Highlights.
                   string content =  Regex.Replace(editor_Notes.Text, @"\r\n?|\n", " ");
                    notes = new Notes()
                    {
                        Title = ent_Titles.Text,
                        Highlights = content.Length > 20 ? content.Substring(0,20) : content,
                        IsSync = false,
                        IsDeleted = false,
                        CreatedBy =   AppProperty.user_id,
                        UpdatedBy =  AppProperty.user_id,
                        UpdatedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")),
                        CreatedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")),
                        UserId =   AppProperty.user_id,
                        IsActive = true,
                    };

                    // The note is added before the detail is built, because NotesId copies
                    // notes.Id as it stands after AddNote.
                    notesDB.AddNote(notes);

                    notesDetail = new NotesDetail()
                    {
                        Details = editor_Notes.Text,
                        NotesId = notes.Id,
                        IsSync = false,
                        IsDeleted = false,
                        CreatedBy =   AppProperty.user_id,
                        UpdatedBy =  AppProperty.user_id,
                        UpdatedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")),
                        CreatedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")),
                        UserId =   AppProperty.user_id,
                        IsActive = true,
                    };
                    notesDetailDB.AddNotesDetail(notesDetail);
                }
                else if (notes != null && notesDetail != null)
                {
                   string content =  Regex.Replace(editor_Notes.Text, @"\r\n?|\n", " ");                    
                    notes.Title = ent_Titles.Text;
                    notes.Highlights = content.Length > 20 ? content.Substring(0, 20) : content;
                    notes.UpdatedBy = AppProperty.user_id;
                    notes.UpdatedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                    notes.IsSync = false;
                    notesDB.UpdateNote(notes);

                    notesDetail.Details = editor_Notes.Text;
                    notesDetail.UpdatedBy = AppProperty.user_id;
                    notesDetail.UpdatedDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                    notesDetail.IsSync = false;
                    notesDetailDB.UpdateNotesDetail(notesDetail);
                }
                // notes is null here only when a new note was discarded, so the listener hears
                // about every add or update and nothing else.
                if(callback != null)
                {
                    if (notes != null)
                        callback.OnDataReceived(notes);
                }

                await Navigation.PopModalAsync();
            };

            //image options
            Image img_edited = new Image
            {
                WidthRequest = 25,
                HeightRequest = 25,
                Source = "imgpen.png",
                Aspect = Aspect.AspectFit,
                IsVisible = false
            };

            Button btn_Gallery = new Button
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 25,
                HeightRequest = 25,
                Image =(FileImageSource)ImageSource.FromFile("imggallery.png"),
                TextColor = Color.FromHex("#676767"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false,
                FontFamily = fontName,
            };
            // Hidden by default. It opens a second, blank NotesDetailPage over this one without
            // animation, which covers this page without taking it off the modal stack.
            btn_Gallery.Clicked += async (sender, e) =>
            {

                await Navigation.PushModalAsync(new NotesDetailPage(), false);
            };
            lbl_edited = new Button
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = App.ScreenWidth * .6,
                HeightRequest = 40,
                Text = "",
                FontFamily = fontName,
                TextColor = Color.FromHex("#676767"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            
                var act_layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#f9f9f9"),
                    Children = { btn_Gallery, lbl_edited, img_edited },
                    Spacing = 20,
                    Margin = new Thickness(0, 0, 0, 0),
                    WidthRequest = App.ScreenWidth * .95,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
            
            //header layout
            Label lbl_Header = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 45,
                Text = "Notes Detail",
                FontFamily = fontName,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("fff"),
            };
            var header_layout = new StackLayout
            {
                WidthRequest = App.ScreenWidth,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = AppProperty.parent_color,
                Orientation = StackOrientation.Horizontal,
                Children = { back, lbl_Header, btnDelete }
            };
            // Android gets no top padding; other platforms get 25 units above the back button,
            // title and delete icon.
            if (Device.RuntimePlatform == Device.Android)
            {
                header_layout.Padding = new Thickness(10, 0, 10, 0);
            }
            else
            {
                header_layout.Padding = new Thickness(10, 25, 10, 0);
            }
            BoxView line = new BoxView
            {
                WidthRequest = App.ScreenWidth * .95,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("ebeced")
            };
            // Vertical order: header, title entry, body editor, a 1-unit divider, then the row
            // with the date label.
            StackLayout detail_layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#f9f9f9"),
                Children = { header_layout, ent_Titles, editor_Notes, line, act_layout },
                Spacing = 0,
                HeightRequest = App.ScreenHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = App.ScreenWidth
            };
            Content = detail_layout;
        }
        /// <summary>
        /// Chooses the mode each time the page shows: with both rows loaded it fills the fields and
        /// shows delete, otherwise it hides delete and labels the note as created today.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Shown again after another page covered it, the page keeps the open note and what is
            // typed.
            if (!string.IsNullOrEmpty(lbl_edited.Text))
                return;
            if(notesDetail != null && notes != null)
            {
                ent_Titles.Text = notes.Title;
                editor_Notes.Text = notesDetail.Details;
                // The date is written as abbreviated month, two-digit day, a comma and a
                // four-digit year, with no space after the comma.
                lbl_edited.Text = "Edited: " + notes.UpdatedDate.ToString("MMM dd,yyyy");
                btnDelete.IsVisible = true;
            }
            else
            {
                btnDelete.IsVisible = false;
                lbl_edited.Text = "Created: " + DateTime.Now.ToString("MMM dd,yyyy");
            }
        }
        /// <summary>
        /// When the page is really closed, it clears the fields, the label and both references, so
        /// a reused instance opens blank unless the caller sets notes again. Leaving callback set
        /// means an earlier listener would still be called.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only a close clears the page: a page covered by another one is still on the modal stack.
            if (Navigation.ModalStack.Contains(this))
                return;
            ent_Titles.Text = string.Empty;
            editor_Notes.Text = string.Empty;
            lbl_edited.Text = string.Empty;
            notesDetail = null;
            notes = null;
        }
    }
}
