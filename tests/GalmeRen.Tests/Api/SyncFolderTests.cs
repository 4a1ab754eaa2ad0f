/*
 * Walks a sync folder through its whole life with two accounts: the owner finds the member by
 * login ID and registered mail address, creates and edits the folder with that member, both see it
 * under their own sync root, the member receives a single update notice and reads the details,
 * then withdraws, and the owner deletes it. Each step's response is checked for the names and
 * login IDs it reports, and after withdrawal and deletion the details call must return 404 for the
 * account concerned.
 */
using System.Net;
using System.Web;
using GalmeRen.API.Const;
using GalmeRen.API.Models.EMail;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.SyncFolder;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Repositories.SyncFolder;
using GalmeRen.Exceptions;
using Xunit;
using static GalmeRen.Tests.Api.StorageServerFixture;

namespace GalmeRen.Tests.Api;

/// <summary>同期フォルダを作り、編集し、作成者とメンバーがそれぞれのルートの下に見て、メンバーが読んで脱退し、作成者が削除する。GUI の SyncFolderModel・MemberModel と同じクライアントを使う。</summary>
public class SyncFolderTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task CreateEditReadWithdrawAndDelete()
    {
        var member = await LoginAsync(Member, MemberPassword);
        // A unique address per run, so the lookup below matches only this registration.
        var mail = Unique("member") + "@example.com";
        using (var register = new MailAddressRegistrationRepository().GetClient(Line))
            await register.PostAsync(new MailAddressRegistrationRequestModel { MailAddress = mail }, member);
        var owner = await LoginAsync();
        string memberId;
        using (var check = new FetchSyncFolderCheckIdRepository().GetClient(Line))
            memberId = (await check.PostAsync(owner, new FetchSyncFolderCheckIdRequestModel { LoginId = Member, Email = HttpUtility.UrlEncode(mail) }))!.AccountId!;
        Assert.Equal(member.AccountId, memberId);

        var name = Unique("share");
        string id;
        using (var create = new FetchSyncFolderNewCreateRepository().GetClient(Line))
            id = (await create.PostAsync(owner, new FetchSyncFolderNewCreateRequestModel { FolderName = HttpUtility.UrlEncode(name), LimitCapacity = 1, UsedCapacity = "100", AccountId = [memberId], Message = "hi" }))!.File!.FileId!;
        using (var edit = new FetchSyncFolderEditRepository().GetClient(Line))
        {
            // The edit sends the new name as is and keeps the same member list; the response shows
            // the renamed folder with its single member.
            var edited = await edit.PutAsync(owner, id, new FetchSyncFolderNewCreateRequestModel { FolderName = name + "-2", LimitCapacity = 0, UsedCapacity = "", AccountId = [memberId], Message = "hello" });
            Assert.Equal((name + "-2", Member), (edited!.File!.FolderName, edited.File.MembersList!.Single().LoginId));
        }
        // 同じ同期フォルダが作成者とメンバーそれぞれの同期フォルダのルート（種別 d）の下に並び、作成者と出るのは作成者にだけ
        foreach (var (who, creator) in new[] { (owner, true), (member, false) })
        {
            // Each account has its own sync root (type "d"), so the same folder ID appears under a
            // different path for owner and member.
            var root = await MyFolderAsync(who, "d");
            using var list = new FetchObjectInfoRepositoryNew().GetClient(Line);
            var folder = (await list.GetAsync(who, root, new FetchObjectInfoRequestModelNew { SortBy = "name", Limit = 100, Kind = Kind.All })).FolderObjects.Single(f => f.FolderId == id);
            // Only the owner sees the folder flagged as created by them.
            Assert.Equal(($"/{root}/{id}", creator), (folder.FolderIdPath, folder.IsSyncFolderCreator));
        }

        // メンバーには更新のお知らせが一度だけ届き、詳細が読める
        using (var notice = new FetchSyncFolderUpdateNoticeRepository().GetClient(Line))
        {
            Assert.Contains(id, (await notice.GetAsync(member, new FetchSyncFolderUpdateNoticeRequestModel { MarkRead = 1 })).FoldersList!.Select(f => f.ObjectId));
            // The first call with MarkRead 1 consumed the notice, so the identical second call no
            // longer lists the folder.
            Assert.DoesNotContain(id, (await notice.GetAsync(member, new FetchSyncFolderUpdateNoticeRequestModel { MarkRead = 1 })).FoldersList!.Select(f => f.ObjectId));
        }
        using var detail = new FetchSyncFolderGetDetailRepository().GetClient(Line);
        var info = (await detail.GetAsync(member, id))!.File!.Single();
        // The details show the edited name and message, the owner's login ID and the member as the
        // only member.
        Assert.Equal((name + "-2", "hello", User, Member), (info.FolderName, info.Message, info.LoginId, info.MembersInfo!.Single().LoginId));
        using (var history = new FetchSyncFolderGetHistoryRepository().GetClient(Line))
            Assert.Equal(Member, (await history.GetAsync(owner, new FetchSyncFolderGetHistoryRequestModel { OrderBy = SortOrder.Descending, Limit = 99 }))!.MembersList!.First().LoginId);

        using (var withdraw = new FetchSyncFolderWithdrawalRepository().GetClient(Line))
            Assert.Equal(Member, (await withdraw.PostAsync(member, new FetchSyncFolderWithdrawalRequestModel { ObjectId = id })).File.Single().LoginId);
        // After withdrawing, the member can no longer read the folder.
        Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiErrorException>(() => detail.GetAsync(member, id))).StatusCode);
        using (var delete = new FetchSyncFolderDeleteRepository().GetClient(Line))
            Assert.Equal(name + "-2", (await delete.PostAsync(owner, new FetchSyncFolderDeleteRequestModel { ObjectId = id }))!.File!.Single().FolderName);
        // After deletion the folder is gone for the owner as well.
        Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiErrorException>(() => detail.GetAsync(owner, id))).StatusCode);
    }
}
