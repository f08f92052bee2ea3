/*
 * Posts to two admin export routes on an in-memory host: one posted string must come back
 * unchanged as JSON, and a map of names to strings as a zip holding one .json entry per name.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc.Testing;

using Xunit;

namespace Tests
{
    public class AdminRoutesTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private readonly HttpClient client;

        public AdminRoutesTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
        }

        [Fact]
        public async Task ExportSysconReturnsThePostedText()
        {
            // The content is a JSON string inside JSON, and its non-ASCII letter checks that the
            // text is returned as posted, not escaped or re-encoded.
            var response = await client.PostAsJsonAsync("api/admin/exportsyscon", new { content = "{\"units\":[1,2],\"name\":\"Køkken\"}" });

            response.EnsureSuccessStatusCode();
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("{\"units\":[1,2],\"name\":\"Køkken\"}", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task ExportMultipleReturnsAZipWithOneJsonEntryPerPair()
        {
            var content = new Dictionary<string, string> { ["db"] = "{\"a\":1}", ["syscon"] = "{\"b\":\"Køkken\"}" };
            var response = await client.PostAsJsonAsync("api/admin/exportmultiple", new { content });

            response.EnsureSuccessStatusCode();
            using var zip = new ZipArchive(await response.Content.ReadAsStreamAsync());
            // Entries are keyed by full name, with the .json suffix the route adds, and read whole
            // so both names and contents are compared.
            var entries = zip.Entries.ToDictionary(e => e.FullName, e => new StreamReader(e.Open()).ReadToEnd());
            Assert.Equal(new Dictionary<string, string> { ["db.json"] = "{\"a\":1}", ["syscon.json"] = "{\"b\":\"Køkken\"}" }, entries);
        }
    }
}
