namespace App.Middleware
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Communication;
    using Communication.Zensania;

    using Microsoft.AspNetCore.Http;

    using Newtonsoft.Json;

    /// <summary>
    /// Answers GET api/bus/events with a text/event-stream that carries every message published on
    /// the MessageBroadcaster, one "data: json" event each, until the client goes.
    /// </summary>
    public class EventStreamMiddleware
    {
        private static readonly JsonSerializerSettings Settings = CreateSettings();

        private readonly RequestDelegate next;
        private readonly MessageBroadcaster broadcaster;

        public EventStreamMiddleware(RequestDelegate next, MessageBroadcaster broadcaster)
        {
            this.next = next;
            this.broadcaster = broadcaster;
        }

        private static JsonSerializerSettings CreateSettings()
        {
            var settings = Json.GetSerializerSettings();
            // A property whose getter throws, such as Raw of a message that cannot be encoded, is
            // left out and the rest of the message is still written.
            settings.Error = (sender, args) => args.ErrorContext.Handled = true;
            return settings;
        }

        public async Task Invoke(HttpContext context)
        {
            if (!HttpMethods.IsGet(context.Request.Method) || context.Request.Path != "/api/bus/events")
            {
                await next(context);
                return;
            }

            var response = context.Response;
            response.ContentType = "text/event-stream";

            // Publish runs on the transport's thread, so writes to this client are taken one at a
            // time.
            var writeLock = new SemaphoreSlim(1);
            var unsubscribe = broadcaster.Subscribe(message =>
            {
                var body = message is ZensaniaBusMessage bus ? bus.Payload : (object)message;
                var text = "data: " + JsonConvert.SerializeObject(body, Settings) + "\n\n";
                writeLock.Wait();
                try
                {
                    response.WriteAsync(text).GetAwaiter().GetResult();
                    response.Body.FlushAsync().GetAwaiter().GetResult();
                }
                catch (Exception) when (context.RequestAborted.IsCancellationRequested)
                {
                    // The client has gone; it is unsubscribed below.
                }
                finally
                {
                    writeLock.Release();
                }
            });

            try
            {
                // The headers go out once the subscription is in place, so a client that has them
                // misses no message.
                await writeLock.WaitAsync();
                try
                {
                    await response.Body.FlushAsync();
                }
                finally
                {
                    writeLock.Release();
                }
                await context.RequestAborted.WaitAsync();
            }
            finally
            {
                unsubscribe();
            }
        }
    }
}
