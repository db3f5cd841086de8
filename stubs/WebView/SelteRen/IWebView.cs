// Stands in for the SelteRen web view browser SDK: the browser engine behind SelteRen.WebView (one per web view, made by
// CreateInstance under the web view's object). The engine is ready the frame after it is made or resumed; a set http(s) url is
// fetched, its scheme in any case (load started, then url changed and the page's <title> reported, load finished, the caller told it loaded;
// an unreachable or failing url reports the load failed), other urls (about:blank) load in the next frame; a url set while
// another loads stops that load, which reports nothing more. The page
// keeps the size, zoom, user agent, layer and shown state it is given; nothing is rendered. Text typed into the page goes
// into its focused field (a backspace takes the last letter off).
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace SelteRen
{
    public class IWebView : MonoBehaviour
    {
        public enum LoadStatus
        {
            Started = 0,
            Finished = 1,
            Failed = 2,
            Updated = 3,
        }

        public UnityEvent onInitialized = new UnityEvent();
        public UnityEvent<int, float> onLoadProgressChanged = new UnityEvent<int, float>();
        public UnityEvent<CursorType> onCursorChanged = new UnityEvent<CursorType>();
        public UnityEvent<string, bool, bool> onNodeEditableChanged = new UnityEvent<string, bool, bool>();
        public UnityEvent<string, string> onUrlChanged = new UnityEvent<string, string>();
        public UnityEvent<string, string> onMessage = new UnityEvent<string, string>();
        public UnityEvent onLoadFailed = new UnityEvent();

        private bool isShow;
        private bool isMobileView = true;
        private float zoom = 1f;
        private int meshLayer;
        private bool onlyVideo;
        private bool paused;
        private Mesh renderMesh;
        private Texture2D texture;
        private Material shareMaterial;
        private INewWebViewUISpawner newBrowserUISpawner;
        private Coroutine loading;

        public string url { get; private set; } = string.Empty;

        public static IWebView CreateInstance(GameObject parent, Vector3 scale)
        {
            GameObject engine = new GameObject("WebViewEngine");
            engine.transform.SetParent(parent.transform, false);
            engine.transform.localScale = scale;
            return engine.AddComponent<IWebView>();
        }

        private void Start()
        {
            texture = new Texture2D(16, 16);
            shareMaterial = new Material(Shader.Find("Unlit/Texture"));
            shareMaterial.mainTexture = texture;
            onInitialized.Invoke();
        }

        public bool IsShow()
        {
            return isShow;
        }

        public void Show(bool bShow)
        {
            isShow = bShow;
        }

        public void SetRenderMesh(Mesh mesh)
        {
            renderMesh = mesh;
        }

        public void SetUserAgent(bool isMobileView)
        {
            this.isMobileView = isMobileView;
        }

        public void SetUrl(string newUrl, Action<bool> onLoaded)
        {
            StopCoroutine(loading);
            loading = StartCoroutine(Load(newUrl, onLoaded));
        }

        private IEnumerator Load(string newUrl, Action<bool> onLoaded)
        {
            // The url set is the current one while it loads, whether or not it loads.
            url = newUrl;
            onLoadProgressChanged.Invoke((int)LoadStatus.Started, 0f);
            yield return null;
            string title = newUrl;
            if (newUrl != null && (newUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || newUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                System.Threading.Tasks.Task<string> fetch = Fetch(newUrl);
                while (!fetch.IsCompleted)
                {
                    yield return null;
                }
                if (fetch.IsFaulted || fetch.IsCanceled)
                {
                    Debug.Log("[IWebView] load failed: " + newUrl + " " + fetch.Exception?.GetBaseException().Message);
                    onLoadProgressChanged.Invoke((int)LoadStatus.Failed, 0f);
                    onLoadFailed.Invoke();
                    onLoaded?.Invoke(false);
                    yield break;
                }
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(fetch.Result, "<title[^>]*>(.*?)</title>",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                title = m.Success ? System.Net.WebUtility.HtmlDecode(m.Groups[1].Value.Trim()) : newUrl;
            }
            onUrlChanged.Invoke(newUrl, title);
            // The title the page reports once it is parsed (the web view takes a title from an empty-url change).
            onUrlChanged.Invoke(string.Empty, title);
            onLoadProgressChanged.Invoke((int)LoadStatus.Finished, 1f);
            onLoaded?.Invoke(true);
        }

        private static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        private static async System.Threading.Tasks.Task<string> Fetch(string pageUrl)
        {
            using (System.Net.Http.HttpResponseMessage response = await http.GetAsync(pageUrl).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        public void Reload()
        {
            SetUrl(url, null);
        }

        public void Resize(int width, int height)
        {
            texture = new Texture2D(width, height);
            if (shareMaterial != null)
            {
                shareMaterial.mainTexture = texture;
            }
        }

        public string TypedText { get; private set; } = string.Empty;

        public void TypeText(string text)
        {
            TypedText += text;
        }

        public void PressKey(KeyCode key)
        {
            if (key == KeyCode.Backspace && TypedText.Length > 0)
            {
                TypedText = TypedText.Substring(0, TypedText.Length - 1);
            }
        }

        public void CursorMove(Vector2 pos)
        {
        }

        public void Click(Vector2 pos)
        {
        }

        public void PressDown(Vector2 pos)
        {
        }

        public void PressUp(Vector2 pos)
        {
        }

        public void Focus()
        {
        }

        public void Blur()
        {
        }

        public void Move(Vector2 mousePos, float deltaX, float deltaY)
        {
        }

        public void Zoom(float factor)
        {
            zoom = factor;
        }

        public float GetZoom()
        {
            return zoom;
        }

        public Texture GetTexture()
        {
            return texture;
        }

        public Material GetShareMaterial()
        {
            return shareMaterial;
        }

        public void SetOnlyVideo(bool isOnlyVideo)
        {
            onlyVideo = isOnlyVideo;
        }

        public void SetMeshLayer(int layer)
        {
            meshLayer = layer;
        }

        public int GetMeshLayer()
        {
            return meshLayer;
        }

        public void EvalJS(string script, Action<string> resultCallback)
        {
            resultCallback?.Invoke(string.Empty);
        }

        public void SetNewBrowserUISpawner(INewWebViewUISpawner spawner)
        {
            newBrowserUISpawner = spawner;
        }

        public INewWebViewUISpawner GetNewBrowserUISpawner()
        {
            return newBrowserUISpawner;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
            StartCoroutine(ReadyAgain());
        }

        // A resumed engine is ready again the frame after, as a new one is.
        private IEnumerator ReadyAgain()
        {
            yield return null;
            onInitialized.Invoke();
        }
    }
}
