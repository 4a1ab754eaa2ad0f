/*
 * Builds a form-style request body of key=value pairs joined by '&' from this model's properties.
 * The public GetRequestBody passes RequestBodyParameterKeyAttribute to the generic overload. That
 * overload uses reflection to read each marked property and its attribute's Key, IsList and
 * IsSkippable, collects the pairs, then joins them.
 */
using GalmeRen.API.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace GalmeRen.API.Models.SyncFolder
{
    /// <summary>
    ///     指定したAPIエンドポイントに対するリクエストモデルのクラスです。
    /// </summary>
    public record FetchSyncFolderNewCreateRequestModel
        : RequestModelBase<FetchSyncFolderNewCreateRequestModel>
    {
        #region プロパティ

        /// <summary>
        ///     フォルダ名を設定、または取得します。
        /// </summary>
        [RequestBodyParameterKey(0, "folder_name", false, false)]
        public string? FolderName { get; set; }

        /// <summary>
        ///     利用可能な容量を設定、または取得します。
        /// </summary>
        [RequestBodyParameterKey(1, "limit_capacity", false, false)]
        public int LimitCapacity { get; set; }

        /// <summary>
        ///     使用済み容量を設定、または取得します。
        /// </summary>
        [RequestBodyParameterKey(2, "used_capacity", false, false)]
        public string? UsedCapacity { get; set; }

        /// <summary>
        ///     アカウントIDを設定、または取得します。
        /// </summary>
        [RequestBodyParameterKey(3, "account_id[]", false, true)]
        public List<string>? AccountId { get; set; }

        /// <summary>
        ///     通知メッセージを設定、または取得します。
        /// </summary>
        [RequestBodyParameterKey(4, "message", false, false)]
        public string? Message { get; set; }

        #endregion

        /// <summary>
        /// Emits one pair per scalar property and one pair per list element. With FolderName "x",
        /// LimitCapacity 10, AccountId ["a","b"] and the other values null, properties returned in
        /// declaration order give
        /// "folder_name=x&amp;limit_capacity=10&amp;used_capacity=&amp;account_id[]=a&amp;account_id[]=b&amp;message=".
        /// </summary>
        internal string GetRequestBody<U>()
            where U : Attribute, IRequestAttribute
        {
            StringBuilder s = new StringBuilder();
            // Pair order follows the order in which reflection returns these properties, not the
            // index in the attribute.
            IEnumerable<PropertyInfo> properties = typeof(FetchSyncFolderNewCreateRequestModel).GetProperties();
            Dictionary<int, string> kvp = new Dictionary<int, string>();
            // Counts emitted pairs, not properties, so a two-item list advances it by two.
            int ct = 0;

            foreach (PropertyInfo p in properties)
            {
                U? attr = p.GetCustomAttribute<U>();

                if (attr != null)
                {
                    if (attr.IsList)
                    {
                        var list = p.GetValue(this) as List<string> ?? new List<string>();

                        // A non-skippable empty list also emits nothing, because the loop below
                        // never runs.
                        if (attr.IsSkippable && list.Count == 0)
                        {
                            continue;
                        }

                        foreach (string value in list)
                        {
                            // Each list element becomes its own "account_id[]=value" pair, so two
                            // IDs give "account_id[]=a&account_id[]=b"; a null list is treated as
                            // empty.
                            kvp.Add(ct, attr.Key + "=" + value );
                            ct++;
                        }
                    }
                    else
                    {
                        // A null value becomes an empty string. LimitCapacity is an int and is
                        // never null, so its default still gives "limit_capacity=0".
                        string value = p.GetValue(this)?.ToString() ?? string.Empty;
                        if (attr.IsSkippable && string.IsNullOrWhiteSpace(value))
                        {
                            continue;
                        }

                        // Values are appended as they stand; callers URL-encode the folder name
                        // and message before setting them.
                        kvp.Add(ct, attr.Key + "=" + value );
                        ct++;
                    }

                }
            }

            // Keys are the running counter, so sorting by them keeps the order in which the pairs
            // were added.
            var orderedDict = kvp.OrderBy(x => x.Key);

            foreach (KeyValuePair<int, string> kv in orderedDict)
            {
                s.Append(kv.Value + "&");
            }

            // Drops the trailing separator. With no pairs the body is an empty string.
            string body = s.ToString().TrimEnd('&');

            return body;
        }

        /// <summary>
        ///     リクエスト時に使用するリクエストボディを取得します。
        /// </summary>
        /// <returns>
        ///     リクエストボディを返します。
        /// </returns>
        public string GetRequestBody()
        {
            return GetRequestBody<RequestBodyParameterKeyAttribute>();
        }
    }
}
