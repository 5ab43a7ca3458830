using System.Threading.Tasks;
using NotesApp.Classes;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace NotesApp.Views.Popup
{
    /// <summary>
    /// A busy indicator with a message, shown over the page while it waits.
    /// </summary>
    public class CustomLoader : PopupPage
    {
        Label lbl_message;

        public CustomLoader()
        {
            lbl_message = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("414042"),
            };
            Content = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                BackgroundColor = Color.White,
                Content = new StackLayout
                {
                    Children = { new ActivityIndicator { IsRunning = true, Color = AppProperty.parent_color }, lbl_message }
                }
            };
        }

        public async Task ShowPopup(string message)
        {
            lbl_message.Text = message;
            await PopupNavigation.Instance.PushAsync(this, false);
        }

        /// <summary>
        /// Removes this loader itself, so an alert pushed after it stays.
        /// </summary>
        public void HidePopup()
        {
            PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
