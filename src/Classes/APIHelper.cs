using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NotesApp.Views.Popup;
using Rg.Plugins.Popup.Services;

namespace NotesApp.Classes
{
    /// <summary>
    /// Calls the notes server. Its address is the environment variable NOTES_API_URL, else
    /// http://localhost:5080/.
    /// </summary>
    public class APIHelper
    {
        static readonly HttpClient client = new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("NOTES_API_URL") ?? "http://localhost:5080/"),
            Timeout = TimeSpan.FromSeconds(10)
        };

        /// <summary>
        /// True when the server answers; otherwise an alert says so and the result is false.
        /// </summary>
        public async Task<bool> CheckNetwork()
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync("");
                if (response.IsSuccessStatusCode)
                    return true;
            }
            catch (Exception)
            {
            }
            InfoPopup popup = new InfoPopup("Alert", "No connection to the server. Please try again later.", "Ok");
            await PopupNavigation.Instance.PushAsync(popup, true);
            return false;
        }

        /// <summary>
        /// Returns the server's JSON answer, which LoginResponse reads.
        /// </summary>
        public async Task<string> Login(string username, string password)
        {
            string json = JsonConvert.SerializeObject(new { Username = username, Password = password });
            HttpResponseMessage response = await client.PostAsync("login", new StringContent(json, Encoding.UTF8, "application/json"));
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Sends every unsynced note, deleted ones too, with its detail. The server answers its
        /// NotesId for each, which is stored before both rows are marked synced. A row changed
        /// meanwhile keeps IsSync cleared for the next sync. When the server can't be reached
        /// nothing happens.
        /// </summary>
        public void Syncing()
        {
            try
            {
                DB_Helper dB_Helper = new DB_Helper();
                List<Notes> notes = dB_Helper.db.Table<Notes>().Where(x => !x.IsSync).ToList();
                if (notes.Count == 0)
                    return;
                var items = notes.Select(x => new { Note = x, Detail = dB_Helper.GetNotesDetail(x.Id) }).ToList();
                string json = JsonConvert.SerializeObject(items);
                HttpResponseMessage response = client.PostAsync("sync", new StringContent(json, Encoding.UTF8, "application/json")).Result;
                List<int> notesIds = JsonConvert.DeserializeObject<List<int>>(response.Content.ReadAsStringAsync().Result);
                for (int i = 0; i < items.Count; i++)
                {
                    dB_Helper.db.Execute("UPDATE Notes SET NotesId = ?, IsSync = 1 WHERE Id = ? AND UpdatedDate = ?",
                        notesIds[i], items[i].Note.Id, items[i].Note.UpdatedDate);
                    if (items[i].Detail != null)
                        dB_Helper.db.Execute("UPDATE NotesDetail SET IsSync = 1 WHERE Id = ? AND UpdatedDate = ?",
                            items[i].Detail.Id, items[i].Detail.UpdatedDate);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
