/*
 * The store folder is made by the field initializer before the constructor starts the server on
 * it, and Dispose stops the server before deleting that folder with everything the tests stored in
 * it.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;

namespace LogShipper.Tests
{
	// Starts the log server stand-in on logs.example:554 (loopback) with a fresh store folder for the tests.
	public sealed class LogServerFixture : IDisposable
	{
		public readonly string Store = Directory.CreateTempSubdirectory("logstore").FullName;
		readonly WebApplication app;

		public LogServerFixture()
		{
			app = LogServer.LogServer.Start(Store, 554);
		}

		public void Dispose()
		{
			app.StopAsync().Wait();
			Directory.Delete(Store, true);
		}
	}
}
