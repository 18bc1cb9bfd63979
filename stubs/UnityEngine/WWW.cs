// Stand-in for the engine's web requests: real HTTP through HttpClient, done at once.
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine;

public class WWWForm
{
    internal readonly Dictionary<string, string> fields = [];

    public void AddField(string fieldName, string value) => fields[fieldName] = value;

    public void AddField(string fieldName, int i) => fields[fieldName] = i.ToString();
}

public class WWW : IDisposable
{
    private static readonly HttpClient client = new();
    private byte[] bytes;
    public string text => Encoding.UTF8.GetString(bytes);
    public string error { get; private set; }

    public WWW(string url, WWWForm form = null)
    {
        try
        {
            HttpResponseMessage answer = (form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields))).Result;
            bytes = answer.Content.ReadAsByteArrayAsync().Result;
            error = answer.IsSuccessStatusCode ? null : answer.ReasonPhrase;
        }
        catch (AggregateException e)
        {
            error = e.InnerException.Message;
        }
    }

    // Size from the PNG header.
    public void LoadImageIntoTexture(Texture2D tex)
    {
        tex.width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16));
        tex.height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20));
    }

    /// <summary>
    /// Unity's Dispose frees the request and its data; this one does nothing.
    /// </summary>
    public void Dispose()
    {
    }
}
