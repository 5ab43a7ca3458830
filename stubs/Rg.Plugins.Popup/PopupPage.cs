// Stand-in for the Rg.Plugins.Popup plug-in, which is not served here: a popup is a page shown
// above the current page.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
