// Stand-in for the notes server that APIHelper calls, which can't be had here. It serves only what
// the app calls: GET / (is the server there), POST /login and POST /sync. Users come from
// users.json beside it; synced notes are kept in notes.json in the folder it runs in.
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://localhost:5080");
var app = builder.Build();

JsonArray users = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json"))).AsArray();
string notesFile = Path.Combine(Directory.GetCurrentDirectory(), "notes.json");
object notesLock = new object();

app.MapGet("/", () => "Notes server");

// Answers the user with that name and password, or none.
app.MapPost("/login", (JsonObject login) => new JsonObject
{
    ["User"] = new JsonArray(users
        .Where(x => (string)x["Username"] == (string)login["Username"] && (string)x["Password"] == (string)login["Password"])
        .Select(x => x.DeepClone()).ToArray())
});

// Stores each note with its detail; a note that has a NotesId replaces the stored one, a new one
// gets the next id. Answers the NotesId of each, in the same order.
app.MapPost("/sync", (JsonArray items) =>
{
    lock (notesLock)
    {
        JsonArray notes = File.Exists(notesFile) ? JsonNode.Parse(File.ReadAllText(notesFile)).AsArray() : new JsonArray();
        JsonArray notesIds = new JsonArray();
        foreach (JsonNode item in items)
        {
            int notesId = (int?)item["Note"]["NotesId"] ?? notes.Select(x => (int)x["Note"]["NotesId"]).DefaultIfEmpty().Max() + 1;
            notes.Remove(notes.FirstOrDefault(x => (int)x["Note"]["NotesId"] == notesId));
            item["Note"]["NotesId"] = notesId;
            notes.Add(item.DeepClone());
            notesIds.Add(notesId);
        }
        File.WriteAllText(notesFile, notes.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        return notesIds;
    }
});

app.Run();
