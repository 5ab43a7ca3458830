/*
 * Builds the row shown for each note in the NotesPage list. A title label and a highlights label
 * are stacked inside a rounded, bordered frame. Both labels take their text from bindings on the
 * Notes item that the ListView assigns as the cell's binding context.
 */
using NotesApp.Classes;
using Xamarin.Forms;

namespace NotesApp.Views
{
    public class itemviewcell : ViewCell
    {
        /// <summary>
        /// Uses the same per-platform font as NotesPage. This field is set again for every cell
        /// instance.
        /// </summary>
        string font = Device.OnPlatform("Tajawal-Regular", "Tajawal-Regular.ttf#Tajawal-Regular", "");

        public itemviewcell()
        {
            // title of the note
            Label lbl_title = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                WidthRequest = App.ScreenWidth,
                FontFamily = font,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("000")
            };
            // Binds to the Title property of the Notes item in this row.
            lbl_title.SetBinding(Label.TextProperty, "Title");

            // Highlights of the note
            Label lbl_description = new Label
            {
                Text = "Notes Description we  are going to b handel this and ajaksjajsk lajlksjkasjalj sklajklsjakl jsklajlks jakljslka",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("676767"),
                FontFamily =font,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            // Once the binding takes effect, this replaces the literal text set above. WordWrap
            // lets long highlights span several lines, and the list's uneven rows let the row grow
            // to fit them.
            lbl_description.SetBinding(Label.TextProperty, "Highlights");

            StackLayout stackLayoutIN = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#f9f9f9"),
                Children =
        {
                 lbl_title,lbl_description
        },
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };

            // The bottom margin of 10 separates one note from the next, since the list's separator
            // color is transparent.
            Frame noteCell = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 10,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.FromHex("#c3c3c3"),
                Content = stackLayoutIN,
                HasShadow = false,
                Padding = new Thickness(10,6,10,6),
                Margin = new Thickness(0,0,0,10)
            };

            View = noteCell;
        }
    }
}
