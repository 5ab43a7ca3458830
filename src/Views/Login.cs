/*
 * Builds a login screen: a logo and title image above a white card holding username and password
 * rows, a Login button and a New User button, all sized from App.ScreenWidth and App.ScreenHeight.
 * The Login button's handler is attached in OnAppearing and detached in OnDisappearing, so it is
 * wired only while the page is shown. A tap checks the network, validates the fields, calls the
 * login API and deserializes the reply. On success it stores the first returned user in
 * AppProperty and the local users DB, moves local notes and note details to that user id, and
 * closes the page with PopModalAsync.
 */
using System;
using NotesApp.Classes;
using NotesApp.Controls;
using Xamarin.Forms;
using System.Linq;
using NotesApp.Views.Popup;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Interfaces;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
namespace NotesApp.Views
{
	public class Login:ContentPage
	{
		public LineEntry ent_email_user;
		public LineEntry ent_password;
		public Xamarin.Forms.Button btn_newuser;
		public Xamarin.Forms.Button btn_login;
		/// <summary>
		/// Vertical spacing unit: 3% of screen height, or 2% on iOS. Margins between rows are
		/// multiples of it, e.g. 1.6x above the password row and 3x above the Login button.
		/// </summary>
		public double ent_height; 
		public Login()
		{
			// OnPlatform takes the iOS, Android and Windows Phone values in that order. The
			// Android value names the font file, then the family after '#'.
			string font_name = Device.OnPlatform<string>
			("Tajawal-Regular","Tajawal-Regular.ttf#Tajawal-Regular",""); 
			this.BackgroundColor = AppProperty.parent_color;
			NavigationPage.SetHasNavigationBar(this, false); 
			// Sizes scale with the screen. On a 400-unit-wide screen the logo is 240 wide and each
			// input row is 300 wide.
			double logoWidth = App.ScreenWidth * 0.6; 
			ent_height = App.ScreenHeight * 0.03;
			double entryWidth = App.ScreenWidth * 0.75;
		 	Xamarin.Forms.Image img_username = null;
			Xamarin.Forms.Image logoTop = null;
			Xamarin.Forms.Image img_password = null;
			Xamarin.Forms.Image logoTitleTop = null;

			// The iOS branch differs from the Android one only in the smaller ent_height. It is
			// set before the logo margin reads it, so the iOS logo gets the tighter top margin
			// too.
			if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
			
			{
				ent_height = App.ScreenHeight * 0.02;
				logoTop = new Xamarin.Forms.Image
				{
					WidthRequest = logoWidth,
					HeightRequest = App.ScreenHeight * 0.25,
					Aspect = Aspect.AspectFit,
					Source = "calculator.png",
						Margin =new Thickness(0,ent_height* 1.5,0,0)
				};
logoTitleTop = new Xamarin.Forms.Image
					{
						WidthRequest = App.ScreenWidth * 0.85,
						HeightRequest = 45,
						Aspect = Aspect.AspectFit,
						Source = "title.png",
						Margin =new Thickness(0,-20,0,0)
					};
				img_username = new Xamarin.Forms.Image
				{
					WidthRequest = 25,
					HeightRequest = 25,
					Aspect = Aspect.AspectFit,
					Source = "userimg.png",
						Margin =new Thickness(0,5,10,0)
				};

				img_password = new Xamarin.Forms.Image
				{
					WidthRequest = 25,
					HeightRequest = 25,
					Aspect = Aspect.AspectFit,
					Source = "img_password.png",
						Margin =new Thickness(0,5,10,0)
				};
			}
			else if (Xamarin.Forms.Device.RuntimePlatform == "Android")
			{
				logoTop = new Xamarin.Forms.Image
				{
					WidthRequest = logoWidth,
					HeightRequest = App.ScreenHeight * 0.25,
					Source = "calculator.png",
					Aspect =Aspect.AspectFit,
					Margin =new Thickness(0,ent_height* 1.5,0,0)
				};
				logoTitleTop = new Xamarin.Forms.Image
					{
						WidthRequest = App.ScreenWidth * 0.85,
						HeightRequest = 45,
						Aspect = Aspect.AspectFit,
						Source = "title.png",
						Margin =new Thickness(0,-20,0,0)
					};
				img_username = new Xamarin.Forms.Image
				{
					WidthRequest = 25,
					HeightRequest = 25,
					Aspect = Aspect.AspectFit,
					Source = "userimg.png",
						Margin =new Thickness(0,5,10,0)
				};

				img_password = new Xamarin.Forms.Image
				{
					WidthRequest = 25,
					HeightRequest = 25,
					Aspect = Aspect.AspectFit,
					Source = "img_password.png",
					Margin =new Thickness(0,5,10,0)
				};
			}

			// The entry is entryWidth-35 wide because the 25-wide icon plus its 10-unit right
			// margin take the other 35. Icon and entry together then fill the row's entryWidth.
			ent_email_user = new LineEntry()
			{
				PlaceholderColor = Color.FromHex("c3c3c3"),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.FromHex("414042"),
				Placeholder = "Username",
					FontFamily = font_name,
				WidthRequest = entryWidth-35
			};
			ent_email_user.Margin = new Thickness(0, 0, 0, 0);
			ent_email_user.HeightRequest = 20;
			ent_email_user.Text = "";
			StackLayout ent_username_stack = new StackLayout
			{
				Spacing = 0,
					Padding=new Thickness(0,3,0,3),
				Orientation = StackOrientation.Horizontal,
				Children = 
				{
					img_username,
					ent_email_user
				},
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Center,
				BackgroundColor=Color.Transparent,
				WidthRequest=entryWidth,
				Margin = new Thickness(0, ent_height, 0, 0)
			};

			// One-unit grey underline as wide as the entry and pushed to the end, so it runs under
			// the text field rather than the icon.
			var bxv_username = new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#9e9e9e"),
				WidthRequest =  entryWidth-35,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};

			ent_password = new LineEntry()
			{
				PlaceholderColor = Color.FromHex("c3c3c3"),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.FromHex("414042"),
				Placeholder = "Password",
					FontFamily = font_name,
				WidthRequest = entryWidth -35			};
			ent_password.Margin = new Thickness(0, 0, 0, 0);
			ent_password.HeightRequest = 20;
			ent_password.Text = "YOUR_PASSWORD";
			ent_password.IsPassword = true;
			StackLayout ent_password_stack = new StackLayout
			{
				Spacing = 0,
					Padding=new Thickness(0,3,0,3),
				Orientation = StackOrientation.Horizontal,
				Children = 
				{
					img_password,
					ent_password
				},
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Center,
				BackgroundColor=Color.Transparent,
				WidthRequest=entryWidth,
				Margin = new Thickness(0, ent_height* 1.6, 0, 0)
			};

			// Same underline as the username row, placed under the password field.
			var bxv_password = new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#9e9e9e"),
				WidthRequest =  entryWidth-35,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};

			btn_login = new Button
			{
				WidthRequest = entryWidth,
				HeightRequest = 40,
				BackgroundColor= Color.FromHex("ecb72a"),
				Text = "Login",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				CornerRadius = 8,
				Margin = new Thickness(0, ent_height*3, 0, 0),
				TextColor = Color.FromHex("fff"),
				FontFamily = font_name,
			};
			btn_newuser = new Button
			{
				WidthRequest = App.ScreenWidth * 0.44,
				HeightRequest = 20,
				Text = "New User?",
				Margin =new Thickness(0,15,0,ent_height),
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				TextColor = Color.FromHex("1871b4"),
				FontFamily = font_name,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Color.Transparent
				};
			      btn_newuser.Clicked += (object sender, EventArgs e) =>
          {
          	return;
          };
			// The order of Children sets the visual order: each input row is followed by its
			// underline, then the two buttons.
			StackLayout stk_login_form = new StackLayout
			{
				Spacing = 0,
				Margin =new Thickness(0,0,0,0),
				Orientation=StackOrientation.Vertical,
				    VerticalOptions=LayoutOptions.Start,
				  HorizontalOptions=LayoutOptions.CenterAndExpand,
				  Padding=new Thickness(0,0,0,10),
				Children = {
					ent_username_stack,
					 bxv_username,
					 ent_password_stack,
					 bxv_password,
					 btn_login,
				btn_newuser
				}
			};
			Xamarin.Forms.Frame frame_login_form = new Xamarin.Forms.Frame
				{
					Margin = new Thickness(0, 30, 0, 0),
					Content =stk_login_form,
					HasShadow=false,
					CornerRadius=4,
						HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start,
					Padding=new Thickness(20,10,20,10),
				    BackgroundColor=Color.FromHex("#fff"),
				};
			// The outer stack stacks logo, title and card vertically with no spacing. The title's
			// -20 top margin pulls it up against the logo.
			StackLayout stk_mainview = new StackLayout
			{
				BackgroundColor = AppProperty.parent_color,
				Children = {
					logoTop,
					logoTitleTop,
					frame_login_form
				}, Padding = new Thickness(0, 0, 0, 0), Margin = new Thickness(0, 30, 0, 0), Orientation = StackOrientation.Vertical, Spacing = 0,
				HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start
			};
			Content = stk_mainview;
		}

		/// <summary>
		/// Only acts while the button's text is "login" in any casing. The button is disabled while
		/// the request runs, so repeat taps are not handled until it is re-enabled.
		/// </summary>
		async void Btn_Login_Clicked(object sender, EventArgs e)
		{
			bool is_LoggedIn = false;
			if (btn_login.Text.ToLower().Equals("login"))
			{
				btn_login.IsEnabled = false;
				try
				{
					await AppProperty.CustomLoader.ShowPopup("Please Wait");
					APIHelper api = new APIHelper();
					// With no network, the handler re-enables the button, hides the loader and
					// returns without calling the API.
					if (!await api.CheckNetwork())
					{
						btn_login.IsEnabled = true;
						AppProperty.CustomLoader.HidePopup();
						return;
					}
					// Validate shows its own alert popup when it fails, so this branch only
					// restores the button and loader state.
					if (!await Validate(ent_email_user.Text.Trim().ToLower(), ent_password.Text.Trim()))
					{
						btn_login.IsEnabled = true;
							AppProperty.CustomLoader.HidePopup();
						return;
					}
					// The username is trimmed and lowercased, the same way as for Validate. The
					// password is only trimmed.
					string loginJson = await api.Login(ent_email_user.Text.Trim().ToLower(), ent_password.Text.Trim());
					LoginResponse loginResponse = JsonConvert.DeserializeObject<LoginResponse>(loginJson);
					// A reply whose User list is empty counts as a failed login with no message. A
					// null reply or a missing list throws, and the catch below handles that the
					// same way, leaving is_LoggedIn false.
					if (loginResponse.User.Count > 0)
					{
						is_LoggedIn = true;
						// The first user in the list supplies the id, name and password kept in
						// AppProperty for the rest of the app.
						AppProperty.user_id = loginResponse.User.FirstOrDefault().UserId;
						AppProperty.user_name = loginResponse.User.FirstOrDefault ().Username;
						AppProperty.password = loginResponse.User.FirstOrDefault().Password;
						UsersDB userdb = new UsersDB();
						userdb.AddUser (loginResponse.User.FirstOrDefault());

						NotesDB notesdb = new NotesDB();
						NotesDetailDB notesdetaildb = new NotesDetailDB();

						// Notes and note details already stored on the device are reassigned to
						// the signed-in user's id.
						notesdb.UpdateNoteUserId(loginResponse.User.FirstOrDefault().UserId);
						notesdetaildb.UpdateNotesUserIdDetail(loginResponse.User.FirstOrDefault().UserId);
						// Tells the notes list to reload on its next showing, since the notes'
						// owner has just changed.
						AppProperty.forceUpdateList = true;
					}
					AppProperty.CustomLoader.HidePopup();
						btn_login.IsEnabled = true;
				}
				catch (Exception)
				{
					btn_login.IsEnabled = true;
					AppProperty.CustomLoader.HidePopup();
				}
				btn_login.IsEnabled = true;
				// Navigation happens after the try block, so the loader is already hidden when the
				// modal closes. The page therefore has to have been pushed modally.
				if (is_LoggedIn)
				{
					await Navigation.PopModalAsync();
				}
			}
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Subscribing here and unsubscribing in OnDisappearing keeps the handler attached at
			// most once, however often the page reappears.
			this.btn_login.Clicked += Btn_Login_Clicked;
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			this.btn_login.Clicked -= Btn_Login_Clicked;
		}
		/// <summary>
		/// Checks the username first, then the password, so at most one alert appears per tap. It
		/// returns true only when both are non-empty.
		/// </summary>
		async Task<bool> Validate(string username, string password)
		{
			if (string.IsNullOrEmpty(username))
			{
				InfoPopup popup = new InfoPopup("Alert", "Please enter your email", "Ok");
				await PopupNavigation.Instance.PushAsync(popup, true);
				return false;
			}
			if (string.IsNullOrEmpty(password))
			{
				InfoPopup popup = new InfoPopup("Alert", "Please enter password.", "Ok");
				await PopupNavigation.Instance.PushAsync(popup, true);
				return false;
			}
			return true;
		}
	}
}
