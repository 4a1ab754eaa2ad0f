/*
 * Receives the XML body of the sync folder history call, rooted at a response element, and carries
 * the HTTP response headers alongside it through IHttpResponseHeaders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Fetch syncing folders' statement information response model
/// </summary>
[Serializable]
[XmlRoot("response")]
public record FetchSyncFolderGetHistoryResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// Marked XmlIgnore, so the serializer never reads or writes the headers; they stay null until
    /// set directly.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private HttpResponseHeaders? responseHeaders;
    /// <summary>
    /// Each member element inside the members wrapper becomes one HistoryMembersList entry. The
    /// list stays null if the members element is missing and is empty if the wrapper has no
    /// children, so check for null before iterating.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<HistoryMembersList>? membersList;

    /// <summary>
    /// HTTP Reponse headers
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => responseHeaders;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => responseHeaders = value;
    }

    /// <summary>
    /// Syncing folder members' list
    /// </summary>
    [XmlArray("members")]
    [XmlArrayItem("member", typeof(HistoryMembersList))]
    public List<HistoryMembersList>? MembersList
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => membersList;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => membersList = value;
    }
}
