/*
 * Builds an alert popup: a title, a message and a button, stacked in a white frame and closed by
 * the button.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace NotesApp.Views.Popup
{
    /// <summary>
    /// An alert: a title, a message and a button that closes it.
    /// </summary>
    public class InfoPopup : PopupPage
    {
        public InfoPopup(string title, string message, string button)
        {
            Label lbl_title = new Label
            {
                Text = title,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.FromHex("414042"),
            };
            Label lbl_message = new Label
            {
                Text = message,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("676767"),
            };
            // The button shows the caller's caption, such as Ok in the connection alert.
            Button btn_ok = new Button
            {
                Text = button,
                BackgroundColor = Color.FromHex("ecb72a"),
                TextColor = Color.FromHex("fff"),
                CornerRadius = 8,
            };
            // Removes this very popup rather than popping the top one, so a popup pushed after it,
            // such as a loader, stays shown.
            btn_ok.Clicked += async (sender, e) =>
            {
                await PopupNavigation.Instance.RemovePageAsync(this);
            };
            // The frame is centred both ways, so the alert floats in the middle above the page
            // beneath it.
            Content = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                BackgroundColor = Color.White,
                Content = new StackLayout { Children = { lbl_title, lbl_message, btn_ok } }
            };
        }
    }
}
