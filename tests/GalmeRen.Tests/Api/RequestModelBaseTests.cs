/*
 * Pins down how RequestModelBase turns attributed properties into a request body and query
 * parameters: pairs follow the attribute index, not the declaration order, skippable empty values
 * are left out, and a repeated index throws.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using Xunit;

namespace GalmeRen.Tests.Api;

/// <summary>RequestModelBase の要求の組み立て: 添字の順、省ける値、添字の重なり。</summary>
public class RequestModelBaseTests
{
    /// <summary>
    /// Properties are declared in reverse index order so the tests show that the index decides the
    /// output order.
    /// </summary>
    private record Sample : RequestModelBase<Sample>
    {
        [RequestBodyParameterKey(2, "c", isSkippable: true)] public string? C { get; set; }
        [RequestBodyParameterKey(1, "b")] public string? B { get; set; }
        [RequestBodyParameterKey(0, "a")] public int A { get; set; }
        [QueryStringKey(1, "y", isSkippable: true)] public string? Y { get; set; }
        [QueryStringKey(0, "x")] public string? X { get; set; }
    }

    private record SameIndex : RequestModelBase<SameIndex>
    {
        [RequestBodyParameterKey(0, "a")] public string? A { get; set; }
        [RequestBodyParameterKey(0, "b")] public string? B { get; set; }
    }

    [Fact]
    public void PairsFollowTheIndexAndSkippableEmptyValuesAreLeftOut()
    {
        // Blank C is skippable and dropped, while unset B is not skippable and still appears as
        // "b=".
        Assert.Equal("a=1&b=", new Sample { A = 1, C = " " }.GetRequestBody());
        Assert.Equal("a=1&b=x&c=y", new Sample { A = 1, B = "x", C = "y" }.GetRequestBody());
        // Unset Y is skippable and dropped; unset X is not, so only "x" remains as a key.
        Assert.Equal(["x"], new Sample().GetQueryParameter().Keys);
        // The login model's image fields are left out when unset, so a plain login sends only
        // these two pairs.
        Assert.Equal("login_id=u&password=p", new LoginRequestModel { LoginId = "u", Password = "p" }.GetRequestBody());
    }

    [Fact]
    public void SameIndexTwiceThrows()
    {
        // Two properties with index 0 make building the body throw ArgumentException.
        Assert.Throws<ArgumentException>(() => new SameIndex().GetRequestBody());
    }
}
