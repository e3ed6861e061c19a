using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace ConsoleApp1
{
    // Each test gets a fresh Janrain stand-in on a free loopback port, and JANRAIN_URL points at it.
    public class ProgramTests : IDisposable
    {
        readonly Process janrain;

        public ProgramTests()
        {
            var url = "http://127.0.0.1:" + FreePort();
            Environment.SetEnvironmentVariable("JANRAIN_URL", url);
            janrain = Process.Start(new ProcessStartInfo("dotnet", "Janrain.dll --urls " + url)
                { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true });
            // Blocks until the server prints its startup line, so no request reaches a port that
            // is not yet accepting connections.
            while (!janrain.StandardOutput.ReadLine().Contains("Now listening on")) { }
        }

        public void Dispose() => janrain.Kill();

        static int FreePort()
        {
            // Port 0 lets the operating system pick any free loopback port, and stopping the
            // listener releases it for the caller.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void FailedConnectionReturnsEmptyReply()
        {
            // A port that was just freed has nothing listening, so the connection fails and the
            // expected reply is an empty string.
            Environment.SetEnvironmentVariable("JANRAIN_URL", "http://127.0.0.1:" + FreePort());
            Assert.Equal("", Program.RegisterToJanrain());
        }

        [Fact]
        public void RegisterIssuesToken()
        {
            Assert.Contains("\"access_token\":", Program.RegisterToJanrain());
        }

        [Fact]
        public void SignInMatchesRegistration()
        {
            Program.RegisterToJanrain();
            Assert.Contains("\"access_token\":", Program.SignInviaJanrain());
        }

        [Fact]
        public void ViewProfileSendsItsToken()
        {
            Assert.Contains("access_token_invalid", Program.ViewProfile());
        }

        [Fact]
        public void MainPrintsRepliesInOrder()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            var lines = output.ToString().Split(Environment.NewLine);
            Assert.Equal("Hello !", lines[0]);
            Assert.Contains("invalid_credentials", lines[1]);
            Assert.Contains("\"access_token\":", lines[2]);
            Assert.Contains("access_token_invalid", lines[3]);
        }
    }
}
