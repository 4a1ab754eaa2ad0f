/*
 * Downloads a file from a full URL given by the caller and writes it to a local path. GetAsync
 * uses neither the base class send method nor _UrlPath. It borrows an HttpClient from
 * HttpClientManager, streams the body of a 200 response into the file, and hands the client back
 * in every case.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net;
using System.Net.Http;

namespace GalmeRen.API.Repositories.Update
{
    public class FetchNewInstallerRepository : IRepository<FetchNewInstallerClient>
    {
        public FetchNewInstallerClient GetClient(InternetProtocolType internetProtocol) => new FetchNewInstallerClient(internetProtocol);
    }

    public class FetchNewInstallerClient : ApiClientBase
    {
        protected internal override string _UrlPath { get => ""; }

        public FetchNewInstallerClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task GetAsync(string url, string outputPath)
        {
           
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                HttpClient? client = null;
                try
                {
                    client = HttpClientManager.GetClient();
                    // ResponseHeadersRead returns once the headers arrive, so the body is read as
                    // a stream instead of being buffered whole first.
                    using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                        // Any other status returns normally without writing a file.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // FileMode.Create overwrites an existing file, and FileShare.None
                            // keeps other opens out during the copy.
                            using (var content = response.Content)
                            using (var stream = await content.ReadAsStreamAsync())
                            using (var fileStream = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                stream.CopyTo(fileStream);
                            }
                        }

                    }
                }
                finally
                {
                    // A null client means GetClient threw, so there is nothing to release.
                    if (client != null)
                    {
                        HttpClientManager.ReleaseClient(client);
                    }
                }
            }


        }
    }
}
