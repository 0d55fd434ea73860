// RestClient stand-in (Proyecto26): Get<T> makes a real HTTP GET and reads the JSON body into T with Newtonsoft.Json.
// The request completes before Get returns, so its callbacks run on the caller's thread.
using System;
using System.Net.Http;
using Newtonsoft.Json;
using RSG;

namespace Proyecto26
{
    public static class RestClient
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public static Promise<T> Get<T>(string url)
        {
            try
            {
                using (var response = Client.GetAsync(url).GetAwaiter().GetResult())
                {
                    var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException("HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                    return new Promise<T>(JsonConvert.DeserializeObject<T>(body), null);
                }
            }
            catch (Exception exception)
            {
                return new Promise<T>(default(T), exception);
            }
        }
    }
}
