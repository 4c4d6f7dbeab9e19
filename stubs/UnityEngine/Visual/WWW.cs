// Stand-in for Unity's WWW: fetches a local file (path or file:// URL) at once or an HTTP(S) URL in
// the background; a coroutine that yields it resumes when the fetch is done.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's WWW.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient();

        private volatile bool m_Done;
        private byte[] m_Bytes;
        private string m_Error;
        private Texture2D m_Texture;

        public WWW(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Fetch(url));
            }
            else
            {
                try
                {
                    m_Bytes = File.ReadAllBytes(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url);
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                m_Done = true;
            }
        }

        public override bool keepWaiting => !m_Done;

        /// <summary>Null while fetching and after success; the failure's message otherwise.</summary>
        public string error => m_Done ? m_Error : null;

        /// <summary>The fetched image as a texture (an 8x8 one when the data is no PNG).</summary>
        public Texture2D texture => m_Texture ??= (m_Done ? Texture2D.FromImageBytes(m_Bytes) : null);

        /// <summary>Holds nothing native here, so there is nothing to free.</summary>
        public void Dispose()
        {
        }

        private async Task Fetch(string address)
        {
            try
            {
                using (HttpResponseMessage r = await s_Http.GetAsync(address))
                {
                    m_Bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode)
                    {
                        m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_Done = true;
        }
    }
}
