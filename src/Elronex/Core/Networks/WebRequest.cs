using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Elronex.Core.Networks
{
    /// <summary>
    /// GETs a URL and hands the JSON answer, read with JsonUtility, to a callback. Run the methods
    /// as coroutines.
    /// </summary>
    public static class WebRequest
    {
        /// <summary>
        /// The callback gets the parsed object with Correct, or default(T) with Warning (answer not
        /// readable) or Error (no answer).
        /// </summary>
        public static IEnumerator InvokeUponDownloadWithReportCallback<T>(Action<T, RequestCallback> callback, string url)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarning("Request failed: " + url + " " + request.error);
                    callback(default(T), RequestCallback.Error);
                    yield break;
                }
                T result;
                if (!TryParse(request.downloadHandler.text, out result))
                {
                    callback(default(T), RequestCallback.Warning);
                    yield break;
                }
                callback(result, RequestCallback.Correct);
            }
        }

        /// <summary>
        /// The callback runs only for a readable answer; param is passed through to it.
        /// </summary>
        public static IEnumerator InvokeUponDownload<T>(Action<T, string> callback, string url, string param)
        {
            return InvokeUponDownloadWithReportCallback<T>((result, report) =>
            {
                if (report == RequestCallback.Correct)
                    callback(result, param);
            }, url);
        }

        private static bool TryParse<T>(string json, out T result)
        {
            try
            {
                result = JsonUtility.FromJson<T>(json);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
                result = default(T);
            }
            return result != null;
        }
    }
}
