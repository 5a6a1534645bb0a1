// Stand-in for the game's score web scripts: add_high.php stores an entry, get_high.php answers the best N,
// highest score first, as "name,score,device;" each. Entries are kept in memory.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

var app = WebApplication.Create(args);
var scores = new List<(string name, int score, string device)>();
app.MapGet("/add_high.php", (string ad, int puan, string cihaz) =>
{
	lock (scores)
		scores.Add((ad, puan, cihaz));
	return "OK";
});
app.MapGet("/get_high.php", (int count) =>
{
	lock (scores)
		return string.Concat(scores.OrderByDescending(s => s.score).Take(count).Select(s => $"{s.name},{s.score},{s.device};"));
});
app.Run();
