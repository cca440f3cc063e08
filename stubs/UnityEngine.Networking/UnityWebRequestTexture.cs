// Stand-in for Unity's engine (UnityEngine.Networking): UnityWebRequestTexture and DownloadHandlerTexture.
// The picture is downloaded for real; the texture gets the PNG's or JPEG's size (its pixels stay blank).
using System.Net.Http;

namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(() => new HttpRequestMessage(HttpMethod.Get, uri));
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>The downloaded picture as a texture; null when there is none or it is no PNG or JPEG.</summary>
        public static Texture2D GetContent(UnityWebRequest request)
        {
            var d = request.data;
            int At(int i) => d[i] << 8 | d[i + 1];
            if (d == null || d.Length < 24) return null;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new Texture2D(At(16) << 16 | At(18), At(20) << 16 | At(22));
            // JPEG: the size is in the first start-of-frame segment (markers C0-CF but C4, C8, CC).
            for (var i = 2; d[0] == 0xFF && d[1] == 0xD8 && i + 9 < d.Length && d[i] == 0xFF; i += 2 + At(i + 2))
                if (d[i + 1] >= 0xC0 && d[i + 1] <= 0xCF && d[i + 1] != 0xC4 && d[i + 1] != 0xC8 && d[i + 1] != 0xCC)
                    return new Texture2D(At(i + 7), At(i + 5));
            return null;
        }
    }
}
