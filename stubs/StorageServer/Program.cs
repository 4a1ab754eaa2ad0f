// 保存サービス（ストレージサーバー）の代役。本物のサーバーは手に入らないため、003 のクライアントが呼ぶ
// /service/fbs/... と /etc/... だけに、003 の応答モデルを XmlSerializer で書いた XML と X-FBS-* ヘッダーで答える。
// 状態は Store.cs（メモリ）。アカウントは起動時に与える:
//   dotnet run --project stubs/StorageServer -- --account user:pass[:容量GB] [--account ...] [--accounts ファイル]
// クライアントはポートを落とすので http://127.0.0.1:80 で待つ。
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using GalmeRen.API.Const;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Models.EMail;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.ImportantMatterDescription;
using GalmeRen.API.Models.Indicator;
using GalmeRen.API.Models.Preference;
using GalmeRen.API.Models.SyncFolder;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Models.User;
using GalmeRen.Exceptions;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.FileProviders;
using StorageServer;
using SyncFileInfo = GalmeRen.API.Models.SyncFolder.FileInfo;

var store = new Store();
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--account") store.AddAccount(args[i + 1]);
    else if (args[i] == "--accounts")
        foreach (var line in File.ReadAllLines(args[i + 1]).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith('#'))) store.AddAccount(line);
}
if (store.Accounts.Count == 0)
{
    Console.Error.WriteLine("usage: StorageServer --account login:password[:capacityGB] [--account ...] [--accounts file]");
    return 2;
}

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(o => { o.Listen(IPAddress.Loopback, 80); o.Limits.MaxRequestBodySize = null; });
var app = builder.Build();
var k = ApiConstFactory.Const;
const string S = "/service/fbs";
const string Sec = S + "/securitybackup";
string[] photo = [".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tif", ".tiff", ".heic"];

// 誤りはヘッダーで返し、本文は空にする（クライアントは空の本文を読めず ApiErrorException にする）。
// /service/fbs は会社・サービスの ID を、image_auth の外はセッションと（送られたなら）端末認証 ID を確かめる。
app.Use(async (c, next) =>
{
    try
    {
        var path = c.Request.Path.Value ?? "";
        if (path.StartsWith(S))
        {
            if (c.Request.Headers[k.HEADER_X_FBS_COMPANY_ID] != k.COMPANY_ID) throw new Fail(401, XFBSErrorCode._1_InvalidCompanyCode, "invalid company id");
            if (c.Request.Headers[k.HEADER_X_FBS_SERVICE_ID] != k.SERVICE_ID) throw new Fail(401, XFBSErrorCode._2_InvalidServiceCode, "invalid service id");
            if (!path.StartsWith(S + "/image_auth/"))
                lock (store) c.Items["account"] = store.Authorize(c.Request.Headers[k.HEADER_X_FBS_SESSION_ID], c.Request.Headers[k.HEADER_X_FBS_TERMINAL_AUTH_ID]);
        }
        await next();
    }
    catch (Fail f)
    {
        c.Response.Clear();
        c.Response.StatusCode = f.Status;
        c.Response.Headers["X-FBS-Error-Code"] = ((int)f.Code).ToString();
        c.Response.Headers["X-FBS-Error-String"] = f.Message;
    }
});

// /etc/... はこのフォルダの etc/ にあるそのままのファイル
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "etc")),
    RequestPath = "/etc",
    ServeUnknownFileTypes = true,
    DefaultContentType = "text/plain; charset=utf-8",
    ContentTypeProvider = new FileExtensionContentTypeProvider { Mappings = { [".tpl"] = "text/plain; charset=utf-8" } },
});

Account A(HttpContext c) => (Account)c.Items["account"];
static async Task<IFormCollection> Form(HttpContext c) => c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : FormCollection.Empty;
static long Num(string s, string what, long? def = null) => long.TryParse(s, out var v) ? v : def ?? throw Fail.Input(what);
static string Need(string s, string what) => string.IsNullOrWhiteSpace(s) ? throw Fail.Input(what) : s;
static IResult Xml(object m)
{
    var ms = new MemoryStream();
    using (var w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) })) new XmlSerializer(m.GetType()).Serialize(w, m);
    return Results.Bytes(ms.ToArray(), "application/xml; charset=utf-8");
}
static List<T> Of<T>(IEnumerable<Node> ns, bool folders, Account a) where T : new() => ns.Where(n => n.IsFolder == folders).Select(n => Store.Fill<T>(Store.Fields(n, a))).ToList();
static DateTime At(string s) => string.IsNullOrEmpty(s) ? DateTime.MaxValue : DateTime.TryParse(s, out var d) ? d : throw Fail.Input("target_date");

// 一覧と検索の絞り込み・並べ替え・ページ
IEnumerable<Node> Filter(IEnumerable<Node> items, IQueryCollection q)
{
    string kind = q["kind"], keyword = q["keyword"];
    if (kind == "folder") items = items.Where(n => n.IsFolder);
    else if (kind == "file" || kind == "photo") items = items.Where(n => !n.IsFolder && (kind == "file" || photo.Contains(Path.GetExtension(n.Name).ToLowerInvariant())));
    if (!string.IsNullOrEmpty(keyword)) items = items.Where(n => n.Name.Contains(keyword, StringComparison.OrdinalIgnoreCase));
    if (DateTime.TryParseExact(q["from_date_time"], "yyyy/MM/dd", null, DateTimeStyles.None, out var from)) items = items.Where(n => n.SaveTime >= from);
    if (DateTime.TryParseExact(q["to_date_time"], "yyyy/MM/dd", null, DateTimeStyles.None, out var to)) items = items.Where(n => n.SaveTime < to.AddDays(1));
    Func<Node, object> key = q["sort_by"] == "save_time" ? n => n.SaveTime : q["sort_by"] == "size" ? n => n.Size : n => n.Name;
    return q["order_by"] == "desc" ? items.OrderByDescending(key) : items.OrderBy(key);
}
static List<T> Page<T>(IEnumerable<T> all, IQueryCollection q)
{
    long limit = Num(q["limit"], "limit", 0), offset = Num(q["offset"], "offset", 0);
    return (limit > 0 ? all.Skip((int)offset).Take((int)limit) : all.Skip((int)offset)).ToList();
}
IResult Listing(HttpContext c, IEnumerable<Node> items, bool search)
{
    var all = Filter(items, c.Request.Query).ToList();
    var page = Page(all, c.Request.Query);
    c.Response.Headers[k.HEADER_X_FBS_RESULT_COUNT] = page.Count.ToString();
    c.Response.Headers[k.HEADER_X_FBS_RESULT_ALL_COUNT] = all.Count.ToString();
    return search
        ? Xml(new SearchObjectInfoResponseModel { FolderObjects = Of<SearchFolderObjectInfoInnerModel>(page, true, A(c)), FileObjects = Of<SearchFileObjectInfoInnerModel>(page, false, A(c)) })
        : Xml(new FetchObjectInfoResponseModelNew { FolderObjects = Of<FetchFolderObjectInfoInnerModel>(page, true, A(c)), FileObjects = Of<FetchFileObjectInfoInnerModel>(page, false, A(c)) });
}
// ファイルの中身を返す。X-FBS-File-Offset と X-FBS-Filepart-Size があればその範囲だけ
IResult Content(HttpContext c, Gen g)
{
    if (g == null) throw Fail.NotFound;
    long offset = Num(c.Request.Headers[k.HEADER_X_FBS_FILE_OFFSET], "offset", 0), size = Num(c.Request.Headers[k.HEADER_X_FBS_AUTO_FILEPART_SIZE], "part size", long.MaxValue);
    if (offset < 0 || offset > g.Data.Length || size < 0) throw new Fail(400, XFBSErrorCode._100_NotMatchSize, "offset out of the file");
    return Results.Bytes(g.Data.AsSpan((int)offset, (int)Math.Min(size, g.Data.Length - offset)).ToArray(), "application/octet-stream");
}
Backup Running(Account a, HttpContext c) =>
    store.Backups.TryGetValue(c.Request.Headers[k.HEADER_X_FBS_AUTO_BACKUP_ID].ToString(), out var b) && b.Owner == a && b.End == null
        ? b : throw new Fail(409, XFBSErrorCode._5_ConflictState, "no running auto-backup with this id");

// ---- 認証・会員 ----
// 画像認証: 画像 ID ごとに答えを決めてコンソールに書く。画像は etc/captcha.png（代役なので文字のない無地）
app.MapGet(S + "/image_auth/image_id", (HttpContext c) =>
{
    lock (store)
    {
        var id = store.NewId();
        Console.WriteLine($"image id {id}: {store.ImageIds[id] = Random.Shared.Next(1000, 10000).ToString()}");
        return Xml(new CaptchaAuthIdResponseModel { ImageId = id, CaptchaUrl = $"{c.Request.Scheme}://{c.Request.Host}/etc/captcha.png?image_id={id}" });
    }
});
app.MapPost(S + "/image_auth/login", async (HttpContext c) =>
{
    var f = await Form(c);
    lock (store)
    {
        string login = f["login_id"], password = f["password"];
        if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(password)) throw new Fail(409, XFBSErrorCode._27_Uninputted, "login_id or password is blank");
        // 3 回続けてパスワードを誤ったログイン ID には、画像 ID（一度きり）とその正しい答えが来るまで画像認証を求める。
        // それ以外のときの画像 ID は見ない（GUI は通ったログインの画像 ID をサービスのログインにも渡す）
        if (store.Misses.GetValueOrDefault(login) >= 3 && !(store.ImageIds.Remove(f["image_id"].ToString(), out var answer) && answer == f["image_authentication"]))
            throw new Fail(401, XFBSErrorCode._39_ImageAuthenticationMode, "image authentication required");
        if (!store.Accounts.TryGetValue(login, out var a)) throw new Fail(401, XFBSErrorCode._7_NotRegistration, "no such login id");
        if (a.Password != password) { store.Misses[login] = store.Misses.GetValueOrDefault(login) + 1; throw new Fail(401, XFBSErrorCode._68_PasswordWrong, "wrong password"); }
        store.Misses.Remove(login);
        var session = Guid.NewGuid().ToString("N");
        store.Sessions[session] = a;
        c.Response.Headers[k.HEADER_X_FBS_SESSION_ID] = session;
        return Xml(Store.Fill<LoginResponseModel>(Store.Fields(a)));
    }
});
app.MapGet(S + "/login", (HttpContext c) => { c.Response.Headers[k.HEADER_X_FBS_SESSION_ID] = c.Request.Headers[k.HEADER_X_FBS_SESSION_ID]; return Results.Ok(); });
app.MapDelete(S + "/login", (HttpContext c) => { lock (store) store.Sessions.Remove(c.Request.Headers[k.HEADER_X_FBS_SESSION_ID].ToString()); return Results.Ok(); });
app.MapPost(S + "/terminal", async (HttpContext c) =>
{
    var key = Need((await Form(c))["terminal_key"], "terminal_key");
    lock (store) { var id = store.NewId(); A(c).Terminals.Add(id); return Xml(new TerminalAuthKeyRegisterResponseModel { TerminalAuthId = id, TerminalName = key }); }
});
app.MapGet(S, (HttpContext c) => { lock (store) return Xml(Store.Fill<UserInformationResponseModel>(Store.Fields(A(c)))); });
app.MapPost(S + "/email", async (HttpContext c) =>
{
    string email = (await Form(c))["email"];
    if (string.IsNullOrWhiteSpace(email) || !email.Contains('@') || email.Length > k.MAIL_ADDRESS_CHARACTER_LIMIT) throw Fail.Input("email");
    lock (store) { var a = A(c); a.Email = email; return Xml(new MailAddressRegistrationResponseModel { NickName = a.Nickname, MailAddress = a.Email }); }
});
app.MapPost(S + "/agreement", (HttpContext c) => { lock (store) { var a = A(c); a.Registration = 1; return Xml(new ImportantMatterDescriptionResponseModel { Nickname = a.Nickname, Registration = a.Registration }); } });

// ---- フォルダ・ファイル（オンライン領域と保護領域 securitybackup/） ----
foreach (var (p, security) in new[] { (S, false), (Sec, true) })
{
    app.MapGet(p + "/folder/list", (HttpContext c) => { lock (store) return Listing(c, store.Tops(A(c), security), false); });
    app.MapGet(p + "/folder/{id}/list", (HttpContext c, string id) => { lock (store) return Listing(c, store.Kids(A(c), store.Get(A(c), id, true)), false); });
    IResult AllList(HttpContext c, IEnumerable<Node> all)
    {
        var files = all.Where(n => !n.IsFolder).ToList();
        return Xml(new FetchAllObjectInfoResponseModel
        {
            TotalFileSize = files.Sum(n => n.Size), TotalFileCount = files.Count, TotalFolderCount = all.Count(n => n.IsFolder),
            Objects = Page(Filter(all, c.Request.Query), c.Request.Query).Select(n => Store.Fill<FetchAllObjectInfoInnerModel>(Store.Fields(n, A(c)))).ToList(),
        });
    }
    app.MapGet(p + "/folder/all_list", (HttpContext c) => { lock (store) return AllList(c, store.Below(A(c), security ? A(c).SecRoot : A(c).Root).ToList()); });
    app.MapGet(p + "/folder/{id}/all_list", (HttpContext c, string id) => { lock (store) return AllList(c, store.Below(A(c), store.Get(A(c), id, true)).ToList()); });
    app.MapPost(p + "/file/delete", async (HttpContext c) =>
    {
        var ids = (await Form(c))["file_id[]"];
        lock (store)
        {
            var nodes = ids.Select(id => store.Get(A(c), id)).ToList();
            if (nodes.Count == 0) throw Fail.Input("file_id[]");
            if (nodes.Any(n => n.Parent.IsRoot && n.Sync == null)) throw new Fail(409, XFBSErrorCode._18_ChangeIsimpossible, "a top folder cannot be deleted");
            nodes.ForEach(store.Remove);
            return Results.Ok();
        }
    });
}
app.MapGet(S + "/file/{id}", (HttpContext c, string id) =>
{
    lock (store)
    {
        var n = store.Get(A(c), id);
        var file = Store.Fill<FileDetailResponseInnerModel>(Store.Fields(n, A(c)));
        file.Generations = n.Gens.Select(g => new GenerationInnerModel { TargetDate = Store.Time(g.Time), GenerationNumberStr = g.Number.ToString(), FileSizeStr = g.Data.Length.ToString() }).ToList();
        return Xml(new FetchFileDetailResponseModel { ObjectInfo = file });
    }
});
app.MapGet(Sec + "/file/{id}", (HttpContext c, string id) => { lock (store) return Xml(new FetchSecurityFileDetailResponseModel { ObjectInfo = Store.Fill<FileSecurityDetailResponseInnerModel>(Store.Fields(store.Get(A(c), id), A(c))) }); });
app.MapGet(S + "/file/info/{id}", (HttpContext c, string id) => { lock (store) return Xml(new FetchFileDetailInfoResponseModel { ObjectInfo = Store.Fill<FileDetailInfoResponseInnerModel>(Store.Fields(store.Get(A(c), id), A(c))) }); });
app.MapGet(Sec + "/file/info/{id}", (HttpContext c, string id) => { lock (store) return Xml(new FetchSecurityFileDetailInfoResponseModel { ObjectInfo = Store.Fill<FileSecurityFileDetailInfoResponseInnerModel>(Store.Fields(store.Get(A(c), id), A(c))) }); });
app.MapPut(S + "/file/{id}", async (HttpContext c, string id) =>
{
    string name = Need((await Form(c))["file_name"], "file_name");
    lock (store)
    {
        var n = store.Get(A(c), id);
        if (n.Parent.IsRoot) throw new Fail(409, XFBSErrorCode._18_ChangeIsimpossible, "a top folder cannot be renamed");
        if (Store.Child(n.Parent, name) is { } other && other != n) throw Fail.Exists;
        n.Name = name;
        Store.Touch(n);
        return Results.Ok();
    }
});
app.MapPost(S + "/folder/{id}", async (HttpContext c, string id) =>
{
    var f = await Form(c);
    lock (store)
    {
        var parent = store.Get(A(c), id, true);
        string name = Need(f["folder_name"], "folder_name");
        var n = Store.Child(parent, name);
        if (n != null && (!n.IsFolder || f["exists_flg"] != "1")) throw Fail.Exists;
        n ??= store.Add(A(c), parent, name, true);
        (n.Mtime, n.Atime, n.Hidden) = (Num(f["mtime"], "mtime", 0), Num(f["atime"], "atime", 0), f["hidden_flg"] == "1");
        return Xml(new CreateFolderToServerResponseModel { FolderId = n.Id });
    }
});
app.MapPost(S + "/folder/{id}/copy", async (HttpContext c, string id) =>
{
    var f = await Form(c);
    lock (store)
    {
        var a = A(c);
        var dest = store.Get(a, id, true);
        var files = new List<FilesInfo>();
        foreach (var src in f["file_id[]"].Select(s => store.Get(a, s)).ToList())
        {
            if (dest.Chain.Contains(src)) throw new Fail(409, XFBSErrorCode._71_CopyImpossible, "cannot copy into itself");
            string name = src.Name;
            if (Store.Child(dest, name) is { } existing)
            {
                if (f["overwrite"] == "2" && existing != src && existing.IsFolder == src.IsFolder) store.Remove(existing);
                else if (f["overwrite"] == "1" || existing == src)
                    name = Enumerable.Range(1, int.MaxValue).Select(i => $"{Path.GetFileNameWithoutExtension(src.Name)} ({i}){Path.GetExtension(src.Name)}").First(x => Store.Child(dest, x) == null);
                else throw Fail.Exists;
            }
            var copy = store.Copy(a, src, dest, name, f["recursive"] == "1");
            files.Add(new FilesInfo { FromFileId = src.Id, FromFileName = src.Name, ToFileId = copy.Id, ToFileName = copy.Name, FolderFlg = src.IsFolder ? 1 : 2 });
        }
        return Xml(new CopyObjectResponseModel { FilesList = new Files { Count = files.Count.ToString(), FilesInfo = files } });
    }
});
app.MapPost(S + "/folder/{id}/move_to", async (HttpContext c, string id) =>
{
    var f = await Form(c);
    lock (store)
    {
        var dest = store.Get(A(c), id, true);
        string moved = null;
        foreach (var n in f["file_id[]"].Select(s => store.Get(A(c), s)).ToList())
        {
            if (dest.Chain.Contains(n) || n.Parent.IsRoot) throw new Fail(409, XFBSErrorCode._8_MovementImpossible, "cannot move there");
            if (Store.Child(dest, n.Name) != null) throw Fail.Exists;
            Store.Touch(n);
            n.Parent.Children.Remove(n);
            (n.Parent = dest).Children.Add(n);
            Store.Touch(n);
            moved = n.Id;
        }
        return Xml(new MoveObjectResponseModel { FileId = moved ?? throw Fail.Input("file_id[]") });
    }
});
app.MapGet(S + "/filesearch", (HttpContext c) =>
{
    lock (store)
    {
        string target = c.Request.Query["target_folder_id"];
        return Listing(c, store.Below(A(c), string.IsNullOrEmpty(target) ? A(c).Root : store.Get(A(c), target, true)), true);
    }
});
app.MapPost(S + "/folder/{id}/upload", async (HttpContext c, string id) =>
{
    var file = (await Form(c)).Files["upload_file"] ?? throw Fail.Input("upload_file");
    var part = new MemoryStream();
    await file.CopyToAsync(part);
    lock (store)
    {
        var n = store.Receive(A(c), store.Get(A(c), id, true), Need(file.FileName, "file name"), part.ToArray(),
            Num(c.Request.Headers[k.HEADER_X_FBS_FILE_OFFSET], "offset"), Num(c.Request.Headers[k.HEADER_X_FBS_FILE_SIZE], "file size"), null);
        return Xml(new FileUploadResponseModel { FileId = n.Id });
    }
});
app.MapGet(S + "/file/{id}/download", (HttpContext c, string id) =>
{
    lock (store)
    {
        var n = store.Get(A(c), id, false);
        string number = c.Request.Query["generation_number"];
        return Content(c, string.IsNullOrEmpty(number) ? n.Gens[^1] : n.Gens.FirstOrDefault(g => g.Number.ToString() == number));
    }
});
app.MapGet(S + "/preview/{id}/download", (HttpContext c, string id) =>
{
    lock (store)
    {
        var n = store.Get(A(c), id, false);
        var pages = Page(new[] { new PreviewPage { PageNo = "1", Preview_base64 = Convert.ToBase64String(n.Gens[^1].Data) } }, c.Request.Query);
        return Xml(new FetchPreviewImageResponseModel { PreviewPages = pages, NextPage = 0 });
    }
});

// ---- 自動バックアップと世代 ----
app.MapPost(S + "/autobackup/start", async (HttpContext c) =>
{
    var f = await Form(c);
    lock (store)
    {
        var b = new Backup
        {
            Id = store.NewId(), Owner = A(c), ClientId = f["client_autobackup_id"], From = f["from_folder"],
            To = store.Get(A(c), Need(f["to_folder_id"], "to_folder_id"), true), Stamp = store.NextStamp(),
        };
        store.Backups[b.Id] = b;
        return Xml(new AutoBackupStartResponseModel { AutoBackupId = b.Id });
    }
});
app.MapPost(S + "/autobackup/{id}/upload", async (HttpContext c, string id) =>
{
    var form = await Form(c);
    var file = form.Files["upload_file"] ?? throw Fail.Input("upload_file");
    var part = new MemoryStream();
    await file.CopyToAsync(part);
    lock (store)
    {
        var a = A(c);
        var b = Running(a, c);
        var n = store.Receive(a, store.Get(a, id, true), Need(file.FileName, "file name"), part.ToArray(),
            Num(c.Request.Headers[k.HEADER_X_FBS_FILE_OFFSET], "offset"), Num(c.Request.Headers[k.HEADER_X_FBS_FILE_SIZE], "file size"), b);
        if (n.Pending == null)
        {
            var g = n.Gens[^1];
            (g.Mtime, g.Atime, n.Hidden) = (Num(form["mtime"], "mtime", 0), Num(form["atime"], "atime", 0), form["hidden_flg"] == "1");
            (b.FileCount, b.FileSize) = (b.FileCount + 1, b.FileSize + g.Data.Length);
        }
        return Xml(new AutoBackupFileUploadResponseModel { FileId = n.Id });
    }
});
app.MapPost(S + "/autobackup/end", async (HttpContext c) =>
{
    var f = await Form(c);
    lock (store)
    {
        var b = Running(A(c), c);
        (b.End, b.ErrorStatus) = (DateTime.Now, (int)Num(f["error_status"], "error_status", 0));
        return Xml(new AutoBackupEndResponseModel());
    }
});
foreach (var p in new[] { S + "/autobackup", Sec })
{
    // 復元ポイント: 配下のファイルの世代の時刻（新しい順）
    app.MapGet(p + "/{id}/restorepoint", (HttpContext c, string id) =>
    {
        lock (store)
        {
            var times = store.Get(A(c), id).Self.SelectMany(n => n.Gens).Select(g => g.Time).Distinct().OrderDescending();
            return Xml(new FetchRestorePointsResponseModel { RestorePointList = times.Select(t => new RestorePoint { TargetDate = Store.Time(t) }).ToList() });
        }
    });
    // 復元一覧: target_date の時点にあったファイルと、その時点の世代の大きさ・時刻。相対パスは ':' で区切る
    app.MapGet(p + "/{id}/restore", (HttpContext c, string id) =>
    {
        lock (store)
        {
            var top = store.Get(A(c), id);
            var at = At(c.Request.Query["target_date"]);
            var files = top.Self.Where(n => !n.IsFolder).Select(n => (n, g: n.Gens.LastOrDefault(g => g.Time <= at))).Where(x => x.g != null)
                .Select(x => new BackupFile
                {
                    FileId = x.n.Id, FilePath = Store.Fields(x.n, A(c))["file_path"], FilePathWithNickname = Store.Fields(x.n, A(c))["file_path"], FileName = x.n.Name,
                    FileRelativePath = string.Join(':', (top.IsFolder ? x.n.Chain.SkipWhile(y => y != top).Skip(1) : [x.n]).Select(y => y.Name)),
                    FileSize = x.g.Data.Length, FolderFlg = 2, AtimeStr = x.g.Atime.ToString(), MtimeStr = x.g.Mtime.ToString(), HiddenFlg = x.n.Hidden ? 1 : 0,
                }).OrderBy(b => b.FileRelativePath, StringComparer.Ordinal).ToList();
            long size = files.Sum(b => b.FileSize);
            return Xml(new FetchRestoreListResponseModel { BackupFileCount = files.Count, BackupFileSize = size, BackupFileSizeText = Store.SizeText(size), BackupFileList = Page(files, c.Request.Query) });
        }
    });
    app.MapGet(p + "/{id}/download", (HttpContext c, string id) =>
    {
        lock (store)
        {
            var at = At(c.Request.Query["target_date"]);
            return Content(c, store.Get(A(c), id, false).Gens.LastOrDefault(g => g.Time <= at));
        }
    });
}

// ---- 同期フォルダ ----
SyncInfo Sync(Account a, string id, bool creator)
{
    var n = store.Get(a, id, true);
    if (n.Sync == null) throw Fail.NotFound;
    if (creator && n.Sync.Creator != a) throw new Fail(403, XFBSErrorCode._29_NonAuthority, "only the creator can do this");
    return n.Sync;
}
Node SyncNode(SyncInfo s) => store.Nodes.Values.First(n => n.Sync == s);
// 作成と編集: folder_name, limit_capacity, used_capacity, account_id[], message
IResult SyncSave(HttpContext c, IFormCollection f, Node n)
{
    var a = A(c);
    string name = Need(f["folder_name"], "folder_name");
    if (store.Kids(a, a.SyncRoot).Any(x => x.Name == name && x != n)) throw Fail.Exists;
    var members = f["account_id[]"].Select(id => store.Accounts.Values.FirstOrDefault(x => x.Id == id && x != a) ?? throw new Fail(404, XFBSErrorCode._7_NotRegistration, "no such member")).Distinct().ToList();
    n ??= store.Add(a, a.SyncRoot, name, true);
    n.Name = name;
    n.Sync ??= new SyncInfo { Creator = a, Created = DateTime.Now };
    (n.Sync.Members, n.Sync.Limit, n.Sync.Used, n.Sync.Message, n.Sync.Updated) = (members, (int)Num(f["limit_capacity"], "limit_capacity", 0), f["used_capacity"], f["message"], DateTime.Now);
    a.History = [.. a.History.Except(members), .. members];
    return Xml(new FetchSyncFolderNewCreateResponseModel
    {
        File = new SyncFileInfo { FileId = n.Id, FolderName = n.Name, LimitCapacity = n.Sync.Limit.ToString(), UsedCapacity = n.Sync.Used, Message = n.Sync.Message, MembersList = members.Select(m => new MembersList { LoginId = m.Login, Email = m.Email }).ToList() },
    });
}
app.MapPost(S + "/sync", async (HttpContext c) => { var f = await Form(c); lock (store) return SyncSave(c, f, null); });
app.MapPut(S + "/sync/{id}", async (HttpContext c, string id) => { var f = await Form(c); lock (store) return SyncSave(c, f, SyncNode(Sync(A(c), id, true))); });
app.MapGet(S + "/sync/{id}", (HttpContext c, string id) =>
{
    lock (store)
    {
        var s = Sync(A(c), id, false);
        var info = Store.Fill<SyncFolderInfo>(Store.Fields(SyncNode(s), A(c)));
        (info.LimitCapacity, info.UsedCapacity, info.Message, info.CreateDate, info.UpdateDate) = (s.Limit, s.Used, s.Message, Store.Time(s.Created), Store.Time(s.Updated));
        (info.AccountId, info.LoginId, info.Email) = (s.Creator.Id, s.Creator.Login, s.Creator.Email);
        info.MembersInfo = s.Members.Select(m => new SyncFolderMembers { AccountId = m.Id, LoginId = m.Login, Email = m.Email }).ToList();
        return Xml(new FetchSyncFolderGetDetailResponseModel { File = [info] });
    }
});
app.MapPost(S + "/sync/id/check", async (HttpContext c) =>
{
    var f = await Form(c);
    lock (store)
        return store.Accounts.TryGetValue(Need(f["login_id"], "login_id"), out var m) && m.Email == f["email"]
            ? Xml(new FetchSyncFolderCheckIdResponseModel { AccountId = m.Id }) : throw new Fail(404, XFBSErrorCode._7_NotRegistration, "no account with this login id and email");
});
app.MapPost(S + "/sync/delete", async (HttpContext c) =>
{
    var f = await Form(c);
    lock (store)
    {
        var s = Sync(A(c), Need(f["file_id"], "file_id"), true);
        var n = SyncNode(s);
        store.Remove(n);
        return Xml(new FetchSyncFolderDeleteResponseModel { File = [new DeleteSyncFolderInfo { ObjectId = n.Id, FolderName = n.Name, LimitCapacity = s.Limit, UsedCapacity = s.Used }] });
    }
});
app.MapPost(S + "/sync/withdrawal", async (HttpContext c) =>
{
    var f = await Form(c);
    lock (store)
    {
        var a = A(c);
        var s = Sync(a, Need(f["file_id"], "file_id"), false);
        if (!s.Members.Remove(a)) throw new Fail(409, XFBSErrorCode._5_ConflictState, "the creator cannot withdraw");
        s.Updated = DateTime.Now;
        var n = SyncNode(s);
        return Xml(new FetchSyncFolderWithdrawalResponseModel { File = [new WithdrawalSyncFolderInfo { ObjectId = n.Id, FolderName = n.Name, LimitCapacity = s.Limit, UsedCapacity = s.Used, LoginId = a.Login, Email = a.Email }] });
    }
});
app.MapGet(S + "/sync/history/list", (HttpContext c) =>
{
    lock (store)
    {
        var history = c.Request.Query["order_by"] == "desc" ? Enumerable.Reverse(A(c).History) : A(c).History;
        return Xml(new FetchSyncFolderGetHistoryResponseModel { MembersList = Page(history.Select(m => new HistoryMembersList { AccountId = m.Id, LoginId = m.Login, Email = m.Email }), c.Request.Query) });
    }
});
// 更新のお知らせ: 最後に既読にしてから変わった同期フォルダ。mark_read=1 で既読にする
app.MapGet(S + "/sync/update", (HttpContext c) =>
{
    lock (store)
    {
        var a = A(c);
        var changed = store.Nodes.Values.Where(n => n.Sync is { } s && (s.Creator == a || s.Members.Contains(a)) && s.Updated > a.Read.GetValueOrDefault(n)).ToList();
        if (c.Request.Query["mark_read"] == "1") changed.ForEach(n => a.Read[n] = DateTime.Now);
        return Xml(new FetchSyncFolderUpdateNoticeResponseModel
        {
            FoldersList = changed.Select(n =>
            {
                var x = Store.Fill<SyncFolderUpdateNoticeInfo>(Store.Fields(n, a));
                (x.CreateDate, x.UpdateDate) = (Store.Time(n.Sync.Created), Store.Time(n.Sync.Updated));
                return x;
            }).ToList(),
        });
    }
});

// ---- お知らせ・使用量・既定の保存先 ----
// お知らせは起動時に messages.xml（MessageResponseModel の形）から読み、掲載期間の中のものを返す
var messages = (MessageResponseModel)new XmlSerializer(typeof(MessageResponseModel)).Deserialize(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "messages.xml")));
app.MapGet(S + "/messages", () => Xml(new MessageResponseModel
{
    Messages = messages.Messages.Where(m => !DateTime.TryParse(m.StartDateTime, out var from) || from <= DateTime.Now)
        .Where(m => !DateTime.TryParse(m.EndDateTime, out var to) || DateTime.Now <= to).ToList(),
}));
app.MapGet(S + "/usage", (HttpContext c) =>
{
    lock (store)
    {
        var a = A(c);
        long my = store.Used(a), other = store.Nodes.Values.Where(n => !n.IsRoot && n.Owner != a && n.Top.Sync != null && Store.CanAccess(a, n)).Sum(n => n.Gens.Sum(g => (long)g.Data.Length));
        string Rate(long b) => (100.0 * b / a.Capacity).ToString("0.##", CultureInfo.InvariantCulture);
        return Xml(new UsageResponseModel
        {
            PlanName = Store.SizeText(a.Capacity), Capacity = Store.SizeText(a.Capacity), UsedCapacity = Store.SizeText(my + other), FreeSpace = Store.SizeText(Math.Max(0, a.Capacity - my - other)),
            UsedRate = Rate(my + other), Threshold = "90", MyUsedCapacity = Store.SizeText(my), MyUsedRate = Rate(my), OtherUsedCapacity = Store.SizeText(other), OtherUsedRate = Rate(other),
        });
    }
});
// 既定の保存先: target_folder（my / backup）の一番上のフォルダの下に、model_number の名のフォルダを（なければ作って）返す
app.MapGet(S + "/defaultfolder", (HttpContext c) =>
{
    lock (store)
    {
        var a = A(c);
        var top = c.Request.Query["target_folder"].ToString() switch { "my" => a.Root.Children[0], "backup" => a.SecRoot.Children[0], _ => throw Fail.NotFound };
        string name = Need(c.Request.Query["model_number"], "model_number");
        return Xml(new DefaultUploadDestFolderResponseModel { FolderId = (Store.Child(top, name) ?? store.Add(a, top, name, true)).Id });
    }
});

Console.WriteLine($"StorageServer (stand-in) on http://127.0.0.1:80, accounts: {string.Join(", ", store.Accounts.Keys)}");
app.Run();
return 0;
