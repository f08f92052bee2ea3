/*
 * Helpers for bus tests. TestProcess starts a program with its standard output gathered into a
 * locked list, and its WaitFor and Eventually poll every 50 ms for up to 15 seconds; PtyPair uses
 * them to start socat. ServiceWithEvents starts the app in memory, opens the event stream first,
 * and parses each data line into a JObject for Events, WaitFor and Answer to search.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc.Testing;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xunit;

namespace Tests
{
    /// <summary>
    /// Classes in this collection run apart from all other tests, never in parallel with any.
    /// </summary>
    [CollectionDefinition("bus", DisableParallelization = true)]
    public class BusCollection
    {
    }

    /// <summary>
    /// A program run for a test (the bus device stand-in, socat), with what it prints kept.
    /// </summary>
    public sealed class TestProcess : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public TestProcess(string file, params string[] args)
        {
            var info = new ProcessStartInfo(file) { RedirectStandardOutput = true, UseShellExecute = false };
            args.ToList().ForEach(info.ArgumentList.Add);
            process = Process.Start(info);
            // The handler is attached before BeginOutputReadLine, so no line is missed; lines
            // arrive on another thread, hence the lock shared with WaitFor, and the null that
            // marks end of output is skipped.
            process.OutputDataReceived += (sender, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
        }

        public static TestProcess Device(params string[] args)
        {
            // Runs BusDevice.dll from the test output folder and returns only after its "Bus
            // device" start line, so the caller can connect at once.
            var device = new TestProcess("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "BusDevice.dll") }.Concat(args).ToArray());
            device.WaitFor(l => l.StartsWith("Bus device"));
            return device;
        }

        /// <summary>
        /// socat's pty pair, linked at a and b. Links that a killed socat left behind are removed
        /// first, or the wait would pass before the new ones exist.
        /// </summary>
        public static TestProcess PtyPair(string a, string b)
        {
            File.Delete(a);
            File.Delete(b);
            var pty = new TestProcess("socat", $"pty,raw,echo=0,link={a}", $"pty,raw,echo=0,link={b}");
            Eventually(() => File.Exists(a) && File.Exists(b), linked => linked);
            return pty;
        }

        public string[] WaitFor(Func<string, bool> match, int count = 1)
        {
            // Each poll copies the matching lines under the lock; the assert fails the test if
            // count of them have not appeared by the deadline.
            var found = Eventually(() => { lock (lines) return lines.Where(match).ToArray(); }, f => f.Length >= count);
            Assert.True(found.Length >= count, "no such line printed");
            return found;
        }

        public static T Eventually<T>(Func<T> get, Func<T, bool> done)
        {
            // get runs once before the first check, so a value already done returns without
            // sleeping; after 15 seconds the last value is returned even if done never held.
            var deadline = DateTime.Now.AddSeconds(15);
            var value = get();
            while (!done(value) && DateTime.Now < deadline)
            {
                Thread.Sleep(50);
                value = get();
            }
            return value;
        }

        public void Dispose()
        {
            process.Kill(true);
            process.WaitForExit();
        }
    }

    /// <summary>
    /// The service through its real start, reading GET api/bus/events into a list.
    /// </summary>
    public class ServiceWithEvents : IDisposable
    {
        private readonly WebApplicationFactory<Program> factory = new WebApplicationFactory<Program>();
        private readonly List<JObject> events = new List<JObject>();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();

        public ServiceWithEvents()
        {
            Client = factory.CreateClient();
            // ResponseHeadersRead returns as soon as headers arrive, which the middleware flushes
            // only after subscribing, so events from anything the test posts next are captured.
            var response = Client.GetAsync("api/bus/events", HttpCompletionOption.ResponseHeadersRead).Result;
            Assert.Equal("text/event-stream", response.Content.Headers.ContentType.MediaType);
            var reader = new StreamReader(response.Content.ReadAsStream());
            Task.Run(async () =>
            {
                string line;
                // Reads until the stream ends or Dispose cancels stop; only "data: " lines are
                // parsed, so the blank lines between events are skipped.
                while ((line = await reader.ReadLineAsync(stop.Token)) != null)
                    if (line.StartsWith("data: "))
                        lock (events) events.Add(JObject.Parse(line.Substring(6)));
            });
        }

        public HttpClient Client { get; }

        public async Task<HttpResponseMessage> TryPost(string route, object body)
        {
            return await Client.PostAsync("api/bus/" + route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
        }

        public async Task Post(string route, object body)
        {
            (await TryPost(route, body)).EnsureSuccessStatusCode();
        }

        public JObject[] Events(Func<JObject, bool> match)
        {
            lock (events) return events.Where(match).ToArray();
        }

        public JObject WaitFor(Func<JObject, bool> match)
        {
            var found = TestProcess.Eventually(() => Events(match), e => e.Length > 0);
            Assert.True(found.Length > 0, "no such event");
            return found[0];
        }

        /// <summary>
        /// A message from the bus (not the service's own echo) of this type for this address.
        /// </summary>
        public JObject Answer(string type, int address)
        {
            // sentByZensaniaAdmin false keeps out the service's own sent messages; a missing field
            // or address reads as null and never matches.
            return WaitFor(e => (string)e["type"] == type && (bool?)e["sentByZensaniaAdmin"] == false && (int?)e["destination"]?["address"] == address);
        }

        public virtual void Dispose()
        {
            stop.Cancel();
            factory.Dispose();
        }
    }
}
