/*
 * Two admin POST endpoints turn text from the request body into downloads: one returns a single
 * string as a JSON file, the other packs a dictionary of strings into a zip archive built in
 * memory, one entry per key. The request classes at the end are the bodies these endpoints bind.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace App
{
    [Route("api/admin")]
    public class AdminController : ControllerBase
    {
        private readonly ILogger logger;
        
        public AdminController(ILogger<AdminController> logger)
        {
            this.logger = logger;
        }

        [Route("exportsyscon")]
        [HttpPost]
        public FileResult ExportSyscon([FromBody] DownloadRequest req)
        {
            // The text is sent as UTF-8 bytes unchanged, so it is not checked to be JSON.
            return File(Encoding.UTF8.GetBytes(req.Content), "application/json"); 
        }

        [Route("exportmultiple")]
        [HttpPost]
        public FileResult ExportMultiple([FromBody] DownloadMultipleRequest req)
        {
            var memoryStream = new MemoryStream();
            // The archive must be disposed before ToArray, since the zip's central directory is
            // written on dispose; leaveOpen true keeps the memory stream readable afterward.
            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Update, true))
            {
                foreach (KeyValuePair<string, string> keyPair in req.Content)
                {
                    // A key such as report becomes the entry report.json, with the key used as the
                    // entry name as sent.
                    var entry = archive.CreateEntry(keyPair.Key + ".json");
                    using (var stream = entry.Open())
                    {
                        byte[] toWrite = Encoding.UTF8.GetBytes(keyPair.Value);
                        stream.Write(toWrite, 0, toWrite.Length);
                    }
                }
            }
            return File(memoryStream.ToArray(), "application/zip");
        }
    }

    public class DownloadRequest
    {
        public string Content { get; set; }
    }

    public class DownloadMultipleRequest
    {
        public Dictionary<string, string> Content { get; set; }
    }
}
