// Stand-in for the Rg.Plugins.Popup plug-in, which is not served here. It keeps the stack of popups
// shown; the host draws the top one above its page. A pushed popup gets Appearing and the page
// beneath it gets nothing; a removed one gets Disappearing.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Interfaces;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class PopupPageExtensions
    {
        public static void Show(this List<PopupPage> stack, PopupPage page)
        {
            stack.Add(page);
            page.SendAppearing();
        }

        public static void Hide(this List<PopupPage> stack, PopupPage page)
        {
            if (stack.Remove(page))
                page.SendDisappearing();
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            stack.Show(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            stack.Hide(stack[stack.Count - 1]);
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            stack.Hide(page);
            return Task.CompletedTask;
        }
    }
}
