// Stand-in for the content server: a small replacement answering from its own data folder (data/).
using Microsoft.Extensions.FileProviders;
using Microsoft.AspNetCore.StaticFiles;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();
var data = Path.Combine(AppContext.BaseDirectory, "data");
string Read(string dir, string id) { var p = Path.Combine(data, dir, Path.GetFileName(id ?? "") + ".json"); return id != null && File.Exists(p) ? File.ReadAllText(p) : null; }
app.MapGet("/v1/mproject", (string projectid) => Read("projects", projectid) is string s
    ? Results.Text("{\"success\":true,\"project\":" + s + "}", "application/json")
    : Results.Text("[]", "application/json"));
app.MapGet("/v1/mthing", (string thingid) => Read("things", thingid) is string s
    ? Results.Text("{\"thing\":" + s + "}", "application/json")
    : Results.NotFound());
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(data, "media")), RequestPath = "/media", ServeUnknownFileTypes = true });
app.Run();
