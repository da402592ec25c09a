/*
 * Sends the game's HTTP requests and drives the connecting indicator, loading panel and error
 * dialog around them. GET and POST run preAction, which calls the blocking Action until it returns
 * bytes, and then yield those bytes last so a caller can read Current after StartCoroutine. Action
 * packs POST bodies with MessagePack and encrypts them with AES, decrypts responses unless told
 * not to, and returns null on any handled failure. getData and getImageTexture add a local file
 * cache through GM.MyData.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.IO;
using System.Text;
using MsgPack;
using Crypt;

public class wwwWrapper : MonoBehaviour {
    private int retryCount;
    private Exception responceException;
    private bool suspendFlg;

    public GameObject errDialog;
    public GameObject connecting;
    public GameObject maploadingPanel;
    public GameObject bar;
    public GameObject barback;
    public GameObject per;

    private int loadIcon = 0;

    private const int retryMaxCount = 2;

    /// <summary>
    /// Passed to HttpWebRequest.Timeout, which is in milliseconds, so 3000 means three seconds.
    /// </summary>
    public int timeoutSec = 3000;

    private bool nowBlink = true;

    public IEnumerator GET(string url) {
        IEnumerator tempRequest = preAction(new WWWSetting(url));
        connecting.SetActive(true);
        yield return StartCoroutine(tempRequest);
        // Current holds the last value preAction yielded, which is always the non-null response
        // bytes.
        byte[] responceByteData = (byte[])tempRequest.Current;
        connecting.SetActive(false);
        yield return responceByteData;
    }
    /// <summary>
    /// Like GET, but shows no connecting indicator and returns the response bytes undecrypted.
    /// </summary>
    public IEnumerator GETPlainNoConnecting(string url) {
        WWWSetting requestSetting = new WWWSetting(url);
        requestSetting.setNoDecrypt();
        IEnumerator tempRequest = preAction(requestSetting);
        yield return StartCoroutine(tempRequest);
        byte[] responceByteData = (byte[])tempRequest.Current;
        yield return responceByteData;
    }
    public void connectingSetActive(bool activeFlg) {
        connecting.SetActive(activeFlg);
    }
    //接続中のコネクト点滅処理
    public void connectingBlink() {
        // Each call toggles the indicator and moves the panel's icon through the children parts0
        // to parts6, wrapping from 6 back to 0.
        nowBlink = !nowBlink;
        connecting.SetActive(nowBlink);
        maploadingPanel.transform.FindChild("parts" + loadIcon).gameObject.SetActive(false);
        loadIcon = loadIcon < 6 ? ++loadIcon : 0;
        maploadingPanel.transform.FindChild("parts" + loadIcon).gameObject.SetActive(true);
    }
    public void connectingProgressText(int n, int max) {
        // For example, n 3 and max 8 give the text 37% and a bar scaled to 0.375.
        per.GetComponent<UnityEngine.UI.Text>().text = ((int)((float)n / max * 100f)).ToString() + "%";
        bar.transform.localScale = new Vector2((float)n / max, 1f);
    }
    public void connectingSetLoadingActive(bool activeFlg) {
        // Showing the panel hides the progress bar until showLoadingProgress is called. Hiding the
        // panel also hides the connecting indicator.
        if (activeFlg) {
            barback.SetActive(false);
            bar.SetActive(false);
            per.SetActive(false);
        }
        maploadingPanel.SetActive(activeFlg);
        if (!activeFlg) {
            connecting.SetActive(false);
        }
    }
    public void showLoadingProgress() {
        bar.transform.localScale = new Vector2(0, 1f);
        per.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        barback.SetActive(true);
        bar.SetActive(true);
        per.SetActive(true);
    }

    /// <summary>
    /// Makes one blocking attempt with no indicator and no retry, returning null on failure.
    /// </summary>
    public byte[] GETnoRetry(string url) {
        return Action(new WWWSetting(url));
    }
    public IEnumerator POST(string url, System.Object post) {
        IEnumerator tempRequest = preAction(new WWWSetting(url, post));
        connecting.SetActive(true);
        yield return StartCoroutine(tempRequest);
        byte[] responceByteData = (byte[])tempRequest.Current;
        connecting.SetActive(false);
        yield return responceByteData;
    }
    public byte[] POSTnoRetry(string url, System.Object post) {
        return Action(new WWWSetting(url, post));
    }
    private IEnumerator preAction(WWWSetting settingData) {
        // Attempts 1 and 2 run at once and after 0.2 seconds. On pass 3 the error dialog shows and
        // the loop waits until releaseSuspend clears suspendFlg, then resets the count. Each retry
        // click therefore allows up to three more attempts, and the loop only ends with bytes.
        retryCount = 0;
        byte[] responceByteData = null;
        do {
            ++retryCount;
            if (retryCount > 1) {
                yield return new WaitForSeconds(0.2f);
            }
            if (retryCount > retryMaxCount) {
                suspendFlg = true;
                showErrDialog();
                while (suspendFlg) {
                    yield return new WaitForSeconds(0.2f);
                }
                retryCount = 0;
            }
            responceByteData = Action(settingData);
        } while (responceByteData == null);
        yield return responceByteData;
    }

    private byte[] Action(WWWSetting settingData) {
        byte[] returnByteData = null;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(settingData.requestUrl);
        // The user agent carries GM.VERSION, the platform and the system language.
        request.UserAgent = "BLOCK-QUEST/" + GM.VERSION + "/" + Application.platform.ToString() + "/" + Application.systemLanguage.ToString();
        request.Method = "GET";
        request.Timeout = timeoutSec;

        if (settingData.isPost) {
            request.Method = "POST";
            ObjectPacker packer = new ObjectPacker();
            AES aes = new AES();
            // The body is one multipart part named data, holding the encrypted MessagePack bytes
            // between the opening and closing boundary lines. The boundary is the current tick
            // count, and ContentLength is the sum of the three pieces.
            string boundary = Environment.TickCount.ToString();
            string bodycontent = "--" + boundary + "\r\n" + "Content-Disposition: form-data; name=\"data\"; filename=\"data\"\r\n" + "Content-Type: application/octet-stream\r\n" + "Content-Transfer-Encoding: binary\r\n\r\n";
            byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes(bodycontent);
            bodycontent = "\r\n--" + boundary + "--\r\n";
            byte[] boundaryend = System.Text.Encoding.UTF8.GetBytes(bodycontent);
            byte[] postData = aes.EncryptAES(packer.Pack(settingData.requestObj));
            try {
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.ContentLength = boundarybytes.Length + boundaryend.Length + postData.Length;
                using (Stream requestStream = request.GetRequestStream()) {
                    requestStream.Write(boundarybytes, 0, boundarybytes.Length);
                    requestStream.Write(postData, 0, postData.Length);
                    requestStream.Write(boundaryend, 0, boundaryend.Length);
                }
            } catch (WebException webex) {
                // A failure while sending the body returns null at once and records the exception.
                Debug.Log(webex.Message);
                returnByteData = null;
                responceException = webex;
                return returnByteData;
            }
        }
        try {
            // Reads 1024 bytes at a time until Read returns 0, gathering the whole body in the
            // memory stream.
            byte[] readData = new byte[1024];
            AES aes = new AES();
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream st = response.GetResponseStream();
            MemoryStream ms = new MemoryStream();
            int len = 0;
            do {
                // 読み込み
                len = st.Read(readData, 0, readData.Length);
                ms.Write(readData, 0, len);
            } while (len != 0);
            // Closing the response closes its stream and frees the connection for the next request.
            response.Close();
            returnByteData = ms.ToArray();
            try {
                // A decryption failure also returns null, so preAction retries the same request.
                if (settingData.decryptFlg) {
                    returnByteData = aes.DecryptAES(returnByteData);
                }
            } catch (Exception e) {
                Debug.Log(e.ToString());
                responceException = e;
                returnByteData = null;
            }
        } catch (WebException webex) {
            // A protocol error carries the server's response, which is logged and closed. Other
            // web failures log only the message.
            if (webex.Status == WebExceptionStatus.ProtocolError) {
                HttpWebResponse response = (HttpWebResponse)webex.Response;
                Debug.Log(response.ResponseUri); // Errorの原因とおぼしきリソースのURI
                Debug.Log((int)response.StatusCode); // ステイタスコード
                Debug.Log(response.StatusDescription); // エラー内容
                response.Close();
            } else {
                Debug.Log(webex.Message);
            }
            returnByteData = null;
            responceException = webex;
        }
        return returnByteData;
    }

    public void releaseSuspend() {
        suspendFlg = false;
    }
    public void showErrDialog() {
        errDialog.SetActive(true);
    }
    public void clickConnectionErrRetry() {
        errDialog.SetActive(false);
        // Hides the dialog and releases the suspend through GM.request.
        GM.request.releaseSuspend();
    }
    public void clickConnectionErrQuit() {
        Application.Quit();
    }

    public IEnumerator getData(string dataUrl, string dataPath) {
        byte[] returnBytes = null;
        // Outside DEBUG a cached file is used first. A read error is logged and falls back to
        // downloading, and outside DEBUG the downloaded bytes are saved under dataPath.
        if (!GM.DEBUG && GM.MyData.hasDownloadedData(dataPath)) {
            try {
                returnBytes = GM.MyData.getDownloadedData(dataPath);
            } catch (Exception e) {
                Debug.Log(e.ToString());
            }
        }
        if (returnBytes == null) {
            IEnumerator tempGetDataRequest = GET(dataUrl);
            yield return StartCoroutine(tempGetDataRequest);
            returnBytes = (byte[])tempGetDataRequest.Current;
            if (!GM.DEBUG) {
                GM.MyData.saveFile(dataPath, returnBytes);
            }
        }
        yield return returnBytes;
    }

    public IEnumerator getImageTexture(string dataUrl, string dataPath) {
        string checkPath = "file://" + GM.MyData.getDownloadDir() + dataPath;
        if (GM.DEBUG || !GM.MyData.hasDownloadedData(dataPath)) {
            checkPath = dataUrl;
        }
        WWW www = new WWW(checkPath);
        yield return www;
        // This saves the bytes just downloaded, unless the download failed. In DEBUG that happens
        // on every call, even when a cached copy already exists.
        if (www.error == null && (GM.DEBUG || !GM.MyData.hasDownloadedData(dataPath))) {
            GM.MyData.saveFile(dataPath, www.bytes);
        }
        yield return www.texture;
    }
}

/// <summary>
/// Describes one request. Both constructors turn decryption on; the one taking only a URL makes a
/// GET, and the one taking an object makes a POST whose body is that object packed.
/// </summary>
public class WWWSetting {
    public bool isPost;
    public bool decryptFlg;
    public string requestUrl;
    public System.Object requestObj;

    public WWWSetting(string url) {
        isPost = false;
        decryptFlg = true;
        requestUrl = url;
    }

    public WWWSetting(string url, System.Object postData) {
        isPost = true;
        decryptFlg = true;
        requestUrl = url;
        requestObj = postData;
    }

    public void setNoDecrypt() {
        decryptFlg = false;
    }
}
