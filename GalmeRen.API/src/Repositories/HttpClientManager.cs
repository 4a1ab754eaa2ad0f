/*
 * Pools HttpClient instances keyed by timeout and proxy setting and counts how many callers hold
 * each. GetClient reuses a matching entry or creates one, and ReleaseClient lowers the count. An
 * entry is disposed once it is unused and no longer matches the current proxy setting, either on
 * release or when SetProxySetting replaces the setting. SetProxySetting must run before any
 * GetClient, because the current setting is needed to look up or build a client, and all access to
 * the list and the setting happens under one lock.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;

namespace GalmeRen.API.Repositories;

/// <summary>HttpClientを管理するモジュール。</summary>
public static class HttpClientManager
{
    #region 公開メソッド

    /// <summary>このモジュールが管理するHttpClientを取得する。タイムアウト時間は必ず指定する。</summary>
    /// <param name="timeoutSec">タイムアウトとなる時間。</param>
    /// <returns>HttpClient。</returns>
    public static HttpClient GetClient(double timeoutSec = 0.0d)
    {
        // Zero or negative means the default of 100 seconds, so GetClient(0) and GetClient(100)
        // share a client.
        if (timeoutSec <= 0.0d)//自ら初期化せずとも、0が渡ってくることがある。
        {
            timeoutSec = DEFAULT_TIMEOUT;
        }
        TimeSpan timeout = TimeSpan.FromSeconds(timeoutSec);
        lock (lockObj)
        {
            // A match needs an equal timeout and a proxy setting that Equals the current one;
            // GetProxySetting throws when no setting has been set. The lock is re-entrant, so the
            // nested lock inside GetProxySetting is taken by the same thread without blocking.
            HttpClientInfo? hci = clientInfoList.Where(item => item.Timeout.Equals(timeout) && item.ProxySetting.Equals(GetProxySetting())).FirstOrDefault();
            if (hci is not null)
            {
                // 既存の HttpClient を汎用リストから取得する。
                ++hci.RefCount;
                return hci.HttpClient;
            }

            // 一致する HttpClient がないので新しいインスタンスを作成する。
            HttpClientInfo newClientInfo = new HttpClientInfo(GetProxySetting(), timeout);
            // A new entry starts with RefCount 1, counting this caller.
            clientInfoList.Add(newClientInfo);
            return newClientInfo.HttpClient;
        }
    }

    /// <summary>このモジュールが管理するHttpClientを解放する。</summary>
    /// <param name="httpClient">解放するHttpClient。</param>
    /// <returns>true : HttpClientが解放された場合。 / false : HttpClientを解放できなかった場合。</returns>
    public static bool ReleaseClient(HttpClient httpClient)
    {
        lock (lockObj)
        {
            HttpClientInfo? hci = clientInfoList.Where(item => item.HttpClient == httpClient).FirstOrDefault();
            if (hci is not null)
            {
                // Example: a client on the current setting released from 1 to 0 stays pooled for
                // reuse and false is returned; one built under an older setting is disposed and
                // true is returned. A client not in the list is ignored.
                if (--hci.RefCount is 0 && !hci.ProxySetting.Equals(GetProxySetting()))
                {
                    // 参照数が0 かつ 使用したプロキシ設定と現在のプロキシ設定不一致の場合に破棄する。
                    DestroyClientInfo(new HttpClientInfo[] { hci });
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>V2用プロキシー制御</summary>
    /// <param name="value">更新したいプロキシー情報。</param>
    /// <returns>true: 正常に制御できた。 false: できなかった。</returns>
    /// <exception cref="ArgumentException"></exception>
    public static bool SetProxySetting(ApiProxySettingModel value)
    {
        if (value is null)
        {
            throw new ArgumentException("SetProxySetting");
        }

        // Stores its own instance built from the given values, so the pool key is not the caller's
        // object.
        ApiProxySettingModel setting = new ApiProxySettingModel(value.ProxyUseType, value.ProxyAddress,
            value.ProxyPort, value.ProxyUserName, value.ProxyPassword);
        lock (lockObj)
        {
            // Only a differing setting changes anything; passing an equal one returns false.
            if (currentProxySetting is null || !currentProxySetting.Equals(setting))
            {
                // Unused clients built for the old setting are disposed now; ones still held are
                // disposed later by ReleaseClient when their count reaches zero.
                HttpClientInfo[] array = clientInfoList.Where(x => x.RefCount == 0 && x.ProxySetting.Equals(currentProxySetting)).ToArray();
                DestroyClientInfo(array);
                currentProxySetting = setting;
                return true;
            }
        }
        return false;

    }

    /// <summary>HTTPクライアントで通信する際のプロキシ設定を取得する。</summary>
    /// <returns>プロキシ設定。</returns>
    /// <exception cref="NullReferenceException"></exception>
    private static ApiProxySettingModel GetProxySetting()
    {
        lock (lockObj)
        {
            if (currentProxySetting is null)
            {
                throw new NullReferenceException("プロキシが設定されていない");
            }
            return currentProxySetting;
        }
    }
    #endregion

    #region 非公開メソッド

    /// <summary>
    /// Removes each given entry and disposes its HttpClient, whatever its reference count.
    /// </summary>
    private static void DestroyClientInfo(HttpClientInfo[] array)
    {
        lock (lockObj)
        {
            // 使用されていないデータを、汎用リストから取り除いて HttpClient を破棄する。
            foreach (HttpClientInfo hci in array)
            {
                clientInfoList.Remove(hci);
                hci.HttpClient.Dispose();
            }
        }
    }
    #endregion

    #region メンバー変数

    /// <summary>
    /// One pooled client together with the proxy setting and timeout it was built with, which form
    /// its lookup key, and the number of callers holding it.
    /// </summary>
    private class HttpClientInfo
    {
        public readonly HttpClient HttpClient;
        public readonly ApiProxySettingModel ProxySetting;
        public readonly TimeSpan Timeout;
        public uint RefCount;

        public HttpClientInfo(ApiProxySettingModel proxySetting, TimeSpan timeout)
        {
            if (proxySetting is null)
            {
                throw new ArgumentException("ProxySetting");
            }
            this.ProxySetting = proxySetting;
            this.Timeout = timeout;
            this.RefCount = 1;
            // プロキシ設定情報から HttpClient のインスタンスを作成。

            this.HttpClient = new HttpClient(this.ProxySetting.CreateHttpClientHandler());
            // Every pooled client sends no-cache and the configured user agent on all requests,
            // and its Timeout is fixed for its lifetime, which is why timeout is part of the key.
            this.HttpClient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue();
            this.HttpClient.DefaultRequestHeaders.CacheControl.NoCache = true;
            this.HttpClient.DefaultRequestHeaders.UserAgent.ParseAdd(ApiConstFactory.Const.USER_AGENT);
            this.HttpClient.Timeout = timeout;
        }
    }

    private static readonly List<HttpClientInfo> clientInfoList = new List<HttpClientInfo>(); // HttpClient を管理する汎用リスト。
    private static readonly object lockObj = new object();                                    // マルチスレッド対応用ロックオブジェクト。
    private static ApiProxySettingModel? currentProxySetting;
    private const int DEFAULT_TIMEOUT = 100;

    /// <summary>モジュールを廃棄する</summary>
    public static void Dispose()
    {
        // Disposes every pooled client, held or not, and clears the proxy setting, so
        // SetProxySetting must run again before the next GetClient.
        lock (lockObj)
        {
            // 使用されていないデータを、汎用リストから取り除いて HttpClient を破棄する。
            DestroyClientInfo(clientInfoList.ToArray());
            currentProxySetting = null;
        }
    }
    #endregion

}
