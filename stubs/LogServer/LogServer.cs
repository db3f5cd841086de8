// Stands in for the log server that LogShipper uploads to: serves POST /upload over HTTPS (port 554 by default)
// with the certificate made for logs.example by .ci/setup, stores the fields and files of each upload under
// <folder>/<DestPath>/ and answers 200 with a short body (400 to an empty DestPath or one leading out of the folder;
// a request over the web server's 30 MB limit is refused).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace LogServer
{
	public static class LogServer
	{
		public const string CertPath = "/usr/local/share/ca-certificates/logs.example.crt";
		public const string KeyPath = "/etc/ssl/private/logs.example.key";

		// LogServer <folder> [port]
		public static void Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: LogServer <folder> [port]");
				Environment.Exit(2);
			}
			var app = Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 554);
			Console.WriteLine("LogServer: storing uploads under " + Path.GetFullPath(args[0]));
			app.WaitForShutdown();
		}

		public static WebApplication Start(string folder, int port)
		{
			string root = Path.GetFullPath(folder);
			var cert = X509Certificate2.CreateFromPemFile(CertPath, KeyPath);
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port, l => l.UseHttps(cert)));
			var app = builder.Build();
			app.MapPost("/upload", async (HttpRequest request) =>
			{
				var form = await request.ReadFormAsync();
				string dir = Path.GetFullPath(Path.Combine(root, form["DestPath"].ToString()));
				if (form["DestPath"].ToString().Length == 0 || !dir.StartsWith(root + Path.DirectorySeparatorChar))
				{
					return Results.BadRequest("Bad DestPath");
				}
				Directory.CreateDirectory(dir);
				File.AppendAllLines(Path.Combine(dir, "fields.txt"), form.Select(f => f.Key + "=" + f.Value));
				foreach (var file in form.Files)
				{
					using var stream = File.Create(Path.Combine(dir, Path.GetFileName(file.FileName)));
					await file.CopyToAsync(stream);
				}
				return Results.Text("Stored " + form.Files.Count + " file(s)");
			});
			app.Start();
			return app;
		}
	}
}
