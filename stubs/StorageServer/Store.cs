// 保存サービス（ストレージサーバー）の代役が持つ状態。本物のサーバーは手に入らないため、
// アカウント・セッション・フォルダ・ファイル（世代つき）・自動バックアップ・同期フォルダをメモリに持つ。
// プロセスを止めると消える。呼び出し側は lock (store) の中で使う。
using System.Reflection;
using System.Xml.Serialization;
using GalmeRen.Exceptions;

namespace StorageServer;

/// <summary>呼び出しを止める誤り。HTTP 状態と X-FBS-Error-Code / X-FBS-Error-String になる。</summary>
public class Fail(int status, XFBSErrorCode code, string text) : Exception(text)
{
    public int Status => status;
    public XFBSErrorCode Code => code;

    public static Fail NotFound => new(404, XFBSErrorCode._19_ExistenceIsimpossible, "no such object");
    public static Fail Exists => new(409, XFBSErrorCode._21_ResourceExist, "same name exists");
    public static Fail Input(string what) => new(400, XFBSErrorCode._27_Uninputted, "bad or missing " + what);
}

public class Account
{
    public string Id, Login, Password, Nickname, Email = "";
    public int Registration;
    public long Capacity;
    public Node Root, SecRoot, SyncRoot;
    public List<Account> History = [];
    public Dictionary<Node, DateTime> Read = [];
    public HashSet<string> Terminals = [];
}

public class Gen
{
    public byte[] Data;
    public DateTime Time;
    public long Mtime, Atime;
    public int Number;
    public string BackupId;
}

public class SyncInfo
{
    public Account Creator;
    public List<Account> Members = [];
    public int Limit;
    public string Used = "", Message = "";
    public DateTime Created, Updated;
}

public class Backup
{
    public string Id, ClientId, From;
    public Account Owner;
    public Node To;
    public DateTime Stamp;
    public DateTime? End;
    public int ErrorStatus, FileCount;
    public long FileSize;
}

public class Node
{
    public string Id, Name, Type = "9";
    public bool IsFolder, Hidden;
    public Node Parent;
    public Account Owner;
    public List<Node> Children = [];
    public List<Gen> Gens = [];
    public DateTime Created;
    public long Mtime, Atime;
    public MemoryStream Pending;
    public long PendingSize;
    public SyncInfo Sync;

    public bool IsRoot => Parent == null;
    /// <summary>アップロードの途中で世代をまだ持たないファイルは見えない。</summary>
    public bool Visible => IsFolder || Gens.Count > 0;
    public long Size => Gens.Count > 0 ? Gens[^1].Data.Length : 0;
    /// <summary>一番上のフォルダ。同期フォルダの中では、その同期フォルダ。</summary>
    public Node Top => Parent.IsRoot || Sync != null ? this : Parent.Top;
    public IEnumerable<Node> Chain => IsRoot ? [] : Parent.Chain.Append(this);
    /// <summary>配下のすべて（自身を含まない）。</summary>
    public IEnumerable<Node> All => Children.Where(c => c.Visible).SelectMany(c => c.All.Prepend(c));
    public IEnumerable<Node> Self => IsFolder ? All : [this];
    public IEnumerable<Node> Tree => Children.SelectMany(c => c.Tree).Prepend(this);
    public DateTime SaveTime => Gens.Count > 0 ? Gens[^1].Time : Created;
}

public class Store
{
    public readonly Dictionary<string, Account> Accounts = [];
    public readonly Dictionary<string, Node> Nodes = [];
    public readonly Dictionary<string, Account> Sessions = [];
    /// <summary>画像 ID とその答え。</summary>
    public readonly Dictionary<string, string> ImageIds = [];
    /// <summary>ログイン ID ごとの、続けてパスワードを誤った回数。</summary>
    public readonly Dictionary<string, int> Misses = [];
    public readonly Dictionary<string, Backup> Backups = [];
    private int _next = 1000;
    private DateTime _lastStamp;

    public string NewId() => (++_next).ToString();

    public static DateTime Now => new(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);

    /// <summary>自動バックアップの時刻。同じ秒に始まった二つの回も別の復元ポイントになるよう、前の回より必ず後にする。</summary>
    public DateTime NextStamp() => _lastStamp = Now > _lastStamp ? Now : _lastStamp.AddSeconds(1);

    /// <summary>"login:password[:容量GB]" のアカウントを加える。マイフォルダとバックアップ先（セキュリティフォルダ）を持たせる。</summary>
    public void AddAccount(string spec)
    {
        var p = spec.Split(':');
        if (p.Length < 2 || p[0] == "" || p[1] == "") throw new ArgumentException("account must be login:password[:capacityGB]: " + spec);
        var a = new Account { Id = NewId(), Login = p[0], Password = p[1], Nickname = p[0], Capacity = (long)((p.Length > 2 ? double.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture) : 100) * (1L << 30)) };
        a.Root = new Node { Id = NewId(), IsFolder = true, Owner = a };
        a.SecRoot = new Node { Id = NewId(), IsFolder = true, Owner = a };
        Add(a, a.Root, "マイフォルダ", true).Type = "1";
        // 同期フォルダのルート（種別 d）。作った同期フォルダと加わっている同期フォルダがこの下に並ぶ
        (a.SyncRoot = Add(a, a.Root, "同期フォルダ", true)).Type = "d";
        Add(a, a.SecRoot, "セキュリティフォルダ", true).Type = "3";
        Accounts[a.Login] = a;
    }

    public Account Authorize(string session, string terminal)
    {
        if (string.IsNullOrEmpty(session) || !Sessions.TryGetValue(session, out var a))
            throw new Fail(401, XFBSErrorCode._3_InvalidUserACL, "invalid session");
        if (!string.IsNullOrEmpty(terminal) && !a.Terminals.Contains(terminal))
            throw new Fail(401, XFBSErrorCode._4_InvalidTerminal, "terminal not registered");
        return a;
    }

    public static bool CanAccess(Account a, Node n) =>
        n.Top.Sync is { } s ? s.Creator == a || s.Members.Contains(a) : n.Owner == a;

    public Node Get(Account a, string id, bool? folder = null)
    {
        if (id == null || !Nodes.TryGetValue(id, out var n) || n.IsRoot || !n.Visible || !CanAccess(a, n)) throw Fail.NotFound;
        if (folder is bool f && f != n.IsFolder) throw Fail.Input(f ? "folder id" : "file id");
        return n;
    }

    /// <summary>オンライン領域または保護領域の一番上に見えるもの。</summary>
    public IEnumerable<Node> Tops(Account a, bool security) => Kids(a, security ? a.SecRoot : a.Root);

    /// <summary>a に見える子。同期フォルダのルートには加わっている同期フォルダも並ぶ。</summary>
    public IEnumerable<Node> Kids(Account a, Node n) =>
        n.Children.Where(c => c.Visible).Concat(n == a.SyncRoot ? Nodes.Values.Where(x => x.Sync != null && x.Sync.Members.Contains(a)) : []);

    /// <summary>a に見える配下のすべて（自身を含まない）。</summary>
    public IEnumerable<Node> Below(Account a, Node n) => Kids(a, n).SelectMany(c => Below(a, c).Prepend(c));

    public Node Add(Account a, Node parent, string name, bool folder)
    {
        if (string.IsNullOrWhiteSpace(name) || name.Contains('/')) throw Fail.Input("name");
        var n = new Node { Id = NewId(), Name = name, IsFolder = folder, Parent = parent, Owner = a, Created = Now };
        parent.Children.Add(n);
        Nodes[n.Id] = n;
        Touch(n);
        return n;
    }

    public static Node Child(Node parent, string name) => parent.Children.FirstOrDefault(c => c.Name == name && c.Visible);

    public void Remove(Node n)
    {
        n.Parent.Children.Remove(n);
        foreach (var x in n.Tree) Nodes.Remove(x.Id);
        Touch(n.Parent);
    }

    /// <summary>同期フォルダの中が変わったら、その同期フォルダを更新ありにする。</summary>
    public static void Touch(Node n)
    {
        if (!n.IsRoot && n.Top.Sync is { } s) s.Updated = DateTime.Now;
    }

    public long Used(Account a) => Nodes.Values.Where(n => n.Owner == a).Sum(n => n.Gens.Sum(g => (long)g.Data.Length));

    /// <summary>
    /// 分割アップロードの一片を受ける。offset 0 で始め、受けた長さが size に届いたら新しい世代にする。
    /// 世代を持ったファイル（まだなら途中のファイル）を返す。
    /// </summary>
    public Node Receive(Account a, Node parent, string name, byte[] part, long offset, long size, Backup backup)
    {
        var n = parent.Children.FirstOrDefault(c => c.Name == name);
        if (n != null && n.IsFolder) throw Fail.Exists;
        if (offset == 0)
        {
            if (Used(a) + size > a.Capacity) throw new Fail(409, XFBSErrorCode._13_QuotalimitOver, "capacity exceeded");
            n ??= Add(a, parent, name, false);
            n.Pending = new MemoryStream();
            n.PendingSize = size;
        }
        else if (n?.Pending == null || n.Pending.Length != offset || n.PendingSize != size)
            throw new Fail(400, XFBSErrorCode._92_NotMatchResume, "offset does not continue the upload");
        n.Pending.Write(part);
        if (n.Pending.Length > size) { n.Pending = null; throw new Fail(400, XFBSErrorCode._93_NotMatchFileSize, "more data than the file size"); }
        if (n.Pending.Length == size)
        {
            var g = new Gen { Data = n.Pending.ToArray(), Time = backup?.Stamp ?? Now, Mtime = DateTimeOffset.Now.ToUnixTimeSeconds(), BackupId = backup?.Id };
            // 同じ自動バックアップの中で送り直されたファイルは、その回の世代を置き換える
            if (backup != null && n.Gens.Count > 0 && n.Gens[^1].BackupId == backup.Id) n.Gens.RemoveAt(n.Gens.Count - 1);
            g.Number = n.Gens.Count > 0 ? n.Gens[^1].Number + 1 : 1;
            n.Gens.Add(g);
            n.Pending = null;
            Touch(n);
        }
        return n;
    }

    public Node Copy(Account a, Node src, Node dest, string name, bool recursive)
    {
        var n = Add(a, dest, name, src.IsFolder);
        n.Gens = [.. src.Gens];
        (n.Mtime, n.Atime, n.Hidden) = (src.Mtime, src.Atime, src.Hidden);
        if (recursive) foreach (var c in src.Children.Where(c => c.Visible).ToList()) Copy(a, c, n, c.Name, true);
        return n;
    }

    public static string Time(DateTime d) => d.ToString("yyyy/MM/dd HH:mm:ss");

    public static string SizeText(long b) => b < 1024 ? $"{b}B" : b < 1 << 20 ? $"{b / 1024.0:0.#}KB" : b < 1 << 30 ? $"{b / 1048576.0:0.#}MB" : $"{b / 1073741824.0:0.#}GB";

    /// <summary>一覧・詳細の応答に入れるファイル・フォルダの値を、たずねたアカウント a から見て。XML の要素名で引く。</summary>
    public static Dictionary<string, string> Fields(Node n, Account a)
    {
        var chain = n.Chain.ToList();
        // 加わっている同期フォルダは a の同期フォルダのルートの下にある
        bool member = n.Top.Sync is { } s && s.Creator != a;
        if (member) chain[0] = a.SyncRoot;
        var v = new Dictionary<string, string>
        {
            ["account_id"] = n.Owner.Id, ["login_id"] = n.Owner.Login, ["nickname"] = n.Owner.Nickname,
            ["file_id"] = n.Id, ["file_name"] = n.Name, ["folder_name"] = n.Name,
            ["file_path"] = "/" + string.Join("/", chain.Select(x => x.Name)),
            ["file_id_path"] = "/" + string.Join("/", chain.Select(x => x.Id)),
            ["file_type"] = n.Type, ["parent_file_type"] = n.Parent.IsRoot ? "0" : n.Parent.Type,
            ["storage_folder"] = chain[0].Type == "d" ? "5" : chain[0].Type, ["storage_sub_folder"] = "0",
            ["folder_flg"] = n.IsFolder ? "1" : "2", ["save_time"] = Time(n.SaveTime),
            ["modified_time"] = Time(n.Gens.Count > 0 && n.Gens[^1].Mtime > 0 ? DateTimeOffset.FromUnixTimeSeconds(n.Gens[^1].Mtime).LocalDateTime : n.SaveTime),
            ["file_size"] = n.Size.ToString(), ["extension"] = Path.GetExtension(n.Name).TrimStart('.'),
            ["sync_configuration"] = member ? "1" : "0",
        };
        v["file_path_with_nickname"] = v["file_path"];
        foreach (var flag in new[] { "share_status", "attachment", "exclusion", "view_only", "auto_delete", "file_placement_limit",
            "office_support_file", "preview_support_file", "auto_delete_propriety", "auto_delete_state" }) v[flag] = "0";
        return v;
    }

    public static Dictionary<string, string> Fields(Account a) => new()
    {
        ["account_id"] = a.Id, ["login_id"] = a.Login, ["nickname"] = a.Nickname, ["email"] = a.Email,
        ["registration"] = a.Registration.ToString(), ["authority"] = "0", ["user_status"] = "0",
        ["plan"] = SizeText(a.Capacity), ["PRO_type"] = "0", ["function_group"] = "0",
        ["security_folder_access"] = "1", ["mynumber_auth"] = "0",
    };

    /// <summary>003 の応答モデルの、XmlElement の名前が値にある文字列・数値のプロパティを埋める。</summary>
    public static T Fill<T>(Dictionary<string, string> v) where T : new()
    {
        var m = new T();
        foreach (var p in typeof(T).GetProperties())
        {
            if (!p.CanWrite || p.GetCustomAttribute<XmlElementAttribute>() is not { } x || !v.TryGetValue(x.ElementName, out var s)) continue;
            var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            if (t == typeof(string)) p.SetValue(m, s);
            else if (t == typeof(int)) p.SetValue(m, int.Parse(s));
            else if (t == typeof(long)) p.SetValue(m, long.Parse(s));
        }
        return m;
    }
}
