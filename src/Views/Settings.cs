/*
 * Builds a settings page entirely in code. The page has a top strip with a back button and title,
 * a tab row, a read-only general section, and a security section for changing the numeric pin and
 * for logging out. The two sections sit in one vertical stack, and only one is visible at a time:
 * the security section shows first, and the General tab's handler swaps them. Save checks the
 * typed old pin against AppProperty.userpin before storing the new one and closing the page.
 * OnAppearing relabels the logout button from AppProperty.user_id, the click handler branches on
 * that label, and OnDisappearing blanks both pin fields.
 */
using System;
using NotesApp.Controls;
using NotesApp.Classes;
using Xamarin.Forms;


namespace NotesApp.Views
{
    public class Settings : ContentPage
    {
        /// <summary>
        /// Kept as a field because OnAppearing rewrites its text and Btn_Logout_Clicked reads that
        /// text back to pick a branch.
        /// </summary>
        Button btn_Logout;
        /// <summary>
        /// Both pin entries are fields because the save handler reads them and OnDisappearing
        /// clears them.
        /// </summary>
        LineEntry ent_password_security, ent_newpin;
        public Settings()
        {
            // Device.OnPlatform takes the iOS value, then Android, then Windows Phone. The Android
            // form names the font asset file followed by the family after '#', and the empty third
            // value leaves the default font there.
            var font = Device.OnPlatform("Tajawal-Regular",
                     "Tajawal-Regular.ttf#Tajawal-Regular",
                     "");
            // Hides the navigation bar that a NavigationPage host would add, since the page draws
            // its own top strip with a back button.
            NavigationPage.SetHasNavigationBar(this, false);

            // Both widths scale with the screen. On a 360-wide screen, button_w is 270 for the
            // Save and Logout buttons and partition_w is 324 for the form rows.
            double button_w = App.ScreenWidth * 0.75;
            double partition_w = App.ScreenWidth * 0.9;
            // Shares its styling with the Save button below (gold fill, rounded corners, 30 top
            // margin). Its text is only a starting value, because OnAppearing sets it again each
            // time the page shows.
            btn_Logout = new Button()
            {
                WidthRequest = button_w,
                HeightRequest = 40,
                BackgroundColor = Color.FromHex("ecb72a"),
                Text = "Logout",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                CornerRadius = 8,
                Margin = new Thickness(0, 30, 0, 0),
                TextColor = Color.FromHex("fff"),
                FontFamily = font,
            };
            // General tab, created hidden at 45% of screen width; its look is reset further down
            // and its Clicked handler switches the page to the general section.
            Button btn_general = new Button()
            {
                IsVisible = false,
                WidthRequest = App.ScreenWidth * 0.45,
                HeightRequest = App.ScreenHeight * 0.06,
                BackgroundColor = AppProperty.parent_color,
                TextColor = Color.White,
                Text = "General",
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
            };
            // Security tab, spanning 90% of screen width; the transparent, outlined look set here
            // is replaced near the end of the constructor by a filled, selected look.
            Button btn_settings = new Button()
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = App.ScreenWidth * 0.9,
                HeightRequest = App.ScreenHeight * 0.06,
                BorderColor = AppProperty.parent_color,
                BorderWidth = 1,
                FontFamily = font,
                Text = "Security",
                TextColor = AppProperty.parent_color,
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
            };
            // Spacing 0 makes the two tab buttons sit edge to edge inside a row as wide as the
            // content sections.
            StackLayout stk_tabs = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = App.ScreenWidth * 0.9,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 20, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = { btn_general, btn_settings },
            };

            ImageButton back = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 25,
                HeightRequest = 25,
                Source = "imgback.png",
                Aspect = Aspect.AspectFit,
            };
            // Closes the page by popping it off the modal stack, the same way a successful save
            // does. The call is not awaited.
            back.Clicked += (sender, e) =>
            {
                Navigation.PopModalAsync();
            };

            // An empty 25x25 box that matches the back button's size on the opposite side, so the
            // CenterAndExpand title sits in the middle of the strip.
            BoxView bxv = new BoxView()
            {
                WidthRequest = 25,
                HeightRequest = 25,
            };
            // CenterAndExpand lets the title take the space left between the back button and the
            // spacer box.
            Label lbl_settings = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 45,
                Text = "Settings",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("fff"),
                FontFamily = font,
            };
            // The strip spans the full screen width in the shared accent color. Its 25 top padding
            // is kept on every platform except Android, which is changed below.
            StackLayout stk_topstrip = new StackLayout()
            {
                WidthRequest = App.ScreenWidth,
                HeightRequest = 50,
                Padding = new Thickness(10, 25, 10, 0),
                BackgroundColor = AppProperty.parent_color,
                Orientation = StackOrientation.Horizontal,
                Children = { back, lbl_settings, bxv },
            };
            // The runtime platform check replaces the padding on Android only, lowering the top
            // inset from 25 to 10 and keeping the side padding of 10.
            if (Device.RuntimePlatform == "Android")
            {
                stk_topstrip.Padding = new Thickness(10, 10, 10, 0);
            }
            BoxView bxv1 = new BoxView()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("b7b7b7"),
                WidthRequest = App.ScreenWidth * 0.9,
            };
            Label lbl_push_notifications = new Label()
            {
                IsVisible = false,
                Text = "Push Notifications",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("909090"),
                FontFamily = font,
                WidthRequest = (partition_w) * 0.9,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10, 0, 0),
            };
            // The negative right margin of -10 and a scale of 0.9 pull the switch tight to the
            // row's right edge; the row, label and switch are all created hidden.
            Switch switch_push_notifications = new Switch()
            {
                IsVisible = false,
                WidthRequest = 60,
                HeightRequest = 35,
                Margin = new Thickness(0, 0, -10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Scale = 0.9,
            };
			switch_push_notifications.Toggled += (sender, e) =>
			{
			};
            // The row is hidden along with both of its children, so it takes no space at the top
            // of the security section.
            StackLayout stk_push_notifications = new StackLayout()
            {
                IsVisible = false,
                Margin = new Thickness(0, 10, 0, 0),
                WidthRequest = partition_w,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { lbl_push_notifications, switch_push_notifications, },
            };
            // Gray one-pixel dividers at 90% of screen width. Each divider is its own instance
            // because a view can have only one parent layout.
            BoxView bxv2 = new BoxView()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("b7b7b7"),
                WidthRequest = App.ScreenWidth * 0.9,
            };
            BoxView bxv3 = new BoxView()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("b7b7b7"),
                WidthRequest = App.ScreenWidth * 0.9,
            };
            BoxView bxv4 = new BoxView()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("b7b7b7"),
                WidthRequest = App.ScreenWidth * 0.9,
            };
            BoxView bxv5 = new BoxView()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("b7b7b7"),
                WidthRequest = App.ScreenWidth * 0.9,
            };
            BoxView bxv6 = new BoxView()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("b7b7b7"),
                WidthRequest = App.ScreenWidth * 0.9,
            };
            LineEntry ent_username = new LineEntry()
            {
                Text = AppProperty.user_name,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("909090"),
                FontFamily = font, WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 0, 5),
            };
            StackLayout stk_email = new StackLayout()
            {
                Margin = new Thickness(0, 5, 0, 5),
                WidthRequest = partition_w,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { ent_username, },
            };
            // The 25-wide icon plus its 10 right margin adds up to the 35 that the pin entry and
            // its underline subtract from partition_w.
            Image img_password_security = new Image()
            {
                WidthRequest = 25,
                HeightRequest = 25,
                Aspect = Aspect.AspectFit,
                Source = "img_password.png",
                Margin = new Thickness(0, 5, 10, 0),
            };
            // Masked, numeric-keyboard field for the current pin. Its width partition_w - 35 fills
            // the row beside the icon; for example, 324 - 35 = 289 on a 360-wide screen. The save
            // handler compares its text with the stored pin.
            ent_password_security = new LineEntry()
            {
                PlaceholderColor = Color.FromHex("c3c3c3"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("414042"),
                Placeholder = "Old Pin",
                FontFamily = font,
                WidthRequest = partition_w - 35,
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 20,
                Text = "",
                IsPassword = true,
                Keyboard = Keyboard.Numeric,
            };
            // Horizontal row holding the icon and the old-pin entry, with 3 padding above and
            // below.
            StackLayout stk_password_security = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                WidthRequest = partition_w,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0, 3, 0, 3),
                Orientation = StackOrientation.Horizontal,
                Children = { img_password_security, ent_password_security, },
            };
            // EndAndExpand with the same partition_w - 35 width puts this underline beneath the
            // entry only, leaving the icon column bare.
            BoxView bxv_password_security = new BoxView()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("9e9e9e"),
                WidthRequest = partition_w - 35,
            };
            Image img_newpin = new Image()
            {
                WidthRequest = 25,
                HeightRequest = 25,
                Aspect = Aspect.AspectFit,
                Source = "img_password.png",
                Margin = new Thickness(0, 5, 10, 0),
            };
            // Same masked numeric field as the old pin. Its text becomes AppProperty.userpin when
            // the save succeeds.
            ent_newpin = new LineEntry()
            {
                PlaceholderColor = Color.FromHex("c3c3c3"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("414042"),
                Placeholder = "New Pin",
                FontFamily = font,
                WidthRequest = partition_w - 35,
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 20,
                Text = "",
                IsPassword = true,
                Keyboard = Keyboard.Numeric,
            };
            // A top margin of 16 separates this row from the old-pin underline above it.
            StackLayout stk_newpin = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                WidthRequest = partition_w,
                Margin = new Thickness(0, 16, 0, 0),
                Padding = new Thickness(0, 3, 0, 3),
                Orientation = StackOrientation.Horizontal,
                Children = { img_newpin, ent_newpin },
            };
            // Same layout as the old-pin underline, aligned under the new-pin entry.
            BoxView bxv_newpin = new BoxView()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("9e9e9e"),
                WidthRequest = partition_w - 35,
            };
            // Sized from button_w like the logout button; its Clicked handler is attached at the
            // end of the constructor.
            Button btn_save_settings = new Button()
            {
                WidthRequest = button_w,
                HeightRequest = 40,
                BackgroundColor = Color.FromHex("ecb72a"),
                Text = "Save",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                CornerRadius = 8,
                Margin = new Thickness(0, 30, 0, 0),
                TextColor = Color.FromHex("fff"),
                FontFamily = font,
            };

            /////////********* SETTINGS MAIN VIEW *********/////////
            StackLayout stk_settingsmainview = new StackLayout()
            {
                IsVisible = false,
                Children =
                {
                    stk_push_notifications,
                    bxv2,
                    stk_password_security,
                    bxv_password_security,
                    stk_newpin,
                    bxv_newpin,
                    btn_save_settings,
                    btn_Logout,
                },
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = App.ScreenWidth * 0.9,
            };
            /////////********* SETTINGS MAIN VIEW *********/////////

            /////////********* GENERAL SETTINGS *********/////////
            Label lbl_username = new Label()
            {
                Text = "User Name",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("414042"),
                FontFamily = font,
                WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5),
            };
            // Reads AppProperty.user_name once, when the page is built, so a later change to that
            // value is not shown until a new page instance is created.
            Label lbl_username2 = new Label()
            {
                Text = AppProperty.user_name,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("909090"),
                FontFamily = font,
                WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 0, 5),
            };
            // Each general row pairs a left-aligned caption with a right-aligned value, each half
            // of partition_w; on a 360-wide screen that is 162 apiece inside a 324 row.
            StackLayout stk_username = new StackLayout()
            {
                Margin = new Thickness(0, 5, 0, 5),
                WidthRequest = partition_w,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { lbl_username, lbl_username2 },
            };
            Label lbl_name = new Label()
            {
                Text = "First Name",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("414042"),
                FontFamily = font,
                Margin = new Thickness(0, 5, 0, 5),
                HorizontalOptions = LayoutOptions.Start,
            };
            Label lbl_name2 = new Label()
            {
                Text = "temp email",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("909090"),
                FontFamily = font,
                WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 0, 5),
            };
            // This row uses a top margin of 10 and no bottom margin, unlike the 5/5 margins of the
            // other general rows.
            StackLayout stk_name = new StackLayout()
            {
                Margin = new Thickness(0, 10, 0, 0),
                WidthRequest = partition_w,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { lbl_name, lbl_name2 },
            };
            Label lbl_lastname = new Label()
            {
                Text = "Last Name",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("414042"),
                FontFamily = font,
                WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5),
            };
            Label lbl_lastname2 = new Label()
            {
                Text = "temp phone",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("909090"),
                FontFamily = font,
                WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 0, 5),
            };
            StackLayout stk_lastname = new StackLayout()
            {
                Margin = new Thickness(0, 5, 0, 5),
                WidthRequest = partition_w,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { lbl_lastname, lbl_lastname2 },
            };
            Label lbl_mob = new Label()
            {
                Text = "Mobile",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("414042"),
                FontFamily = font,
                WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5),
            };
            Label lbl_mob2 = new Label()
            {
                Text = "temp phone",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("909090"),
                FontFamily = font,
                WidthRequest = partition_w * 0.5,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 0, 5),
            };
            StackLayout stk_mob = new StackLayout()
            {
                Margin = new Thickness(0, 5, 0, 5),
                WidthRequest = partition_w,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { lbl_mob, lbl_mob2 },
            };

            // Rows alternate with dividers in the order user name, first name, last name, mobile.
            // Its starting visibility is set near the end of the constructor.
            StackLayout stk_generalsettings = new StackLayout()
            {
                Children =
                {
                    stk_username, bxv6, stk_name, bxv3,
                    stk_lastname, bxv4, stk_mob, bxv5,
                },
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = App.ScreenWidth * 0.9,
            };
            /////////********* GENERAL SETTINGS *********/////////

            btn_Logout.Clicked += Btn_Logout_Clicked;
            // Stacks the top strip, the tab row and both sections. The sections share one slot in
            // practice because exactly one of them is visible at a time. The cast to int truncates
            // the width, so 411.4 becomes 411.
            StackLayout stk_mainview = new StackLayout()
            {
                Children = {
                    stk_topstrip,
                    stk_tabs,
                    stk_generalsettings, stk_settingsmainview,
                },
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = (int)App.ScreenWidth,
            };

            // Switching to the general section inverts the two tab styles: Security becomes white
            // with accent text and border, General becomes a filled accent button. The handler
            // then shows the general section and hides the security section.
            btn_general.Clicked += (sender, e) =>
            {
                btn_settings.BackgroundColor = Color.White;
                btn_settings.BorderColor = AppProperty.parent_color;
                btn_settings.TextColor = AppProperty.parent_color;

                btn_general.BackgroundColor = AppProperty.parent_color;
                btn_general.TextColor = Color.White;

                stk_generalsettings.IsVisible = true;
                stk_settingsmainview.IsVisible = false;
            };

            // These settings give the starting state before any tap: General gets an outlined,
            // unselected look, and Security a filled, selected one.
            btn_general.BorderWidth = 1;
            btn_general.BorderColor = AppProperty.parent_color;
            btn_general.TextColor = AppProperty.parent_color;
            btn_general.BackgroundColor = Color.White;

            btn_settings.BackgroundColor = AppProperty.parent_color;
            btn_settings.TextColor = Color.FromHex("fff");

            // Together with the next line this makes the security section the first one shown. The
            // two flags must stay opposite, or both sections would stack visibly.
            stk_generalsettings.IsVisible = false;
            stk_settingsmainview.IsVisible = true;

            // Content is assigned after every handler is wired, so the page's view tree is
            // complete when it first appears.
            btn_save_settings.Clicked += Btn_Save_Settings_Clicked;
            Content = stk_mainview;
        }

        /// <summary>
        /// Replaces the stored pin only when the old-pin entry matches it; otherwise the handler
        /// returns without any message, and the page and fields stay as they are.
        /// </summary>
        void Btn_Save_Settings_Clicked(object sender, EventArgs e)
        {
            // Calls Equals on the stored pin with the entry text as the argument. A match requires
            // the two values to be equal exactly.
            if (AppProperty.userpin.Equals(ent_password_security.Text))
            {
                // Stores the new-pin text as typed, then closes the modal page. OnDisappearing
                // then clears both entries.
                AppProperty.userpin = ent_newpin.Text;
                Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// The button works as a toggle whose branch depends on its current label, which
        /// OnAppearing decides.
        /// </summary>
        private async void Btn_Logout_Clicked(object sender, EventArgs e)
        {
            // The label is lowercased before the check, so "Login" as set by OnAppearing takes
            // this branch and opens the Login page modally on top of this one.
            if (btn_Logout.Text.ToLower().Equals("login")){
                await Navigation.PushModalAsync(new Login());
            }else{
            // Logging out runs in a fixed order: delete all local database data, clear the
            // application property dictionary, and persist that cleared dictionary. Only after
            // that is the root page replaced.
            DB_Helper dB_Helper = new DB_Helper();
            dB_Helper.DeleteAllData();
            Application.Current.Properties.Clear();
            // Awaiting the save writes the emptied property dictionary to storage, so the cleared
            // state still holds after the app restarts.
            await Application.Current.SavePropertiesAsync();

            // Replaces the application's root page with a new NavigationPage whose first page is
            // NotesPage.
            Application.Current.MainPage = new NavigationPage(new NotesPage());
            }
        }

        /// <summary>
        /// Runs each time the page becomes visible, so the button label follows the current
        /// AppProperty.user_id rather than its value at construction.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // When user_id equals 6 the button reads "Login" and its click opens the Login page.
            // Any other value gives "Logout", whose click clears the local data.
            if (AppProperty.user_id.Equals(6))
                btn_Logout.Text = "Login";
            else btn_Logout.Text = "Logout";
        }

        /// <summary>
        /// Blanks both pin entries whenever the page leaves the screen, so pins typed earlier are
        /// gone if this same page instance is shown again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ent_password_security.Text = string.Empty;
            ent_newpin.Text = string.Empty;
        }
    }
}
